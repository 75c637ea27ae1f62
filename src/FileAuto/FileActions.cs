/*
 * Writes timestamped log lines to a file built from Configuration.FolderPath and
 * Configuration.LogPath, optionally echoing them to the console with a background color, and
 * builds a colored rich-text report saved under Configuration.ResultPath. Logging goes through
 * WriteInAFile or the bannered WriteInAFileImportantInfo. Report lines go through WriteInRtfText,
 * which WriteParametersInReport calls on the shared static RtBox.
 * ParsingDataSeparatedByCommasInAFile and WriteParametersInReport catch their own exceptions, log
 * them through WriteInAFile and report failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ConfigurationAuto;

namespace FileAuto
{
    public class FileActions
    {
        /// <summary>
        /// Shared report box that WriteParametersInReport appends to and that WriteInRtfText saves
        /// after each line, so report text builds up across calls for the life of the process.
        /// </summary>
        public static readonly RichTextBox RtBox = new RichTextBox();

        /// <summary>
        /// Appends one line to the log file, opening it for append on each call, so earlier log
        /// content is kept.
        /// </summary>
        public static void WriteInAFile(string text, string color = "blue", bool writeInConsole = true, bool writeDate = true, bool colorInConsole = false)
        {
            var path = Configuration.FolderPath + "\\" + Configuration.LogPath;
            if (!string.IsNullOrEmpty(path))
                using (var sw = new StreamWriter(path, true))
                {
                    if (writeDate)
                    {
                        sw.WriteLine(DateTime.Now + " " + text);
                    }
                    else
                    {
                        sw.WriteLine(text);
                    }

                    // The console copy always carries the timestamp, even when writeDate is false
                    // and the file line has none.
                    if (writeInConsole)
                        if (colorInConsole)
                            switch (color)
                            {
                                case "blue":
                                    Console.BackgroundColor = ConsoleColor.Blue;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                                case "green":
                                    Console.BackgroundColor = ConsoleColor.Green;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                                case "red":
                                    Console.BackgroundColor = ConsoleColor.Red;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                                // Any color other than green or red, including null, falls back to
                                // the same blue background as "blue".
                                default:
                                    Console.BackgroundColor = ConsoleColor.Blue;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                            }
                        else
                            Console.WriteLine(DateTime.Now + " " + text);
                }
        }

        /// <summary>
        /// Same append-and-echo flow as WriteInAFile, but the file gets a five-line banner: a
        /// timestamp-only line, a row of X characters, the text, another X row and another
        /// timestamp-only line. Console coloring is on by default here.
        /// </summary>
        public static void WriteInAFileImportantInfo(string text, string color = "blue",
            bool writeInConsole = true, bool writeDate = true, bool colorInConsole = true)
        {
            var path = Configuration.FolderPath + "\\" + Configuration.LogPath;
            if (!string.IsNullOrEmpty(path))
                using (var sw = new StreamWriter(path, true))
                {
                    if (writeDate)
                    {
                        sw.WriteLine(DateTime.Now + "                                                              ");
                        sw.WriteLine(
                            DateTime.Now +
                            " XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
                        sw.WriteLine(DateTime.Now + " " + text);
                        sw.WriteLine(
                            DateTime.Now +
                            " XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
                        sw.WriteLine(DateTime.Now + "                                                              ");
                    }
                    else
                    {
                        // Without writeDate only the text line loses its timestamp; the padding
                        // and X rows still start with DateTime.Now.
                        sw.WriteLine(DateTime.Now + "                                                              ");
                        sw.WriteLine(
                            DateTime.Now +
                            " XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
                        sw.WriteLine(text);
                        sw.WriteLine(
                            DateTime.Now +
                            " XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
                        sw.WriteLine(DateTime.Now + "                                                              ");
                    }

                    if (writeInConsole)
                        if (colorInConsole)
                            switch (color)
                            {
                                case "blue":
                                    Console.BackgroundColor = ConsoleColor.Blue;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                                case "green":
                                    Console.BackgroundColor = ConsoleColor.Green;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                                case "red":
                                    Console.BackgroundColor = ConsoleColor.Red;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                                default:
                                    Console.BackgroundColor = ConsoleColor.Blue;
                                    Console.WriteLine(DateTime.Now + " " + text);
                                    Console.ResetColor();
                                    break;
                            }
                        else
                            Console.WriteLine(DateTime.Now + " " + text);
                }
        }

        /// <summary>
        /// Appends one line to rtBox in the given font and color, then saves RtBox to the result
        /// path, rewriting the whole report on every call.
        /// </summary>
        public static void WriteInRtfText(RichTextBox rtBox, string text = "Some Text", string color = "black",
            string font = "Arial", int size = 8)
        {
            var path = Configuration.FolderPath + "\\" + Configuration.ResultPath;
            if (!string.IsNullOrEmpty(path))
            {
                // Selection font and color are set before AppendText so they apply to the text
                // that is appended.
                rtBox.SelectionFont = new Font(font, size);
                switch (color)
                {
                    case "black":
                        rtBox.SelectionColor = Color.Black;
                        rtBox.AppendText(text + "\r\n");
                        RtBox.SaveFile(path);
                        break;
                    case "red":
                        // Red replaces the font chosen above with a bold size-10 font, so the size
                        // argument has no effect on red lines.
                        rtBox.SelectionFont = new Font(font, 10, FontStyle.Bold);
                        rtBox.SelectionColor = Color.Red;
                        rtBox.AppendText(text + "\r\n");
                        RtBox.SaveFile(path);
                        break;
                    case "green":
                        rtBox.SelectionColor = Color.Green;
                        rtBox.AppendText(text + "\r\n");
                        RtBox.SaveFile(path);
                        break;
                    case "blue":
                        rtBox.SelectionColor = Color.Blue;
                        rtBox.AppendText(text + "\r\n");
                        RtBox.SaveFile(path);
                        break;
                    default:
                        rtBox.SelectionColor = Color.Black;
                        rtBox.AppendText(text + "\r\n");
                        RtBox.SaveFile(path);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the whole file as UTF-8 and splits it on c into trimmed entries. The out list is
        /// assigned first, so callers get an empty list when the result is false. For example, " a,
        /// b ,c " with ',' gives ["a","b","c"].
        /// </summary>
        public static bool ParsingDataSeparatedByCommasInAFile(string path, char c, out List<string> testCases)
        {
            testCases = new List<string>();
            try
            {
                if (File.Exists(path))
                {
                    var file = File.ReadAllText(path, Encoding.UTF8).Trim();
                    // Because the text was trimmed above, a whitespace-only file is empty at this
                    // point and takes the "is empty" branch.
                    if (!string.IsNullOrEmpty(file) || !string.IsNullOrWhiteSpace(file))
                    {
                        // Split keeps empty entries, so "a,,b" yields ["a","","b"].
                        testCases = file.Split(c).ToList();
                        for (var i = 0; i < testCases.Count; i++) testCases[i] = testCases[i].Trim();
                    }
                    else
                    {
                        WriteInAFile("The file: " + path + " is empty.", "blue", true, true, false);
                        return false;
                    }
                }
                else
                {
                    WriteInAFile("The file: " + path + " does not exists.", "blue", true, true, false);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Read errors such as access or I/O failures end up here, are logged without
                // color, and the method returns false.
                WriteInAFile("Exception: " + ex, "blue", true, true, false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes a green "Parameters:" heading, then one indented "key = value" line per
        /// parameter, taking the value at index fileCount from each list. For example, {"Browser":
        /// ["Chrome","Firefox"]} with fileCount 1 writes "    Browser = Firefox".
        /// </summary>
        public static bool WriteParametersInReport(Dictionary<string, List<string>> parameters, int fileCount)
        {
            try
            {
                WriteInRtfText(RtBox, "Parameters:", "green", "Arial", 8);
                // ElementAt walks the dictionary in its enumeration order. A list shorter than
                // fileCount + 1 throws, which is caught below, so lines written before the throw
                // remain in the saved report.
                for (var i = 0; i < parameters.Count; i++)
                    WriteInRtfText(RtBox, "    " + parameters.ElementAt(i).Key + " = " +
                                          parameters.ElementAt(i).Value[fileCount], "green", "Arial", 8);
            }
            catch (Exception ex)
            {
                // Returns false after logging, so callers should check the result rather than
                // expect an exception.
                WriteInAFile("Exception:" + ex, "blue", true, true, false);
                return false;
            }

            return true;
        }
    }
}
