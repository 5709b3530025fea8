/*
 * Draws a draggable file or folder picker window with Unity's immediate-mode GUI and hands the
 * chosen full path to a callback. Select, or the static Open, sets the mode, root folder, callback
 * and extension filter, and OnGUI draws nothing until that has happened. Open also creates a
 * GameObject whose EvilFileBrowserUpdater forwards OnGUI, so the caller needs no GUI code of its
 * own. Refresh reads the listing of rootPath plus the relative path, and DoWindow changes that
 * path through the text field, the back button and folder double-clicks. Submit builds the full
 * path, checks it against the mode, calls the delegate, destroys the updater's GameObject if there
 * is one, and clears the mode to hide the window.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Evil file browser
/// Syntax:
/// 
/// Open selected saving mode: 
/// EvilFileBrowser.Open (rootPath, EvilFileBrowserMode.newFile, yourFunctionName, ".scene");
///
/// Open selected opening mode:
/// EvilFileBrowser.Open
///
/// Handmade method:
/// private EvilFileBrowser fileBrowser = null;
///
/// void FileDialog(string path)
/// {
///		Debug.Log("File been selected: " + path);
///		fileBrowser = null;
/// }
/// 
/// if (GUILayout.Button("Open"))
/// {
///   fileBrowser = new EvilFileBrowser();
///   fileBrowser.Select(Application.dataPath, EvilFileBrowserMode.openFile, FileDialog);
/// }
///   
/// void OnGUI()
/// {
///		if (fileBrowser != null)
///			fileBrowser.OnGUI();
/// }
/// </summary>
/// 

// The selection delegate
public delegate void EvilFileBrowserDelegate(string path);

// The window mode
public enum EvilFileBrowserMode
{
    newFile,
    openFile,
    selectFolder
}

//The evil file browser
public class EvilFileBrowser
{
    /// <summary>
    /// Name of the highlighted entry inside the current folder; in newFile mode it is also the
    /// typed file name, and Submit appends it to rootPath and path.
    /// </summary>
    private string selected = string.Empty;
    private Rect windowRect = new Rect();
    private string rootPath;
    /// <summary>
    /// Path relative to rootPath with '/' separators, empty at the root; Back and Refresh both
    /// depend on this form.
    /// </summary>
    private string path;
    private string caption = "File browser";
    /// <summary>
    /// Null hides the window; it is set by Select and cleared by Cancel or by a successful Submit.
    /// </summary>
    private EvilFileBrowserMode? mode = null;
    private EvilFileBrowserDelegate selectionDelegate = null;

    private FileInfo[] files = null;
    private DirectoryInfo[] directories = null;
    private Texture folderIcon = null;
    private Texture fileIcon = null;
    private Vector2 scrollPos = Vector2.zero;

    /// <summary>
    /// Kept across GUI events so that a RepeatButton handled in a later event of the same click can
    /// still see the double click.
    /// </summary>
    private bool doubleClick = false;

    private bool newFolder = false;
    private string newFolderName = string.Empty;

    /// <summary>
    /// Set only by Open; Submit destroys its GameObject so that OnGUI stops being forwarded.
    /// </summary>
    private EvilFileBrowserUpdater myUpdater = null;

    /// <summary>
    /// Compared with Path.GetExtension, which includes the dot, so a filter has to be given as
    /// ".scene" and not "scene".
    /// </summary>
    private string extension = string.Empty; 

    // The constructor
    public EvilFileBrowser()
	{
        folderIcon = (Texture)Resources.Load("folderIcon");
        fileIcon = (Texture)Resources.Load("fileIcon");
        newFolderName = string.Empty;
        path = string.Empty;
        SetSize(400, 500);
        Refresh();
	}

    //Create an window
    public void OnGUI()
    {
        //If no mode is set just quit 
        if (mode == null)
            return;
        // Get the window rect
        // if we are not playing display a plain window, otherwise display a modal window
        if (!Application.isPlaying)
            windowRect = GUI.Window(-654, windowRect, DoWindow, caption);
        else
            windowRect = GUI.ModalWindow(-654, windowRect, DoWindow, caption);
	}

    // Window size
	public void SetSize (int width, int height)
	{
		// Changes only the size and resets scrolling; Select sets the position.
		windowRect.width = width;
		windowRect.height = height;
		scrollPos = Vector2.zero;
	}

    //Update files and folders
    public void Refresh()
    {
        try
        {
            // With rootPath "C:/Proj" and path "Assets", the folder read is "C:/Proj/Assets"; an
            // empty path gives "C:/Proj/".
            DirectoryInfo info = new DirectoryInfo((rootPath+"/"+path));
            files = info.GetFiles();
            directories = info.GetDirectories();
        }
        catch
        {
            // When either array is null, DoWindow lists no entries and the submit button does
            // nothing.
            files = null;
            directories = null;
            Debug.Log("FileBrowser: Directory not found '" + (rootPath + "/" + path) + "'");
        }
   
    }

    private void Back()
    {
        string newPath = string.Empty;
        // Drops the last segment: "Assets/Scenes" splits into two parts and keeps only "Assets"; a
        // single segment or a path of "/Assets" becomes "".
        string[] list = path.Split('/');
        for (int i = 0; i < list.Length - 1; i++)
        {
            if (i > 0)
                newPath += "/" + list[i];
            else
                newPath += list[i];
        }
        path = newPath;
        Refresh();
        // Cleared because the selected name belonged to the folder that was just left.
        selected = string.Empty;
    }

    private void DoWindow(int windowId)
    {
        Event e = Event.current;

        // Check doubleclick. Mouse button doesnt work with on EventType.MouseDown happens before EventType.MouseUp
        if (e.clickCount == 2)
        {
            doubleClick = true;
        }

        // This runs after the clickCount check, so the flag stays set only on events that follow
        // the second press, such as its MouseUp, and the next press clears it.
        if (e.type == EventType.MouseDown)
        {
            doubleClick = false;
        }

        // Check for new folder name submitting
        bool enter = false;
        // The key code is tested on every event type, so the new-folder name is taken on the first
        // event that carries Return.
        if (e.keyCode == KeyCode.Return)
            enter = true;

        if (enter)
        {
            if (GUI.GetNameOfFocusedControl() == "newFolderName")
            {
                newFolder = false;
                // Errors from CreateDirectory are swallowed; the name is still cleared and the
                // listing reloaded.
                try
                {
                    Directory.CreateDirectory(rootPath + "/" + path + "/" + newFolderName);
                }
                catch
                {

                }
                newFolderName = string.Empty;
                Refresh();
            }
        }

        GUILayout.BeginHorizontal();
        // Backslashes are turned into '/' so that Back and the path joins keep working; typing a
        // path does not reload the listing until Refresh is pressed.
        path = GUILayout.TextField(path).Replace("\\", "/");
        if (GUILayout.Button("Refresh", GUILayout.Width(60)))
            Refresh();
        if (GUILayout.Button("back", GUILayout.Width(50)))
            Back();
        GUILayout.EndHorizontal();

        scrollPos = GUILayout.BeginScrollView(scrollPos);

        if (directories != null)
        {
            // Cancel the new folder dialog when something is selected
            if (selected != string.Empty)
            {
                newFolderName = string.Empty;
                newFolder = false;
            }

            // Submitting new folder name
            if (newFolder)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(folderIcon, GUILayout.Width(15));
                // This name lets the Return check and the New Folder button's FocusControl find
                // this field.
                GUI.SetNextControlName("newFolderName");
                newFolderName = GUILayout.TextField(newFolderName, GUILayout.Width(100));


                GUILayout.EndHorizontal();
            }

            // Display the folders
            foreach (DirectoryInfo info in directories)
            {
                GUILayout.BeginHorizontal();

                GUIStyle style = GUI.skin.label;
                // GUIStyle is a class, so this changes the skin's own label style and not a copy.
                style.padding.top = 0;

                if (info.Name == selected)
                    if (mode == EvilFileBrowserMode.selectFolder)
                    {
                        GUI.color = new Color(0.7f, 0.7f, 1f);
                        style = GUI.skin.label;
                    }

                if (GUILayout.RepeatButton(new GUIContent(info.Name, folderIcon), style, GUILayout.Height(16)))
                {
                    if (mode == EvilFileBrowserMode.selectFolder)
                    {
                        selected = info.Name;
                    }

                    if (doubleClick)
                    {
                        selected = string.Empty;
                        // At the root this produces "/Scenes"; the joined path then holds "//",
                        // which Submit collapses.
                        path = path + "/" + info.Name;
                        Refresh(); 
                        doubleClick = false;
                    }
                }

                GUI.color = Color.white; 

                GUILayout.EndHorizontal();
            }
        }

        if (files != null)
        {   
            // Files are hidden entirely in selectFolder mode.
            if (mode != EvilFileBrowserMode.selectFolder)
                foreach (FileInfo info in files)
                {
                    // With the filter ".scene", "a.scene" is listed and "a.txt" is skipped.
                    if (extension != string.Empty)
                        if (Path.GetExtension(info.Name) != extension)
                            continue;
                    // Exlude hidden Mac files
                    if (info.Name[0] == '.')
                        continue;
                    GUILayout.BeginHorizontal();
                    GUIStyle style = GUI.skin.label;
                    style.padding.top = 0;
                    if (info.Name == selected)
                    {
                        GUI.color = new Color(0.7f, 0.7f, 1f);
                        style = GUI.skin.label;
                    }

                    if (GUILayout.RepeatButton(new GUIContent(info.Name, fileIcon), style, GUILayout.Height(16)))
                    {
                        // A double-click on a file calls Submit directly, without the
                        // invalid-character test that the submit button applies.
                        selected = info.Name;
                        if (doubleClick)
                        {
                            Submit();
                        }
                    }
                    

                    GUI.color = Color.white; 
                    GUILayout.EndHorizontal();

                }
        }
        GUILayout.EndScrollView();

        // Right bottom button caption
        string submitCaption = string.Empty;

        // The default branch covers a null mode and leaves the caption empty.
        switch (mode)
        {
            case EvilFileBrowserMode.newFile:
                submitCaption = "Save";
                break;
            case EvilFileBrowserMode.openFile:
                submitCaption = "Open";
                break;
            case EvilFileBrowserMode.selectFolder:
                submitCaption = "Open";
                break;
            default:
                break;
        }

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("New Folder", GUILayout.Width(80)))
        {
            // The selection is cleared because the new-folder row is hidden again while anything
            // is selected.
            selected = string.Empty;
            newFolder = true;
            newFolderName = "New Folder"; 
            GUI.FocusControl("newFolderName");
        }

        // Only newFile mode keeps typed text; in the other modes edits to the field are discarded
        // on every pass.
        if (mode == EvilFileBrowserMode.newFile)
            selected = GUILayout.TextField(selected);
        else
            GUILayout.TextField(selected);
        // Cancel only hides the window; it does not call the delegate or destroy the updater's
        // GameObject.
        if (GUILayout.Button("Cancel", GUILayout.Width(50)))
            mode = null;
        // Submitting requires a loaded listing and a selection with no character from
        // Path.GetInvalidFileNameChars.
        if (GUILayout.Button(submitCaption, GUILayout.Width(50)) && directories != null && files != null)
            if (selected.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
            {
                Submit();
            }
        GUILayout.EndHorizontal();
        // Only the top 15 pixels, the title bar, start a drag.
        GUI.DragWindow(new Rect(0, 0, 10000, 15));
    }

    // Select files via this calling
    public void Select(string rootPath, EvilFileBrowserMode mode, EvilFileBrowserDelegate selectionDelegate, string _extension = "")
    {
        extension = _extension;
        this.mode = mode;
        this.selectionDelegate = selectionDelegate;
        this.rootPath = rootPath;
        // Removes a single trailing '/' so that the joins do not double it; indexing Length - 1
        // throws for an empty rootPath.
        if (this.rootPath[rootPath.Length-1] == '/')
        {
            this.rootPath = rootPath.Substring(0, rootPath.Length - 1);
        }
        if (!Application.isPlaying)
        {
            windowRect.x = 600;
            windowRect.y = 300;
        }
        else
        {
            // Centres the window with its current size: on a 1920x1080 screen a 400x500 window is
            // placed at (760, 290).
            windowRect.x = Screen.width / 2 - windowRect.width / 2;
            windowRect.y = Screen.height / 2 - windowRect.height / 2;
        }
        Refresh();
    }

    public static void Open(string rootPath, EvilFileBrowserMode mode, EvilFileBrowserDelegate selectionDelegate, string _extension = "", string _caption = "")
    {
        GameObject obj = new GameObject("EvilFileBrowser");
        EvilFileBrowserUpdater upd = obj.AddComponent<EvilFileBrowserUpdater>();
        EvilFileBrowser fb = new EvilFileBrowser();
        upd.fbrowser = fb;
        fb.myUpdater = upd;
        // The filter is assigned after Select; the caption is replaced only when a non-empty one
        // is given.
        fb.Select(rootPath, mode, selectionDelegate);
        fb.extension = _extension;
        if (_caption != string.Empty)
            fb.caption = _caption;
    }

    // Submitting file/folder choosed
    private void Submit()
    {
        string newPath = rootPath + "/" + path + "/" + selected;
        // rootPath "C:/Proj", path "" and selected "a.scene" give "C:/Proj//a.scene", which
        // becomes "C:/Proj/a.scene".
        newPath = newPath.Replace("//", "/");
        switch (mode)
        {
            case EvilFileBrowserMode.newFile:
                if (extension != string.Empty)
                    if (Path.GetExtension(newPath) != extension)
                        newPath += extension;
                    
                selectionDelegate(newPath);
                if (myUpdater != null)
                {
                    GameObject.Destroy(myUpdater.gameObject);
                }
                mode = null;
                break;
            case EvilFileBrowserMode.openFile:
                // openFile and selectFolder close only when the target exists; otherwise the
                // window stays open.
                if (File.Exists(newPath))
                {
                    selectionDelegate(newPath);
                    if (myUpdater != null)
                    {
                        GameObject.Destroy(myUpdater.gameObject);
                    }
                    mode = null;
                }
                break;
            case EvilFileBrowserMode.selectFolder:
                if (Directory.Exists(newPath))
                {
                    selectionDelegate(newPath);
                    if (myUpdater != null)
                    {
                        GameObject.Destroy(myUpdater.gameObject);
                    }
                    mode = null;
                }
                break;
            default:
                break;
        }
    }
}
