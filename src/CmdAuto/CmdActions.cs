/*
 * Runs files and shell commands through cmd.exe in four ways, each catching any exception and
 * logging it through FileActions.WriteInAFile. RunAProcess types commands into an interactive
 * shell's standard input, while the other methods pass the command after /c so the shell exits
 * when it is done. RunACmdCommandReadOutput sends captured output to both the log file and
 * FileActions.RtBox. RunACmdCommandWithTimeOut logs output only when the process ends within the
 * given number of seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using FileAuto;
using System.IO;
using System.Threading.Tasks;

namespace CmdAuto
{
    public class CmdActions
    {
         #region  Cmd Execution Methods
        /// <summary>
        /// param[0] must be a full file path. Returns true once the commands are written, without
        /// waiting for the file to finish.
        /// </summary>
        public static bool RunAProcess(List<object> param)
        {
            try
            {
                string filename = Path.GetFileName(param[0].ToString());
                string directoryName = Path.GetDirectoryName(param[0].ToString());
                // Takes the drive letter, so "D:\tools\run.bat" gives "D". Plain cd does not
                // change drives in cmd, so this letter is needed to switch.
                string directoryDrive = directoryName.Substring(0,1);
                Process p = new Process();


                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.Verb = "runas";
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardInput = true;
                p.Start();
                // Directories starting with "C" skip the drive switch; any other, such as
                // D:\tools, gets "D:" written first.
                if (!directoryName.StartsWith("C"))
                {
                    p.StandardInput.WriteLine(directoryDrive + ":");
                }
                p.StandardInput.WriteLine("cd " + directoryName);
                p.StandardInput.WriteLine(filename);
                // Closing standard input gives cmd end of input, so it exits after running the
                // queued lines.
                p.StandardInput.Close();

            }
            catch (Exception ex)
            {
                FileActions.WriteInAFile("Exception " + ex, "blue", true,true,false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// param[0] is a full path used only for its directory, which becomes the working
        /// directory. param[1] is the command run there.
        /// </summary>
        public static bool RunACmdCommandReadOutput(List<object> param)
        {
            try
            {
                string fullPath = param[0].ToString();
                string justName = param[1].ToString();
                Process cmd = new System.Diagnostics.Process();
                cmd.StartInfo.UseShellExecute = false;
                cmd.StartInfo.RedirectStandardOutput = true;
                cmd.StartInfo.FileName = "cmd.exe";
                cmd.StartInfo.WorkingDirectory = Path.GetDirectoryName(fullPath);
                cmd.StartInfo.Arguments = @"/c " + justName;

                cmd.Start();
                // Reading all output before WaitForExit keeps the child from blocking when the
                // redirected output buffer fills.
                string data = cmd.StandardOutput.ReadToEnd();
                FileActions.WriteInAFile("CMD OUTPUT: " + data, "", true,true,false);
                FileActions.WriteInRtfText(FileActions.RtBox, "CMD OUTPUT: " + data, "black", "Arial", 8);
                cmd.WaitForExit();
                cmd.Close();
            }
            catch (Exception ex)
            {
                FileActions.WriteInAFile("Exception " + ex, "blue", true,true,false);
                return false;
            }
            return true;
        }
        public static bool RunACmdCommand(string command)
        {
            try
            {
                Process cmd = new System.Diagnostics.Process();
                cmd.StartInfo.UseShellExecute = false;
                cmd.StartInfo.RedirectStandardOutput = true;
                cmd.StartInfo.FileName = "cmd.exe";
                // cd\ moves to the root of the current drive, then & runs the command. The output
                // is read only to drain it and is then discarded.
                cmd.StartInfo.Arguments = @"/c cd\&" + command;

                cmd.Start();
                cmd.StandardOutput.ReadToEnd();
                cmd.WaitForExit();
                cmd.Close();
               
            }
            catch (Exception ex)
            {
                FileActions.WriteInAFile("Exception " + ex, "blue", true,true,false);
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// time is in seconds and is multiplied by 1000 for WaitForExit.
        /// </summary>
        public static void RunACmdCommandWithTimeOut(string command, int time)
        {
            try
            {
                //setup the process to run the command
                ProcessStartInfo processInfo =
                    new ProcessStartInfo(
                        "cmd", //this is the actual command
                        ("/c " + command)); //this is passed into the console as an argument

                processInfo.RedirectStandardOutput = true;
                processInfo.UseShellExecute = false;
                processInfo.CreateNoWindow = false;

                //wire the process and the processInfo together
                Process p = new Process();
                p.StartInfo = processInfo;

                //start your process
                p.Start();

                //read the output that was returned, or end the command after time seconds
                Task<string> output = p.StandardOutput.ReadToEndAsync();
                // Starting the asynchronous read before the wait lets the child keep writing
                // output while the timer runs.
                if (!p.WaitForExit(time * 1000))
                {
                    // On timeout the process is killed and its output is never logged.
                    p.Kill();
                }
                else
                {
                    FileActions.WriteInAFile(output.Result, "blue", true,true,false);
                }
            }
            catch (Exception ex)
            {
                FileActions.WriteInAFile("Exception " + ex, "blue", true,true,false);
            }
        }
    }
}
