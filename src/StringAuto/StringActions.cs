/*
 * Turns braces, brackets and double quotes in a string into spaces and trims whitespace from the
 * ends.
 */
using System;

namespace StringAuto
{
    public class StringActions
    {


        public static string DeleteCharactersInString(string text)
        {


            // foreach walks the original string even after text is reassigned; null input throws.
            foreach (char c in text)
            {
                if (c == '{' || c == '}' || c == '\"' || c == '[' || c == ']')
                {

                    // Every occurrence is replaced, so "{a}" ends as "a", while inner marks stay
                    // as spaces.
                    text = text.Replace(c, ' ').Trim();


                }

            }



            return text;

        }
    }
}
