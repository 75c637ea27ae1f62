using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AutoItAuto;
using DecimalAuto;
using HtmlAuto;
using StringAuto;
using Xunit;

namespace AutomationFramework.Tests
{
    public class ActionsTests : TestBase
    {
        [Fact]
        public void HtmlReportGetsEntriesBeforeTheBodyEnd()
        {
            var page = Path.Combine(Dir, "report.html");
            HtmlActions.CreateHtml(page);
            // Levels 5, 2 and 1 give an orange heading, a green paragraph and a red banner. Level
            // 3 with an image name gives an img tag followed by a caption.
            HtmlActions.AppendHtml(page, "Login", 5);
            HtmlActions.AppendHtml(page, "passed", 2);
            HtmlActions.AppendHtml(page, "failed", 1);
            HtmlActions.AppendHtml(page, "shot", 3, "shot.png");

            // The first seven lines are the page head written by CreateHtml. Each appended entry
            // follows in order, all of them ahead of the closing body tag.
            var lines = File.ReadAllLines(page);
            Assert.Equal("    <h2 style=\"background-color:Orange;color:white;\"> Login </h2>", lines[7]);
            Assert.Equal("    <p style=\"color:Green;\"><b> passed </b></p>", lines[8]);
            Assert.Equal("    <p style=\"background-color:red;color:white;\"><b> failed </b></p>", lines[9]);
            Assert.StartsWith("    <img src=\"shot.png\"", lines[10]);
            Assert.Equal("    <p> Error image: shot </p>", lines[11]);
            Assert.Equal("  </body>", lines[12]);

            var notes = Path.Combine(Dir, "notes.html");
            File.WriteAllText(notes, "<p>kept</p>\n");
            // A file with no closing body tag gets the entry at its end, and the overload without
            // a level writes a plain bold paragraph.
            HtmlActions.AppendHtml(notes, "added");
            Assert.Equal(new[] { "<p>kept</p>", "    <p><b> added </b></p>" }, File.ReadAllLines(notes));

            var missing = Path.Combine(Dir, "missing.html");
            // AppendHtml does not create a file that is missing.
            HtmlActions.AppendHtml(missing, "lost");
            Assert.False(File.Exists(missing));
        }

        [Fact]
        public void BracesBracketsAndQuotesAreDeleted()
        {
            // Quotes, braces and brackets are removed, and the colon gets a space on each side:
            // {"a":[1]} becomes a : 1.
            Assert.Equal("a : 1", StringActions.DeleteCharactersInString("{\"a\":[1]}"));
        }

        [Fact]
        public void DecimalsAreCutToTwoPlacesTowardZero()
        {
            Assert.Equal(1.23m, 1.239m.TwoDecimalsWithoutRound());
            // Digits are cut off rather than rounded, toward zero: -1.239 gives -1.23, not -1.24.
            Assert.Equal(-1.23m, (-1.239m).TwoDecimalsWithoutRound());
        }

        [Fact]
        public void CurlCommandHoldsBodyHeadersMethodAndUrl()
        {
            var body = new Dictionary<string, string> { { "a", "1" }, { "b", "2" } };
            var headers = new Dictionary<string, string> { { "h1", "v1" }, { "h2", "v2" } };
            // The body becomes escaped JSON with ", " between its pairs. Content-Type always comes
            // first, then each header in dictionary order, then -X with the method, then the URL.
            // With no headers, only Content-Type is left.
            Assert.Equal(
                @"curl.exe -d ""{\""a\"":\""1\"", \""b\"":\""2\""}"" -H ""Content-Type:application/json"" -H ""h1:v1"" -H ""h2:v2"" -X POST http://localhost/api",
                CurlRequestActions.CurlRequestActions.CreateCurlCommand(body, headers, "POST", "http://localhost/api"));
            Assert.Equal(
                @"curl.exe -d ""{\""a\"":\""1\"", \""b\"":\""2\""}"" -H ""Content-Type:application/json"" -X POST http://localhost/api",
                CurlRequestActions.CurlRequestActions.CreateCurlCommand(body, new Dictionary<string, string>(), "POST", "http://localhost/api"));
        }

        [Fact]
        public void AreaNameIsTheLastMatchAfterTheColon()
        {
            // The last line naming the area wins, and its value is trimmed, so " Area:two " gives
            // "two". An area that no line names gives null.
            var lines = new List<string> { "Area: one", "Other: x", " Area:two " };
            Assert.Equal("two", MethodActions.MethodActions.GetAreaName(lines, "Area"));
            Assert.Null(MethodActions.MethodActions.GetAreaName(lines, "Zone"));
        }

        [AttributeUsage(AttributeTargets.Method)]
        public class TestIdAttribute : Attribute
        {
            public TestIdAttribute(string id) { }
        }

        public class Cases
        {
            [TestId("TC-1")] public void Login() { }
            /// <summary>
            /// The extra Description attribute does not change Logout's entry in the map.
            /// </summary>
            [TestId("TC-2"), System.ComponentModel.Description("logs out")] public void Logout() { }
            /// <summary>
            /// Helper has no TestId, so it is left out of the map.
            /// </summary>
            public void Helper() { }
        }

        [Fact]
        public void AttributeIdsMapToMethodNames()
        {
            var ids = MethodActions.MethodActions.GetAttributesInMethodsFromAClass(typeof(Cases), typeof(TestIdAttribute));
            Assert.Equal(new Dictionary<string, string> { { "TC-1", "Login" }, { "TC-2", "Logout" } }, ids);
        }

        [Fact]
        public void ControlIsFoundInAShownFormOrGivenUpOn()
        {
            using (var form = new Form { Text = "Login Window" })
            {
                form.Controls.Add(new Panel { Controls = { new TextBox { Name = "userBox", Text = "admin" } } });
                form.Show();
                Assert.True(AutoItActions.WaitUntilControlAvailable("Login", "admin", "userBox", "user box", 3));
                // A control name that is not in the form makes the wait give up and return false,
                // and a not-found message goes to the log.
                Assert.False(AutoItActions.WaitUntilControlAvailable("Login", "admin", "passBox", "pass box", 1));
            }
            Assert.Contains("The control is not found", Log);
        }
    }
}
