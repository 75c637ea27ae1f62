/*
 * Creates, checks, prunes and finds directories on disk. CreateAFolder logs to the console; the
 * other methods log through FileActions.WriteInAFile. The boolean methods catch any exception, log
 * it and return false rather than throwing. The two lookup methods have no try block. They search
 * two levels below a base folder for an exact folder name and return an empty string when nothing
 * matches. All methods are static and keep no shared state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileAuto;

namespace FolderAuto
{
    /// <summary>
    /// Static helpers only; the class holds no fields.
    /// </summary>
    public class FolderActions
    {
        /* ---------------------------------------------
         * ---- Actions Related to Folder/Directory ----
         * ---------------------------------------------
         */

        public static bool CreateAFolder(string path)
        {
            // Returns true once the directory exists after the call, and false if creation or the
            // creation-time lookup throws.
            try
            {
                if (Directory.Exists(path))
                {
                    Console.WriteLine(DateTime.Now + " That path exists already.");
                    // Directory.CreateDirectory does nothing for a directory that already exists,
                    // so this branch only logs and reports the folder's existing creation time.
                    Directory.CreateDirectory(path);
                    Console.WriteLine(DateTime.Now + " The directory was created successfully at {0}.", Directory.GetCreationTime(path));
                }
                else
                {
                    Directory.CreateDirectory(path);
                    Console.WriteLine(DateTime.Now + " The directory was created successfully at {0}.", Directory.GetCreationTime(path));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(DateTime.Now + " " + e);
                return (false);
            }
            return (true);
        }
        public static bool VerifyDirectoryExist(string directoryName)
        {
            try
            {
                // DirectoryInfo.Exists gives false rather than throwing for a missing folder, so a
                // missing folder reaches the else branch instead of the catch.
                DirectoryInfo dir = new DirectoryInfo(directoryName);
                if (dir.Exists)
                {
                    FileActions.WriteInAFile("The folder: " + directoryName + " exists.", "blue", true, true, false);
                }
                else
                {
                    FileActions.WriteInAFile("The folder: " + directoryName + " does not exists.", "blue", true, true, false);
                    return (false);
                }
            }
            catch (Exception e)
            {
                FileActions.WriteInAFile("Exception: " + e, "blue", true, true, false);
                return (false);
            }
            return (true);
        }
        public static bool VerifyDirectoryContent(string directoryName)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(directoryName);
                // Lists both files and subfolders, so one file alone is enough to return true. A
                // missing folder throws here and returns false through the catch.
                FileSystemInfo[] fsinfos = dir.GetFileSystemInfos();

                if (fsinfos.Length == 0)
                {
                    FileActions.WriteInAFile("The folder: " + directoryName + " exists. But does not have content (folders and files).", "blue", true, true, false);
                    return (false);
                }
            }
            catch (Exception e)
            {
                FileActions.WriteInAFile("Exception: " + e, "blue", true, true, false);
                return (false);
            }
            return (true);
        }
        public static bool DeleteOldTestResultFolders(string directoryName)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(directoryName);
                // Sorting by ascending creation time and then reversing puts the newest folder
                // first. For folders made at t1 < t2 < t3 the list is [t3, t2, t1].
                List<string> directories = directory.EnumerateDirectories().OrderBy(d => d.CreationTime).Select(d => d.FullName).Reverse().ToList();

                FileActions.WriteInAFile("The number of the result folders in " + directoryName + " is " + directories.Count, "blue", true, true, false);
                foreach (string dir in directories)
                {
                    FileActions.WriteInAFile("Result directories: " + dir, "blue", true, true, false);
                }

                // An empty parent gives false, while a single folder or a finished cleanup gives
                // true.
                if (directories.Count == 0)
                {
                    //here we log some message but we still continue running the fw
                    //for recording the run request made and test results recorded
                    //ie: there was an attempt (or request) and test results were recorded.
                    FileActions.WriteInAFile("There is not result directories in " + directoryName, "blue", true, true, false);
                    return false;
                }
                else if (directories.Count == 1)
                {
                    FileActions.WriteInAFile("There is ine result directories in " + directoryName, "blue", true, true, false);
                    return true;
                }
                else if (directories.Count > 1)
                {
                    FileActions.WriteInAFile("The last result directory is " + directories[0], "blue", true, true, false);

                    // Starting at index 1 keeps the newest folder. With [t3, t2, t1], t2 and t1
                    // are deleted recursively with all their contents. A failed delete stops the
                    // loop, so some older folders may remain, and the method returns false.
                    for (int i = 1; i < directories.Count; i++)
                    {
                        Directory.Delete(directories[i], true);
                    }
                }
            }
            catch (Exception e)
            {
                FileActions.WriteInAFile("Exception: " + e, "blue", true, true, false);
                return (false);
            }
            return (true);
        }
        public static string GetDirectoryFullName(string directoryName)
        {
            string outcome = string.Empty;

            // Moves three levels up from the working directory, so root\a\b\c\d becomes root\a.
            // Too few levels makes a Parent null and throws to the caller.
            string mainDirectory = Directory.GetParent(Environment.CurrentDirectory).Parent.Parent.FullName;

            //http://msdn.microsoft.com/en-us/library/07wt70x2(v=vs.110).aspx
            string[] dirs = Directory.GetDirectories(mainDirectory);
            foreach (string dir in dirs)
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                DirectoryInfo[] directories = di.GetDirectories();

                // Only grandchildren of mainDirectory are matched, by exact name. If several
                // match, the last one found overwrites outcome.
                foreach (DirectoryInfo directory in directories.Where(x => x.Name == directoryName))
                {
                    outcome = directory.FullName;

                    FileActions.WriteInAFile("Directory full name: " + outcome, "blue", true, true, false);
                }
            }
            return (outcome);
        }
        public static string GetDirectoryFullNameWithProjectName(string projectName, string directoryName, bool credentialsRemoteExecution, string credentialsSolutionPath, string credentialsSolutionDirectoryName)
        {
            string outcome = string.Empty;
            string curDir = string.Empty;
            string mainDirectory = string.Empty;

            if (credentialsRemoteExecution)
            {
                // On remote execution the base folder is built from the given path and folder name
                // with a backslash separator, and the working directory is ignored.
                mainDirectory = credentialsSolutionPath + "\\" + credentialsSolutionDirectoryName;
                FileActions.WriteInAFile("Project full name: " + mainDirectory, "blue", true, true, false);
            }
            else
            {
                curDir = Environment.CurrentDirectory;
                FileActions.WriteInAFile("Current directory: " + curDir, "blue", true, true, false);
                // Cuts the working directory just after the first occurrence of projectName. With
                // root\Proj\bin\Debug and Proj, the result is root\Proj.
                mainDirectory = Environment.CurrentDirectory.Substring(0, curDir.IndexOf(projectName) + projectName.Length);

                FileActions.WriteInAFile("Project full name: " + mainDirectory, "blue", true, true, false);
            }

            DirectoryInfo dInfo = new DirectoryInfo(mainDirectory);
            // Only the immediate children are listed here. The inner loop then checks one more
            // level, so matches are again found only at depth two.
            DirectoryInfo[] dirs = dInfo.GetDirectories("*.*", SearchOption.TopDirectoryOnly);

            foreach (DirectoryInfo dir in dirs)
            {
                FileActions.WriteInAFile("Dir full name: " + dir, "blue", true, true, false);

                DirectoryInfo[] directories = dir.GetDirectories();
                foreach (DirectoryInfo directory in directories.Where(x => x.Name == directoryName))
                {
                    outcome = directory.FullName;

                    FileActions.WriteInAFile("Directory full name: " + outcome, "blue", true, true, false);
                }
            }
            // Returns the full path of the last match, or an empty string if no match was found.
            return (outcome);
        }
    }
}
