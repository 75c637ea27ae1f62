/*
 * Points Configuration at the folder named by the first argument, with fixed log and report names,
 * and creates that folder. It then writes a log line, a banner and two parameters through
 * FileActions, builds an HTML report with three entries, and prints the three file paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ConfigurationAuto;
using FileAuto;
using FolderAuto;
using HtmlAuto;

namespace Example
{
    /// <summary>Writes a progress log, an RTF report and an HTML report into the folder given.</summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // The first argument is required: with no argument, indexing args throws
            // IndexOutOfRangeException.
            Configuration.FolderPath = args[0];
            Configuration.LogPath = "log.txt";
            Configuration.ResultPath = "result.rtf";
            // The folder is created first so that the log and report files written below have
            // somewhere to go.
            FolderActions.CreateAFolder(Configuration.FolderPath);

            FileActions.WriteInAFile("Example run started");
            FileActions.WriteInAFileImportantInfo("LOGIN TEST");
            // The 0 picks each list's first value; in FileActionsTests an index of 1 picks "bob",
            // the second value.
            FileActions.WriteParametersInReport(new Dictionary<string, List<string>>
            {
                { "user", new List<string> { "admin" } },
                { "browser", new List<string> { "firefox" } }
            }, 0);

            var html = Path.Combine(Configuration.FolderPath, "report.html");
            HtmlActions.CreateHtml(html);
            HtmlActions.AppendHtml(html, "Login test", 5);
            HtmlActions.AppendHtml(html, "The user logged in", 2);
            HtmlActions.AppendHtml(html, "The logout button is missing", 1);

            Console.WriteLine(Path.Combine(Configuration.FolderPath, Configuration.LogPath));
            Console.WriteLine(Path.Combine(Configuration.FolderPath, Configuration.ResultPath));
            Console.WriteLine(html);
        }
    }
}
