// Stand-in for the Windows Runtime's Windows.Storage.AccessCache, which Linux lacks: the list is
// kept as "token<TAB>path" lines of a text file under the user's local application data, in a
// folder named after the running app, so that it lasts across runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Windows.Storage.AccessCache
{
    /// <summary>
    /// One entry of an access list.
    /// </summary>
    public struct AccessListEntry
    {
        /// <summary>
        /// The token the item is kept under.
        /// </summary>
        public string Token;
    }

    /// <summary>
    /// The app's access lists.
    /// </summary>
    public static class StorageApplicationPermissions
    {
        /// <summary>
        /// The items the app may reach again after a restart.
        /// </summary>
        public static StorageItemAccessList FutureAccessList { get; } = new StorageItemAccessList();
    }

    /// <summary>
    /// Items kept by path under unique tokens, at most 1000 of them.
    /// </summary>
    public sealed class StorageItemAccessList
    {
        private const int MaximumItemsAllowed = 1000;

        /// <summary>
        /// The entries in the order added, as a snapshot.
        /// </summary>
        public IReadOnlyList<AccessListEntry> Entries
        {
            get { return Read().Select(e => new AccessListEntry { Token = e[0] }).ToList(); }
        }

        /// <summary>
        /// Keeps the item under a new token and returns it; fails when the list is full.
        /// </summary>
        public string Add(IStorageItem item)
        {
            if (Read().Count >= MaximumItemsAllowed)
                throw new InvalidOperationException("The access list is full.");
            string token = Guid.NewGuid().ToString("N");
            File.AppendAllText(ListPath(), token + "\t" + item.Path + "\n");
            return token;
        }

        /// <summary>
        /// Removes the entry with the token.
        /// </summary>
        public void Remove(string token)
        {
            File.WriteAllLines(ListPath(), Read().Where(e => e[0] != token).Select(e => e[0] + "\t" + e[1]));
        }

        /// <summary>
        /// Gets the folder or file kept under the token; fails when it is gone from disk.
        /// </summary>
        public Task<IStorageItem> GetItemAsync(string token)
        {
            string path = Read().First(e => e[0] == token)[1];
            IStorageItem item = Directory.Exists(path) ? new StorageFolder(path) : File.Exists(path) ? new StorageFile(path) : null;
            return item != null
                ? Task.FromResult(item)
                : Task.FromException<IStorageItem>(new FileNotFoundException("The item is gone.", path));
        }

        private static string ListPath()
        {
            string folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                AppDomain.CurrentDomain.FriendlyName);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "FutureAccessList.txt");
        }

        private static List<string[]> Read()
        {
            string path = ListPath();
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToList() : new List<string[]>();
        }
    }
}
