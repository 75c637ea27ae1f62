// Stand-in for the AutoIt COM automation library of Windows (AutoItX3), which this machine does
// not have. It holds only the members that AutoItActions calls, and looks for controls among the
// Windows Forms forms that this process has open.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace AutoItX3Lib
{
    public class AutoItX3Class
    {
        /// <summary>
        /// The handle of the control, in a form whose title starts with title and that holds a
        /// control showing text, as "0x" and hex digits; "0" when there is none.
        /// </summary>
        public string ControlGetHandle(string title, string text, string control)
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Text.StartsWith(title)))
            {
                if (!string.IsNullOrEmpty(text) && !Controls(form).Any(c => c.Text.Contains(text)))
                    continue;
                var found = Controls(form).FirstOrDefault(c => c.Name == control || "[NAME:" + c.Name + "]" == control);
                if (found != null)
                    return "0x" + found.Handle.ToInt64().ToString("X8");
            }
            return "0";
        }

        public void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }
    }
}
