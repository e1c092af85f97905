/*
 * The folder browser as the custom-folder screen uses it: a tree from the machine's drives.
 */
using System;
using System.IO;
using System.Linq;
using InstallerUI.Extensions;
using InstallerUI.Model;
using InstallerUI.ViewModels;
using Xunit;

namespace InstallerUI.Tests
{
    using MainViewModel = InstallerUI.ViewModels.MainViewModel;

    public class FolderBrowserTests
    {
        private static SelectableDirectory Find(FolderBrowserViewModel browser, string path)
        {
            var node = browser.Drives.Where(d => path.StartsWith(d.Path)).OrderBy(d => d.Path.Length).Last();
            foreach (var name in path.Substring(node.Path.Length).Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
                node = node.Children.Single(c => c.Name == name);
            return node;
        }

        [Fact]
        public void NewFolderIsChosenByOkAndCancelChoosesNone()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            try
            {
                var browser = new FolderBrowserViewModel();
                string chosen = null;
                browser.Closing += (s, e) => chosen = browser.SelectedFolder;

                Find(browser, root.FullName).IsSelected = true;
                browser.NewFolderCommand.Execute(null);
                browser.OkCommand.Execute(null);
                Assert.Equal(Path.Combine(root.FullName, "New Folder"), chosen);
                Assert.True(Directory.Exists(chosen));

                browser.NewFolderCommand.Execute(null);
                Assert.True(Directory.Exists(Path.Combine(chosen, "New Folder")));

                browser.CancelCommand.Execute(null);
                Assert.Equal(string.Empty, chosen);
            }
            finally
            {
                root.Delete(true);
            }
        }

        [Fact]
        public void DefaultFoldersNameTheMajorVersionOnlyWhenAsked()
        {
            var model = new Model.Model { Version = new Version(24, 1) };
            MainViewModel.GetDefaultFolders(ref model);
            Assert.Equal("Accounts", Path.GetFileName(model.InstallFolder));
            MainViewModel.GetDefaultFolders(ref model, true);
            Assert.Equal("Accounts v24", Path.GetFileName(model.InstallFolder));
            Assert.Equal("Accounts", model.StartFolder);
        }
    }
}
