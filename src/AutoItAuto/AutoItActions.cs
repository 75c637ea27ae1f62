/*
 * Polls a window control through one shared AutoItX instance until it returns a nonzero handle,
 * logging each attempt in blue, and reports whether it appeared before the retry limit.
 */
using AutoItX3Lib;
using System;
using FileAuto;

namespace AutoItAuto
{
    public class AutoItActions
    {
        public static AutoItX3Class Au3 = new AutoItX3Class();

        /// <summary>
        /// Returns true at once if the first lookup finds the control; a negative time never equals
        /// iter, so the wait lasts until the control appears.
        /// </summary>
        public static bool WaitUntilControlAvailable(string title, string text, string adClass, string textLog, int time)
        {
            try
            {
                var controlHandle = Au3.ControlGetHandle(title, text, adClass);
                int iter = 0;
                FileActions.WriteInAFile("   Waiting for the control: " + textLog + " iter: " + iter + " handle: " + controlHandle, "blue");
                // Both zero spellings count as not found.
                while (controlHandle == "0x00000000" || controlHandle == "0")
                {
                    FileActions.WriteInAFile("   Waiting for the control: " + textLog + " iter: " + iter + " handle: " + controlHandle, "blue");
                    // With time 3, there are the first lookup plus three retries, each followed by
                    // a one-second sleep, before false is returned.
                    if (iter == time)
                    {
                        FileActions.WriteInAFile("   The control is not found. handle: " + controlHandle, "blue");
                        return false;
                    }
                    controlHandle = Au3.ControlGetHandle(title, text, adClass);
                    Au3.Sleep(1000);
                    iter = iter + 1;
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as not found.
                FileActions.WriteInAFile("Exception " + e, "blue");
                return false;
            }
        }
    }
}
