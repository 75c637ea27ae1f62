/*
 * Two static helpers: one pulls the value after a colon from marker lines in a list of text lines
 * and writes each value it finds through FileActions, and the other uses reflection to map a
 * quoted attribute argument to the name of the method carrying it.
 */
using FileAuto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MethodActions
{
    public class MethodActions
    {
        public static string GetAreaName(List<string> lines, string text)
        {
            string areaName = null;

            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Contains(text))
                {
                    // Takes the text after the first colon, so "  Area: Billing " gives "Billing";
                    // with no colon the whole trimmed line is kept. A later match overwrites an
                    // earlier one, and null is returned when no line matches.
                    areaName = lines[i].Trim().Substring(lines[i].Trim().IndexOf(':') + 1).Trim();
                    FileActions.WriteInAFile(areaName, "blue", true, true, false);
                }
            }
            return areaName;
        }

        public static Dictionary<string, string> GetAttributesInMethodsFromAClass(Type className, Type classNameAttribute)
        {
            Dictionary<string, string> idAttributeValuesCode = new Dictionary<string, string>();
            // Only types already loaded into the current AppDomain are searched, matched by full
            // name.
            var methodsList = from type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes())
                              where type.IsClass
                              where type.FullName == className.FullName
                              from method in type.GetMethods()
                              where method.GetCustomAttributes(classNameAttribute, false).Length > 0
                              select method;

            foreach (var item in methodsList)
            {
                foreach (var attribute in item.CustomAttributes.Where(a => classNameAttribute.IsAssignableFrom(a.AttributeType)))
                {
                    string id = attribute.ToString();
                    // Keeps the text between the first two double quotes of the attribute's string
                    // form. A repeated id makes Add throw.
                    id = id.Substring(id.IndexOf("\"") + 1);
                    id = id.Substring(0, id.IndexOf("\""));
                    string code = item.Name;
                    idAttributeValuesCode.Add(id, code);
                }
            }
            return idAttributeValuesCode;
        }
    }
}
