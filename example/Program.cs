/*
 * Reads a command word and paths from the arguments and passes them to StorageFileHelper. The
 * grant command turns each existing path into a StorageFolder or StorageFile and prints the path
 * with what GrantAccessRequest returns. The remove command passes full paths to RemoveAccess. The
 * folders, files and items commands print one path per line of what the matching listing method
 * returns. An empty or unknown command prints usage and exits with 1, and every other run exits
 * with 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ProPlayerForVideo.Classes;
using Windows.Storage;

namespace Example
{
    /// <summary>
    /// Runs one StorageFileHelper command, paths standing in for what the user picks.
    /// </summary>
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            var helper = new StorageFileHelper();
            // With no arguments the switch gets an empty string, which falls to the default case.
            switch (args.Length > 0 ? args[0] : "")
            {
                case "grant":
                    foreach (string path in args[1..])
                    {
                        // Directories are checked first, so a path that is a folder is granted as
                        // a folder.
                        if (Directory.Exists(path))
                            Console.WriteLine(path + " " + helper.GrantAccessRequest(await StorageFolder.GetFolderFromPathAsync(path)));
                        else if (File.Exists(path))
                            Console.WriteLine(path + " " + helper.GrantAccessRequest(await StorageFile.GetFileFromPathAsync(path)));
                        else
                            Console.WriteLine(path + " not found");
                    }
                    break;
                case "remove":
                    // GetFullPath turns a relative path into the absolute form that StorageFolder
                    // and StorageFile keep, which the tests expect to match exactly.
                    foreach (string path in args[1..])
                        await helper.RemoveAccess(Path.GetFullPath(path));
                    break;
                case "folders":
                    Print(await helper.GetAccessibleStorageFolders());
                    break;
                case "files":
                    Print(await helper.GetAccessibleStorageFiles());
                    break;
                case "items":
                    Print(await helper.GetAccessibleStorageItems());
                    break;
                default:
                    Console.Error.WriteLine("usage: grant <path>... | remove <path>... | folders | files | items");
                    return 1;
            }
            return 0;
        }

        private static void Print(IEnumerable<IStorageItem> items)
        {
            foreach (IStorageItem item in items)
                Console.WriteLine(item.Path);
        }
    }
}
