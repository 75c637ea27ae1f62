/*
 * Tests the progress log, the RTF report and the parsing of comma-separated data files. Each test
 * reads back the files that FileActions writes under the TestBase folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileAuto;
using Xunit;

namespace AutomationFramework.Tests
{
    public class FileActionsTests : TestBase
    {
        [Fact]
        public void ProgressLogHoldsDatedLinesPlainLinesAndBanners()
        {
            FileActions.WriteInAFile("dated line");
            FileActions.WriteInAFile("plain line", "green", false, false);
            FileActions.WriteInAFileImportantInfo("banner text", "red", false);

            var lines = File.ReadAllLines(Path.Combine(Dir, "log.txt"));
            // The dated line and the plain line come first, and the banner takes the last five
            // lines, with its text between two rules of 40 X characters.
            Assert.Equal(7, lines.Length);
            Assert.EndsWith(" dated line", lines[0]);
            // The dated form puts a prefix before the message, so the line is longer than the
            // message alone.
            Assert.NotEqual("dated line", lines[0]);
            Assert.Equal("plain line", lines[1]);
            Assert.EndsWith(" banner text", lines[4]);
            Assert.Contains(new string('X', 40), lines[3]);
            Assert.Contains(new string('X', 40), lines[5]);
        }

        [Fact]
        public void ReportGetsTextAndParametersUntilAListIsTooShort()
        {
            FileActions.WriteInRtfText(FileActions.RtBox, "Report line", "red");
            var full = new Dictionary<string, List<string>> { { "user", new List<string> { "ann", "bob" } } };
            // Index 1 picks each list's second value, so the report gets user = bob.
            Assert.True(FileActions.WriteParametersInReport(full, 1));
            Assert.Contains("Report line", Report);
            Assert.Contains("user = bob", Report);

            var shortList = new Dictionary<string, List<string>>
            {
                { "city", new List<string> { "Lima", "Quito" } },
                { "zip", new List<string> { "15001" } }
            };
            // zip holds only one value, so index 1 fails on it. city has already been written by
            // then, the call returns false, and the exception goes to the log.
            Assert.False(FileActions.WriteParametersInReport(shortList, 1));
            Assert.Contains("city = Quito", Report);
            Assert.Contains("Exception:", Log);
        }

        [Fact]
        public void DataFileIsSplitTrimmedAndKeepsEmptyFields()
        {
            var path = Path.Combine(Dir, "data.txt");
            File.WriteAllText(path, " a , ,b\n");
            Assert.True(FileActions.ParsingDataSeparatedByCommasInAFile(path, ',', out var items));
            // Fields are trimmed, and an empty field stays as an empty string: " a , ,b" gives a,
            // "" and b.
            Assert.Equal(new[] { "a", "", "b" }, items);

            // A missing file and a file holding only whitespace both give false and an empty list,
            // and each writes its own message to the log.
            Assert.False(FileActions.ParsingDataSeparatedByCommasInAFile(Path.Combine(Dir, "none.txt"), ',', out items));
            Assert.Empty(items);
            File.WriteAllText(path, " \n");
            Assert.False(FileActions.ParsingDataSeparatedByCommasInAFile(path, ',', out items));
            Assert.Empty(items);
            Assert.Contains("does not exists", Log);
            Assert.Contains("is empty", Log);
        }
    }
}
