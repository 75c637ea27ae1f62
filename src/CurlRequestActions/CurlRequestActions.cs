/*
 * Builds a single curl.exe command line from a body dictionary, a header dictionary, an HTTP
 * method and a URL. CreateCurlCommand concatenates the output of GetBodyParameters, which renders
 * the body as a flat JSON object with backslash-escaped quotes plus a JSON content-type header,
 * and GetHeaderParameters, which adds one -H option per entry.
 */
using FileAuto;
using System;
using System.Linq;
using System.Collections.Generic;
#pragma warning disable IDE0047
namespace CurlRequestActions
{
    public class CurlRequestActions
    {
        /**
        * Description : Creates the curl parameter command.
        **/
        public static string CreateCurlCommand(Dictionary<string, string> bodyDict, Dictionary<string, string> headerDict, string methodRequest, string urlRequest)
        {
            string curlCommand = "";
            try
            {
                // The body text follows -d directly, then the header options, method and URL; for
                // example a→1, X→y, GET, u gives curl.exe -d "{\"a\":\"1\"}" -H
                // "Content-Type:application/json" -H "X:y" -X GET u.
                curlCommand = "curl.exe -d " + GetBodyParameters(bodyDict) + GetHeaderParameters(headerDict) + " -X " + methodRequest + " " + urlRequest;
            }
            catch (Exception exc)
            {
                // A null dictionary makes Count throw, so the error is logged through FileActions
                // and an empty command is returned.
                FileActions.WriteInAFile("Exception " + exc, "blue", true, true, false);
                curlCommand = "";
            }
            return curlCommand;
        }
        /**
        * Description : Gets the body parameters.
        **/
        public static string GetBodyParameters(Dictionary<string, string> bodyDict)
        {
            string curlCommand = "";
            int numBodyParameters = bodyDict.Count();
            if (numBodyParameters != 0)
            {
                //Adding body parameters
                curlCommand = "\"{\\\"" + bodyDict.Keys.ElementAt(0) + "\\\":\\\"" + bodyDict.Values.ElementAt(0) + "\\\"" + (numBodyParameters > 1 ? ", \\\"" : "");
                if (numBodyParameters > 1)
                {
                    for (int i = 1; i < numBodyParameters; i++)
                    {
                        // Only the final entry omits the comma and the next opening quote, so the
                        // object closes right after its last value.
                        if (i < numBodyParameters - 1)
                        {
							//Objects properties are surrounded by quotes.
                            curlCommand += bodyDict.Keys.ElementAt(i) + "\\\":\\\"" + bodyDict.Values.ElementAt(i) + "\\\", \\\"";
                        }
                        else
                        {
							//Objects properties are surrounded by quotes, the last one has no trailing separator.
                            curlCommand += bodyDict.Keys.ElementAt(i) + "\\\":\\\"" + bodyDict.Values.ElementAt(i) + "\\\"";
                        }
                    }
                }
                //Closing the body and giving its content type.
                curlCommand += "}\" -H \"Content-Type:application/json\"";
            }
            // Empty when the dictionary is empty, so no content-type header is added either.
            return curlCommand;
        }
        /**
        * Description : Gets the header parameters.
        **/
        public static string GetHeaderParameters(Dictionary<string, string> headerDict)
        {
            string curlCommand = "";
            int numHeaderParameters = headerDict.Count();
            if (numHeaderParameters != 0)
            {
                //Adding header parameters
                curlCommand = " -H \"" + headerDict.Keys.ElementAt(0) + ":" + headerDict.Values.ElementAt(0) + "\"";
                if (numHeaderParameters > 1)
                {
                    for (int i = 1; i < numHeaderParameters; i++)
                    {
                        // Each entry starts with a space, so the result can be appended straight
                        // after the body text.
                        curlCommand += " -H \"" + headerDict.Keys.ElementAt(i) + ":" + headerDict.Values.ElementAt(i) + "\"";
                    }
                }
            }
            return curlCommand;
        }
    }
}
