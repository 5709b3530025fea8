/*
 * Wraps System.IO file and directory calls and Unity PlayerPrefs behind virtual methods, so a
 * subclass can replace any of them. In this class the mount methods only log and return 0, the
 * _saveMountPoint and _isThreaded flags have no effect, and the two message hooks are empty. The
 * static Self looks up the EvilFileSystem host in the scene on first use and caches it, and
 * OnDestroy routes through Shutdown so cleanup lives in one override.
 */
using UnityEngine;
using System;
using System.IO;

public class EvilFileSystemGeneric : MonoBehaviour{
    protected const string pfix = "EFS: ";

    protected static EvilFileSystem _self;

    public EvilFileSystemGeneric(){

    }

    public virtual void Start(){

    }

    public virtual void Update(){

    }

    public static EvilFileSystem Self{
        // FindObjectOfType scans the scene only while _self is null, so a found host is cached,
        // but with no host present every call scans again and returns null.
        get{ if( _self == null ) _self = (EvilFileSystem)GameObject.FindObjectOfType( typeof( EvilFileSystem ) ); return _self; }
    }

    public class NoSpaceOnDisk : Exception{
        public NoSpaceOnDisk(){

        }

        public NoSpaceOnDisk( string message ) : base( message ){ }

        public NoSpaceOnDisk( string message, Exception inner ) : base( message, inner ){ }
    }

    public class CorruptedMountPoint : Exception{
        public CorruptedMountPoint(){

        }

        public CorruptedMountPoint( string message ) : base( message ){ }

        public CorruptedMountPoint( string message, Exception inner ) : base( message, inner ){ }
    }

    public virtual void OnDestroy(){
        Shutdown();
    }

    public virtual void Initialize(){
        Debug.Log( pfix + "Initialized PC" );
    }

    public virtual void Shutdown(){

    }

    //Mounting and Unmounting
    public virtual int MountVolume( MountTypeEnum _mountMode ){
        Debug.Log( pfix + "MOUNT VOLUME" );
        return 0;
    }

    public virtual int UnmountVolume(){
        Debug.Log( pfix + "UNMOUNT VOLUME" );
        return 0;
    }

    public virtual void DeleteCurrentMount(){
        Debug.Log( pfix + "DELETECURRENTMOUNT" );
    }

    //File's I/O
    public virtual void WriteAllText( string _filename, string _contents, bool _saveMountPoint = false ){
        Debug.Log( pfix + "WRITE ALL TEXT GENERIC: " + _filename );
        File.WriteAllText( _filename, _contents );
    }


    public virtual string ReadAllText( string _filename, bool _saveMountPoint = false ){
        string ret = string.Empty;
        ret = File.ReadAllText( _filename );

        return ret;
    }


    //BINARY FILE IO
    public virtual void WriteAllBytes( string _filename, Byte[] _data, bool _saveMountPoint = false, bool _isThreaded = false){
        Debug.Log( pfix + "WRITE ALL BYTES GENERIC: " + _filename );
        File.WriteAllBytes( _filename, _data );
    }

    public virtual Byte[] ReadAllBytes( string _filename, bool _saveMountPoint = false){
        return File.ReadAllBytes( _filename ); ;
    }

    //I/O Operations
    public virtual Stream FileOpen( string _filename, FileMode _fileMode, FileAccess _fileAccess, bool _saveMountPoint = false ){
        // Read-only opens share with other readers and any open that can write is exclusive: two
        // read streams on one file coexist, but opening a write stream while a read is open fails
        // with an IOException.
        return File.Open( _filename, _fileMode, _fileAccess, _fileAccess == FileAccess.Read ? FileShare.Read : FileShare.None );
    }

    public virtual bool FileExists( string _filename, bool _saveMountPoint = false){
        return File.Exists( _filename );
    }

    public virtual void FileDelete( string _filename, bool _saveMountPoint = false){
        // Checking first means deleting an absent file, even under an absent directory, simply
        // does nothing.
        if( File.Exists( _filename ) ){
            File.Delete( _filename );
        }
    }

    public virtual void FileMove( string _from, string _to, bool _saveMountPoint = false){
        File.Move( _from, _to );
    }

    public virtual bool FileCopy( string _from, string _to, bool _overwrite, bool _saveMountPoint = false){
        // Errors from File.Copy propagate as exceptions, so this returns true whenever it returns
        // at all.
        File.Copy( _from, _to, _overwrite );
        return true;
    }

    public virtual bool DirectoryExists( string _path, bool _saveMountPoint = false ){
        return Directory.Exists( _path );
    }

    public virtual bool CreateDirectory( string _path, bool _saveMountPoint = false ){
        bool ret = true;

        try{
            // Creates any missing parent folders and succeeds if the folder already exists; unlike
            // the file methods, failures are caught, logged and reported as false.
            DirectoryInfo directory = Directory.CreateDirectory( _path );
        }
        catch( Exception e ){
            ret = false;
            Debug.Log( e.ToString() );
        }

        return ret;
    }

    public virtual void DirectoryDelete( string _path, bool _recursive, bool _saveMountPoint = false ){
        Directory.Delete( _path, _recursive );
    }

    //PlayerPrefs
    public virtual bool PPHasKey( string _key ){
        bool ret = PlayerPrefs.HasKey( _key );

        return ret;
    }

    public virtual int PPGetInt( string _key, int _defaultValue = 0 ){
        int ret = 0;

        // PlayerPrefs returns _defaultValue when the key is absent, so the initial ret values here
        // and in the other getters are never returned.
        ret = PlayerPrefs.GetInt( _key, _defaultValue );

        return ret;
    }

    public virtual float PPGetFloat( string _key, float _defaultValue = 0.0f ){
        float ret = 0.0f;

        ret = PlayerPrefs.GetFloat( _key, _defaultValue );

        return ret;
    }

    public virtual string PPGetString( string _key, string _defaultValue = "" ){
        string ret = null;

        ret = PlayerPrefs.GetString( _key, _defaultValue );

        return ret;
    }

    public virtual void PPSetInt( string _key, int _setValue ){
        PlayerPrefs.SetInt( _key, _setValue );
    }
    public virtual void PPSetFloat( string _key, float _setValue ){
        PlayerPrefs.SetFloat( _key, _setValue );
    }

    public virtual void PPSetString( string _key, string _setValue ){
        PlayerPrefs.SetString( _key, _setValue );
    }

    public virtual void PPSave(){
        // Setters change PlayerPrefs in memory; Save writes them to storage.
        PlayerPrefs.Save();
    }

    public virtual void PPDeleteAll(){
        PlayerPrefs.DeleteAll();
    }

    public virtual void PPDeleteKey( string _key ){
        PlayerPrefs.DeleteKey( _key );
    }

    //PC
    public virtual DirectoryInfo GetDirectoryInfo( string path){
        // Only builds the object; the path is not checked, so a missing directory shows up later
        // through Exists.
        return new DirectoryInfo( path );
    }

    public virtual void NoSpaceOnDiskMessage(){

    }

    public virtual void CorruptedMountPointMessage(){

    }




}
