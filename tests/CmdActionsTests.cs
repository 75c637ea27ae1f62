/*
 * Runs shell scripts and commands through CmdActions and checks the working folder, the boolean
 * results and the logged output. The tests rely on /bin/sh, pwd, sleep and chmod, so they need a
 * Unix-like system.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using CmdAuto;
using Xunit;

namespace AutomationFramework.Tests
{
    public class CmdActionsTests : TestBase
    {
        [Fact]
        public void ScriptRunsInItsOwnFolder()
        {
            var script = Path.Combine(Dir, "job.sh");
            File.WriteAllText(script, "#!/bin/sh\npwd > ran.txt\n");
            // The script has to be executable before it can be started directly.
            Process.Start("chmod", "+x " + script).WaitForExit();

            Assert.True(CmdActions.RunAProcess(new List<object> { script }));
            var ran = Path.Combine(Dir, "ran.txt");
            // Polls for up to five seconds (50 tries of 100 ms), because ran.txt may not exist yet
            // when RunAProcess returns.
            for (var i = 0; i < 50 && !File.Exists(ran); i++) Thread.Sleep(100);
            // pwd printed Dir, which shows the process ran in the script's own folder.
            Assert.Equal(Dir, File.ReadAllText(ran).Trim());

            // A bare file name with no folder fails, and the exception is logged.
            Assert.False(CmdActions.RunAProcess(new List<object> { "job.sh" }));
            Assert.Contains("Exception", Log);
        }

        [Fact]
        public void ProgramOutputGoesToTheLogAndTheReport()
        {
            var script = Path.Combine(Dir, "where.sh");
            File.WriteAllText(script, "#!/bin/sh\necho ran in $(pwd)\n");
            Process.Start("chmod", "+x " + script).WaitForExit();

            Assert.True(CmdActions.RunACmdCommandReadOutput(new List<object> { script, "where.sh" }));
            Assert.Contains("CMD OUTPUT: ran in " + Dir, Log);
            Assert.Contains("CMD OUTPUT: ran in " + Dir, Report);
        }

        [Fact]
        public void CommandRuns()
        {
            var written = Path.Combine(Dir, "written.txt");
            Assert.True(CmdActions.RunACmdCommand("pwd > " + written));
            // This command runs from the root folder, not from Dir.
            Assert.Equal("/", File.ReadAllText(written).Trim());
        }

        [Fact]
        public void CommandWithTimeOutLogsItsOutput()
        {
            CmdActions.RunACmdCommandWithTimeOut("echo second output", 5);
            Assert.Contains("second output", Log);

            var watch = Stopwatch.StartNew();
            CmdActions.RunACmdCommandWithTimeOut("sleep 4; echo late output", 1);
            // With a one-second limit, the four-second command is cut off: the call returns in
            // under three seconds, and the late output never reaches the log.
            Assert.True(watch.Elapsed.TotalSeconds < 3);
            Assert.DoesNotContain("late output", Log);
        }
    }
}
