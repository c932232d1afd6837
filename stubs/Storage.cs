// Stand-in for the Windows Runtime's Windows.Storage, which Linux lacks: a file or folder is its
// path on the local file system.
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
    /// <summary>
    /// A file or folder.
    /// </summary>
    public interface IStorageItem
    {
        /// <summary>
        /// Full path of the item, without a trailing separator.
        /// </summary>
        string Path { get; }
    }

    /// <summary>
    /// A folder on disk.
    /// </summary>
    public sealed class StorageFolder : IStorageItem
    {
        internal StorageFolder(string path)
        {
            Path = System.IO.Path.TrimEndingDirectorySeparator(System.IO.Path.GetFullPath(path));
        }

        /// <inheritdoc />
        public string Path { get; }

        /// <summary>
        /// Gets the folder at a path; fails when there is no such folder.
        /// </summary>
        public static Task<StorageFolder> GetFolderFromPathAsync(string path)
        {
            return Directory.Exists(path)
                ? Task.FromResult(new StorageFolder(path))
                : Task.FromException<StorageFolder>(new FileNotFoundException("No such folder.", path));
        }
    }

    /// <summary>
    /// A file on disk.
    /// </summary>
    public sealed class StorageFile : IStorageItem
    {
        internal StorageFile(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
        }

        /// <inheritdoc />
        public string Path { get; }

        /// <summary>
        /// Gets the file at a path; fails when there is no such file.
        /// </summary>
        public static Task<StorageFile> GetFileFromPathAsync(string path)
        {
            return File.Exists(path)
                ? Task.FromResult(new StorageFile(path))
                : Task.FromException<StorageFile>(new FileNotFoundException("No such file.", path));
        }
    }
}
