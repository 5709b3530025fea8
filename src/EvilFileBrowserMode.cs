/// <summary>
/// Three file browser modes: openFile at 0, newFile and selectFolder.
/// </summary>
public enum EvilFileBrowserMode
	{
		openFile,
		newFile,
		selectFolder
	}
