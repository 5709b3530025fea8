// Stand-in for Sony's PS4 save-data plug-in: the mount point and the file-operation request and
// response bases that its sample scripts (ExampleEnumerateFilesRequest and the others) build on.
namespace Sony.PS4.SaveData.Mounting {

    public struct PathName {
        public string Data;
    }

    // A mounted save-data directory; PathName.Data is its path.
    public class MountPoint {
        public PathName PathName;
    }
}

namespace Sony.PS4.SaveData.FileOps {
    using Sony.PS4.SaveData.Mounting;

    public abstract class FileOperationRequest {
        public abstract void DoFileOperations(MountPoint mp, FileOperationResponse response);
    }

    public class FileOperationResponse { }
}
