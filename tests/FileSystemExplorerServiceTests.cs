/*
 * Tests FileSystemExplorerService's static file and folder listings in a fresh folder under the
 * temp path, which is made per test instance and deleted with its contents in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using picker;
using Xunit;

namespace Tests
{
    public class FileSystemExplorerServiceTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps this folder apart from any other test's folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "picker-tests-" + Guid.NewGuid().ToString("N"));

        public FileSystemExplorerServiceTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void GetChildFiles_MatchesExtensionWithoutCase_AllForStarDotStar_AndSkipsHidden()
        {
            File.WriteAllText(Path.Combine(root, "photo.JPG"), "");
            File.WriteAllText(Path.Combine(root, "notes.txt"), "");
            // The test expects this dot-prefixed file in neither the .jpg result nor the *.*
            // result.
            File.WriteAllText(Path.Combine(root, ".hidden.jpg"), "");

            // The filter is given as an extension with its dot, and photo.JPG must still match
            // .jpg despite the case.
            var jpg = FileSystemExplorerService.GetChildFiles(root, ".jpg");
            var all = FileSystemExplorerService.GetChildFiles(root, "*.*");

            var photo = Assert.Single(jpg);
            Assert.Equal("photo.JPG", photo.Name);
            Assert.Equal(Path.Combine(root, "photo.JPG"), photo.FullName);
            // Ordinal sorting makes the check independent of the order the listing returns.
            Assert.Equal(new[] { "notes.txt", "photo.JPG" }, all.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact]
        public void GetChildDirectories_ListsHiddenFolders()
        {
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            // Unlike the dot-prefixed file, this dot-prefixed folder is expected in the listing.
            Directory.CreateDirectory(Path.Combine(root, ".hid"));

            var dirs = FileSystemExplorerService.GetChildDirectories(root);

            Assert.Equal(new[] { ".hid", "sub" }, dirs.Select(x => x.Name).OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact]
        public void MissingFolder_GivesEmptyLists()
        {
            // This path is never created, so both calls must return empty lists rather than throw.
            string missing = Path.Combine(root, "missing");

            Assert.Empty(FileSystemExplorerService.GetChildFiles(missing, "*.*"));
            Assert.Empty(FileSystemExplorerService.GetChildDirectories(missing));
        }
    }
}
