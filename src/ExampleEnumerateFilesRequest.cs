using System.IO;

using UnityEngine;

using Sony.PS4.SaveData.FileOps;
using Sony.PS4.SaveData.Mounting;

/// <summary>
/// A classic example of a file enumeration call. Gets a list of file names from the current MountPoint. Note that any return
/// type from this class derives from the basic response class supplied above.
/// </summary>
public class ExampleEnumerateFilesRequest : FileOperationRequest
{
    // Call backs can be used to receive notification of the main function being completed and return a response to the receiving thread in the main Unity application

    /// <summary>        
    /// Main function that is carried out on a FileOperationRequest subclass
    /// </summary>
    /// <param name="mp"> The mount being used to store the data</param>
    /// <param name="response"> The basic response structure to be filled in with data</param>
    public override void
    	DoFileOperations(
    		MountPoint mp, 
    		FileOperationResponse response)
    {
        // Your file operations can make use of the callbacks to notify user Unity when to complete, enabling you to have richer calls like serialisation/deserialisation access to your VARS storage if neccessary

        // Make sure we are expecting this type.
        ExampleEnumerateFilesResponse typedResponse = response as ExampleEnumerateFilesResponse;
        // The search root is the mounted save data's path.
        var mountPoint = mp.PathName.Data;
        // Subfolders are searched too. Results include the mount path, for example
        // "<mount>/sub/a.txt". No matches gives an empty array.
        typedResponse.files = Directory.GetFiles(mountPoint, @"*.txt", SearchOption.AllDirectories);
    }
}

/// <summary>
/// A response structure, meant to be subclassed to contain specific enumeration results, it should consist of simple types that are serializable over a thread
/// </summary>
public class ExampleEnumerateFilesResponse : FileOperationResponse
{
    /// <summary>
    /// This is null until DoFileOperations has run, then holds full paths.
    /// </summary>
    public string[] files;
}
