/*
 * Wraps the app's FutureAccessList, the Windows store of tokens that lets the app reopen
 * user-picked files and folders in later sessions. The grant methods add an item and report
 * success as a bool. The removal methods walk every entry, resolve each token back to its item and
 * drop those whose Path matches. The getters resolve every token and either filter by runtime type
 * or return everything. All methods share the one process-wide list, so items granted here are
 * what the getters and removers later see.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Storage.AccessCache;

namespace ProPlayerForVideo.Classes
{
    /// <summary>
    /// Holds no state of its own; every method reads the static FutureAccessList, so any instance
    /// behaves the same.
    /// </summary>
    internal class StorageFileHelper
    {
        /// <summary>
        /// Grant Access Request
        /// </summary>
        /// <param name="folder">Storage Folder</param>
        /// <returns>True/False</returns>
        public bool GrantAccessRequest(StorageFolder folder)
        {
            try
            {
                // The token returned by Add is discarded, so the item can only be found again by
                // resolving entries; any exception from Add becomes false instead of propagating.
                StorageApplicationPermissions.FutureAccessList.Add(folder);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Grant Access Request
        /// </summary>
        /// <param name="file">Storage File</param>
        /// <returns>True/False</returns>
        public bool GrantAccessRequest(StorageFile file)
        {
            try
            {
                // Same as the folder overload; a file added here is later returned by
                // GetAccessibleStorageFiles and GetAccessibleStorageItems.
                StorageApplicationPermissions.FutureAccessList.Add(file);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Remove grant access
        /// </summary>
        /// <param name="sf">StorageFile or StorageFolder</param>
        /// <returns>Task</returns>
        public async Task RemoveAccess(IStorageItem sf)
        {
            // Any exception inside the loop ends it silently, so entries after the failing one are
            // not checked.
            try
            {
                StorageItemAccessList futureAccessList = StorageApplicationPermissions.FutureAccessList;
                foreach (AccessListEntry entry in futureAccessList.Entries)
                {
                    string id = entry.Token;
                    IStorageItem sfClass = await futureAccessList.GetItemAsync(id);
                    // Plain string equality on Path, so it is case-sensitive, and every entry with
                    // a matching path is removed, not just the first.
                    if (sfClass.Path == sf.Path)
                        futureAccessList.Remove(entry.Token);
                }
            }
            catch
            {
                /* just suppress exceptions */
            }
        }

        /// <summary>
        /// Remove grant access
        /// </summary>
        /// <param name="Path">Path</param>
        /// <returns>Task</returns>
        public async Task RemoveAccess(string Path)
        {
            try
            {
                StorageItemAccessList futureAccessList = StorageApplicationPermissions.FutureAccessList;
                foreach (AccessListEntry entry in futureAccessList.Entries)
                {
                    string id = entry.Token;
                    IStorageItem sfClass = await futureAccessList.GetItemAsync(id);
                    // The caller's string must match the stored Path exactly; for example
                    // "C:\Videos\" does not match an item stored as "C:\Videos".
                    if (sfClass.Path == Path)
                        futureAccessList.Remove(entry.Token);
                }
            }
            catch
            {
                /* just suppress exceptions */
            }
        }

        /// <summary>
        /// Get Accessible Storage folders
        /// </summary>
        /// <returns>Storage Folder List </returns>
        public async Task<List<StorageFolder>> GetAccessibleStorageFolders()
        {
            // Unlike RemoveAccess there is no try, so any exception from GetItemAsync propagates
            // to the caller and no partial list is returned.
            var final = new List<StorageFolder>();

            //
            // every Accesslist has its own permit ID
            //
            StorageItemAccessList futureAccessList = StorageApplicationPermissions.FutureAccessList;
            foreach (AccessListEntry entry in futureAccessList.Entries)
            {
                string id = entry.Token;
                IStorageItem sfClass = await futureAccessList.GetItemAsync(id);
                Type sfType = sfClass.GetType();
                // Exact type comparison rather than "is", so only objects whose runtime type is
                // StorageFolder itself are kept.
                if (sfType == typeof(StorageFolder))
                    final.Add((StorageFolder)sfClass);
            }

            // Empty when the access list holds no folders.
            return final;
        }

        /// <summary>
        /// Get Accessible Storage Files
        /// </summary>
        /// <returns>StorageFiles List</returns>
        public async Task<List<StorageFile>> GetAccessibleStorageFiles()
        {
            var final = new List<StorageFile>();

            //
            // every Accesslist has its own permit ID
            //
            StorageItemAccessList futureAccessList = StorageApplicationPermissions.FutureAccessList;
            foreach (AccessListEntry entry in futureAccessList.Entries)
            {
                string id = entry.Token;
                IStorageItem sfClass = await futureAccessList.GetItemAsync(id);
                Type sfType = sfClass.GetType();
                // Exact type match, mirroring the folder filter above; folders are skipped here.
                if (sfType == typeof(StorageFile))
                    final.Add((StorageFile)sfClass);
            }

            return final;
        }

        /// <summary>
        /// Retrieve accessible files or folders
        /// </summary>
        /// <returns>IStorageItems List</returns>
        public async Task<List<IStorageItem>> GetAccessibleStorageItems()
        {
            var final = new List<IStorageItem>();

            //
            // every Accesslist has its own permit ID
            //
            StorageItemAccessList futureAccessList = StorageApplicationPermissions.FutureAccessList;
            foreach (AccessListEntry entry in futureAccessList.Entries)
            {
                string id = entry.Token;
                IStorageItem sfClass = await futureAccessList.GetItemAsync(id);
                // No filtering, so files and folders come back together in the order of Entries.
                final.Add(sfClass);
            }

            return final;
        }
    }
}
