using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MCManager.Models;

namespace MCComposer.Models
{
    /// <summary>
    /// Reads and writes .ximf files: XML with a Macros root, one Macro element (Number,
    /// Description) per macro and in it one Function element per block, whose attributes are the
    /// block's Type and its settable values (Error, Instruction and Size are worked out again).
    /// </summary>
    public class ComposerFileSerializer
    {
        /// <summary>
        /// Builds a file named sFileName; macros the XML does not list stay empty. Each block is
        /// made by FunctionFactory, gets its values in the written order and is added through
        /// addFunction, so the 128 limit holds. Returns null when the root is not Macros.
        /// </summary>
        public ComposerFile LoadComposerFile(String sFilePath, String sFileName, OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            XElement root = XDocument.Load(sFilePath + sFileName).Root;
            if (root.Name != "Macros")
            {
                return null;
            }

            ComposerFile file = new ComposerFile(sFileName);
            foreach (XElement macroElement in root.Elements("Macro"))
            {
                ComposerMacro macro = file.GetMacro(UInt16.Parse((string)macroElement.Attribute("Number")));
                macro.Description = (string)macroElement.Attribute("Description");
                foreach (XElement functionElement in macroElement.Elements("Function"))
                {
                    IComposerFunction function = FunctionFactory.Create((EFunctionType)Enum.Parse(typeof(EFunctionType), (string)functionElement.Attribute("Type")), valuesDelegate, mc);
                    foreach (XAttribute attribute in functionElement.Attributes().Where(a => a.Name != "Type"))
                    {
                        PropertyInfo property = function.GetType().GetProperty(attribute.Name.LocalName);
                        property.SetValue(function, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, attribute.Value)
                            : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
                    }
                    macro.addFunction(function, null);
                    macro.UpdateMemoryUsage();
                }
            }
            return file;
        }

        public void SaveSingleMacroToFile(String sFilePath, String sFileName, ComposerMacro macro)
        {
            new XDocument(new XElement("Macros", MacroElement(macro))).Save(sFilePath + sFileName);
        }

        public void SaveAllMacrosToFile(String sFilePath, String sFileName, ComposerFile composerFile)
        {
            new XDocument(new XElement("Macros", composerFile.Macros.Select(MacroElement))).Save(sFilePath + sFileName);
        }

        /// <summary>
        /// A block's values are its public settable string, bool, number and enum properties; a
        /// null value (an unset comment) is left out.
        /// </summary>
        private static XElement MacroElement(ComposerMacro macro)
        {
            return new XElement("Macro", new XAttribute("Number", macro.Number.ToString()), new XAttribute("Description", macro.Description ?? ""),
                macro.Functions.Select(function => new XElement("Function", new XAttribute("Type", function.Type.ToString()),
                    function.GetType().GetProperties()
                        .Where(p => p.GetSetMethod() != null && (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive || p.PropertyType.IsEnum)
                                    && p.Name != "Error" && p.Name != "Instruction" && p.Name != "Size" && p.GetValue(function) != null)
                        .Select(p => new XAttribute(p.Name, Convert.ToString(p.GetValue(function), CultureInfo.InvariantCulture))))));
        }
    }
}
