// Stands in for Android's Java bindings (Java.Lang, Java.IO; can't be had here): the base classes the
// head's listeners derive from, and File over a folder of this machine.
namespace Java.Lang
{
    public class Object
    {
    }

    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message)
            : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => AbsolutePath = Path.GetFullPath(path);

        public string AbsolutePath { get; }

        /// <summary>Size in bytes of the volume the file is on.</summary>
        public long TotalSpace => new DriveInfo(AbsolutePath).TotalSize;

        /// <summary>Bytes this app may still write on that volume.</summary>
        public long UsableSpace => new DriveInfo(AbsolutePath).AvailableFreeSpace;
    }
}
