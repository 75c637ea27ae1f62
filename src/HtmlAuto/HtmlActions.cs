namespace HtmlAuto
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// The html actions.
    /// </summary>
    public class HtmlActions
    {
        /// <summary>
        /// The create html.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        public static void CreateHtml(string path)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                using (StreamWriter htmlWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8))
                {
                    htmlWriter.WriteLine("<!DOCTYPE html>");
                    htmlWriter.WriteLine("<html>");
                    htmlWriter.WriteLine("  <head>");
                    htmlWriter.WriteLine("    <title> AUTOMATION FRAMEWORK - TEST RESULTS </title>");
                    htmlWriter.WriteLine("  </head>");
                    htmlWriter.WriteLine("  <body>");
                    htmlWriter.WriteLine("    <h1 style=\"background-color:DodgerBlue;color:white;\"> AUTOMATION FRAMEWORK - TEST RESULTS</h1>");
                    htmlWriter.WriteLine("  </body>");
                    htmlWriter.WriteLine("</html>");
                }
            }
        }

        /// <summary>
        /// The append html.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="text">
        /// The text.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <param name="pathImage">
        /// The path Image.
        /// </param>
        public static void AppendHtml(string path, string text = "", int type = 0, string pathImage = "")
        {
            // Zero-based index of the first line containing "</body>". New entries are inserted at
            // this index, so they land just before the closing body tag. For a page from
            // CreateHtml that index is 7, and after one append it is 8. With no "</body>" it is the
            // line count, so the entry goes at the end.
            int endBodyLine = GetEndBodyLine(path);
            List<string> htmlList = new List<string>();
            // -1 means the file could not be read: it is then left as it is.
            if (endBodyLine != -1)
            {
                System.Collections.Generic.IEnumerable<string> fileAll = System.IO.File.ReadLines(path);
                foreach (string item in fileAll)
                {
                    htmlList.Add(item);
                }

                // Type picks the style: 0 bold, 1 red error, 2 green success, 3 image with
                // caption, 4 line break, 5 orange section heading. Any other value gives a plain
                // paragraph.
                switch (type)
                {
                    case 0:
                        htmlList.Insert(endBodyLine, "    <p><b> " + text + " </b></p>");
                        break;
                    case 1:
                        htmlList.Insert(endBodyLine, "    <p style=\"background-color:red;color:white;\"><b> " + text + " </b></p>");
                        break;
                    case 2:
                        htmlList.Insert(endBodyLine, "    <p style=\"color:Green;\"><b> " + text + " </b></p>");
                        break;
                    case 3:
                        // Both lines are inserted at the same index, so the image inserted next
                        // goes above this caption.
                        htmlList.Insert(endBodyLine, "    <p> Error image: " + text + " </p>");
                        // Text is quoted and escaped as the alt value; the other cases write it as
                        // it is.
                        htmlList.Insert(endBodyLine, "    <img src=\"" + pathImage + "\" alt=\"" + System.Net.WebUtility.HtmlEncode(text) + "\" width=\"" + 600 + "\" height=\"" + 400 + "\">");
                        break;
                    case 4:
                        htmlList.Insert(endBodyLine, "    <p><br>   </br></p>");
                        break;
                    case 5:
                        htmlList.Insert(endBodyLine, "    <h2 style=\"background-color:Orange;color:white;\"> " + text + " </h2>");
                        break;
                    default:
                        htmlList.Insert(endBodyLine, "    <p> " + text + " </p>");
                        break;
                }

                CreateHtmlAppend(path, htmlList);
            }
        }

        /// <summary>
        /// The get end body line.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        private static int GetEndBodyLine(string path)
        {
            // Any read failure yields -1, so AppendHtml leaves the file instead of throwing.
            int count = 0;
            try
            {
                System.Collections.Generic.IEnumerable<string> fileAll = System.IO.File.ReadLines(path);
                foreach (string line in fileAll)
                {
                    if (line.Contains("</body>"))
                    {
                        return count;
                    }

                    count++;
                }
            }
            catch (Exception)
            {
                return -1;
            }

            // Reached when no line contains "</body>": the index after the last line.
            return count;
        }

        /// <summary>
        /// The create html append.
        /// </summary>
        /// <param name="path">
        /// The path.
        /// </param>
        /// <param name="htmlList">
        /// The html list.
        /// </param>
        private static void CreateHtmlAppend(string path, List<string> htmlList)
        {
            // FileMode.Create truncates an existing file, so htmlList must hold the whole page.
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                using (StreamWriter htmlWriter = new StreamWriter(fileStream, System.Text.Encoding.UTF8))
                {
                    foreach (string row in htmlList)
                    {
                        htmlWriter.WriteLine(row);
                    }
                }
            }
        }
    }
}
