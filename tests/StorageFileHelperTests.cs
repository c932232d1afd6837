/*
 * Checks StorageFileHelper against the file-backed access list. Each test grants folders and files
 * created under its own temporary directory, then inspects the listings, removal, the 1000-entry
 * limit and an item deleted from disk. The constructor points the list into that directory before
 * any call, and Dispose deletes it, so no entries carry from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ProPlayerForVideo.Classes;
using Windows.Storage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One class, so that the tests, each with a fresh access list, don't run in parallel.
    /// </summary>
    public class StorageFileHelperTests : IDisposable
    {
        private readonly string root = Directory.CreateTempSubdirectory().FullName;
        private readonly StorageFileHelper helper = new StorageFileHelper();

        public StorageFileHelperTests()
        {
            // On Linux, LocalApplicationData follows XDG_DATA_HOME, so the list file lands under
            // root/data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private Task<StorageFolder> NewFolder(string name)
        {
            return StorageFolder.GetFolderFromPathAsync(Directory.CreateDirectory(Path.Combine(root, name)).FullName);
        }

        private Task<StorageFile> NewFile(string name)
        {
            File.WriteAllText(Path.Combine(root, name), "");
            return StorageFile.GetFileFromPathAsync(Path.Combine(root, name));
        }

        private async Task<string[]> ItemPaths()
        {
            return (await helper.GetAccessibleStorageItems()).Select(i => i.Path).ToArray();
        }

        [Fact]
        public async Task GrantedItemsAreListedByKind()
        {
            StorageFolder folder = await NewFolder("videos");
            StorageFile file = await NewFile("a.mp4");

            Assert.True(helper.GrantAccessRequest(folder));
            Assert.True(helper.GrantAccessRequest(file));

            Assert.Equal(folder.Path, Assert.Single(await helper.GetAccessibleStorageFolders()).Path);
            Assert.Equal(file.Path, Assert.Single(await helper.GetAccessibleStorageFiles()).Path);
            // Items come back in grant order, folder first.
            Assert.Equal(new[] { folder.Path, file.Path }, await ItemPaths());
        }

        [Fact]
        public async Task RemoveAccessDropsEveryExactPathMatch()
        {
            StorageFolder folder = await NewFolder("videos");
            StorageFile file = await NewFile("a.mp4");
            helper.GrantAccessRequest(folder);
            // Granting the same folder twice adds two entries, and one RemoveAccess call is
            // expected to drop both.
            helper.GrantAccessRequest(folder);
            helper.GrantAccessRequest(file);

            await helper.RemoveAccess(folder);
            Assert.Equal(new[] { file.Path }, await ItemPaths());

            // An upper-cased path matches nothing, so path matching is case-sensitive.
            await helper.RemoveAccess(file.Path.ToUpperInvariant());
            Assert.Equal(new[] { file.Path }, await ItemPaths());

            await helper.RemoveAccess(file.Path);
            Assert.Empty(await ItemPaths());
        }

        [Fact]
        public async Task GrantReturnsFalseOnceTheListIsFull()
        {
            StorageFile file = await NewFile("a.mp4");
            // The same file is accepted 1000 times, so duplicates count toward the limit; the next
            // Add throws, and the grant is expected to report false.
            for (int i = 0; i < 1000; i++)
                Assert.True(helper.GrantAccessRequest(file));

            Assert.False(helper.GrantAccessRequest(file));
        }

        [Fact]
        public async Task AnItemGoneFromDiskEndsRemoveAccessAndFailsTheListing()
        {
            StorageFolder gone = await NewFolder("gone");
            StorageFile file = await NewFile("a.mp4");
            helper.GrantAccessRequest(gone);
            helper.GrantAccessRequest(file);
            Directory.Delete(gone.Path);

            // Looking up the deleted folder fails, and the listing passes that
            // FileNotFoundException on.
            await Assert.ThrowsAsync<FileNotFoundException>(() => helper.GetAccessibleStorageFolders());
            // RemoveAccess is expected to return without throwing yet keep the file's entry, since
            // the missing folder comes first in the list.
            await helper.RemoveAccess(file);

            // Once the folder exists again, listing succeeds and shows that both entries are still
            // kept.
            Directory.CreateDirectory(gone.Path);
            Assert.Equal(new[] { gone.Path, file.Path }, await ItemPaths());
        }
    }
}
