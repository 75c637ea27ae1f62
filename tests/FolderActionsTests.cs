/*
 * Tests creating and checking folders, pruning result folders down to the newest one, and finding
 * folders by walking up from the working directory. The last test changes
 * Environment.CurrentDirectory for the whole process and restores it in finally, which relies on
 * TestBase turning off parallel test runs.
 */
using System;
using System.IO;
using System.Threading;
using FolderAuto;
using Xunit;

namespace AutomationFramework.Tests
{
    public class FolderActionsTests : TestBase
    {
        [Fact]
        public void FoldersAreCreatedAndChecked()
        {
            var folder = Path.Combine(Dir, "results");
            Assert.False(FolderActions.VerifyDirectoryExist(folder));
            Assert.True(FolderActions.CreateAFolder(folder));
            // Creating a folder that already exists still returns true.
            Assert.True(FolderActions.CreateAFolder(folder));
            Assert.True(FolderActions.VerifyDirectoryExist(folder));
            // An empty folder counts as having no content.
            Assert.False(FolderActions.VerifyDirectoryContent(folder));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            Assert.True(FolderActions.VerifyDirectoryContent(folder));
        }

        [Fact]
        public void OnlyTheNewestResultFolderIsKept()
        {
            var results = Directory.CreateDirectory(Path.Combine(Dir, "results")).FullName;
            // A results folder with no subfolders gives false, and a lone subfolder is kept.
            Assert.False(FolderActions.DeleteOldTestResultFolders(results));
            Directory.CreateDirectory(Path.Combine(results, "run1"));
            Assert.True(FolderActions.DeleteOldTestResultFolders(results));
            Assert.True(Directory.Exists(Path.Combine(results, "run1")));

            // The folders are created more than a second apart so that run3 is plainly the newest;
            // run1 and run2 are deleted.
            Thread.Sleep(1100);
            Directory.CreateDirectory(Path.Combine(results, "run2"));
            Thread.Sleep(1100);
            Directory.CreateDirectory(Path.Combine(results, "run3"));
            Assert.True(FolderActions.DeleteOldTestResultFolders(results));
            Assert.Equal(new[] { Path.Combine(results, "run3") }, Directory.GetDirectories(results));
        }

        [Fact]
        public void FoldersAreFoundBelowTheRootTheProjectOrTheSolution()
        {
            var cwd = Environment.CurrentDirectory;
            try
            {
                Directory.CreateDirectory(Path.Combine(Dir, "Proj", "Data", "Inputs"));
                Directory.CreateDirectory(Path.Combine(Dir, "Sol", "Data", "Inputs2"));
                Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Dir, "Proj", "bin", "Debug")).FullName;

                // Starting from Proj/bin/Debug, "bin" is found among the working folder's parents.
                // A name that is found nowhere gives an empty string, not null.
                Assert.Equal(Path.Combine(Dir, "Proj", "bin"), FolderActions.GetDirectoryFullName("bin"));
                Assert.Equal("", FolderActions.GetDirectoryFullName("Missing"));
                // With the flag false, the folder is looked for below the project Proj. With it
                // true, the search goes below Dir/Sol instead, and that result is compared after
                // DirectoryInfo has normalised it.
                Assert.Equal(Path.Combine(Dir, "Proj", "Data", "Inputs"),
                    FolderActions.GetDirectoryFullNameWithProjectName("Proj", "Inputs", false, "", ""));
                Assert.Equal(Path.Combine(Dir, "Sol", "Data", "Inputs2"),
                    new DirectoryInfo(FolderActions.GetDirectoryFullNameWithProjectName("Proj", "Inputs2", true, Dir, "Sol")).FullName);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }
    }
}
