/*
 * Reads CANopen object dictionaries from XML description files into trees of MCObject, and writes
 * register lists back out as tab-separated text or as an XML configuration file. loadXDD builds
 * each object from a CANopenObject element. It takes type, access, default and range either from
 * the element's own attributes or from a parameter element that it references through uniqueIDRef.
 * loadXDC reads a previously saved configuration, takes actual values, and keeps only read-write
 * objects and objects with subentries. saveXDC writes two ISO15745Profile sections in a fixed
 * order through the create helpers, and createApplicationLayersNetwork emits the attribute names
 * that loadXDC reads back. Any failure is rethrown as a plain Exception whose message names the
 * failing method.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using MCManager.Models.Enums;
using System.IO;
using System.Xml;
using System.Linq;

namespace MCManager.Models
{
    /// <summary>
    /// The controller is held only so that loadXDC can record the last loaded file name; the other
    /// methods work only on their arguments.
    /// </summary>
    public class MotionControllerFileSerializer
    {        
        /// <summary>
        /// May be null; loadXDC checks for that before touching it.
        /// </summary>
        private MotionController _motionController;

        /// <summary>
        /// Passing null is allowed; only the file-name bookkeeping in loadXDC is then skipped.
        /// </summary>
        public MotionControllerFileSerializer(MotionController mc)
        {
            _motionController = mc;
        }

        /// <summary>
        /// Returns one MCObject per attributed CANopenObject element, in document order. Types 8
        /// and 9 carry their entries in SubObjects. A missing attribute, an unresolved reference or
        /// an unsupported object type aborts the whole load: the method returns no partial list and
        /// throws one Exception prefixed with the method name.
        /// </summary>
        internal ObservableCollection<MCObject> loadXDD(string xdd_filename)
        {
            try
            {
                string keys = "";
                MCObject element = new MCObject();
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, the parser does not fetch external resources such as DTDs or
                // entities that the file refers to.
                xmldoc.XmlResolver = null;
                xmldoc.Load(xdd_filename);
                // GetElementsByTagName matches elements of that name at any depth, so parameters
                // and objects are collected wherever they sit in the file.
                XmlNodeList paramList = xmldoc.GetElementsByTagName("parameter");
                XmlNodeList objectList = xmldoc.GetElementsByTagName("CANopenObject");

                //make the parameterlist to speed up searches using dictionary
                Dictionary<String, XmlNode> paramDictionary = new Dictionary<String, XmlNode>();
                // Every parameter must carry a uniqueID, and no two may share one. Otherwise the
                // attribute lookup or Dictionary.Add throws, and the load fails before any object
                // is read.
                foreach (XmlNode param in paramList)
                {
                    paramDictionary.Add(param.Attributes["uniqueID"].Value, param);
                }
                ObservableCollection<MCObject> col = new ObservableCollection<MCObject>();

                // Subentries use the tag CANopenSubObject, so they are not in this list; they are
                // reached through each container's ChildNodes below.
                foreach (XmlNode node in objectList)
                {
                    // A fresh instance per node keeps the objects already added to col from being
                    // overwritten.
                    element = new MCObject();

                    // Nodes without attributes are skipped silently and never reach the result.
                    if (node.Attributes != null)
                    {
                        // The index gets a 0x prefix here, e.g. "1000" becomes "0x1000".
                        // Subentries copy this prefixed form.
                        keys = "0x" + node.Attributes["index"].Value;
                        element.Index = keys;
                        element.Name = node.Attributes["name"].Value;
                        element.ObjectType = DataConverter.getNumericValueU8(node.Attributes["objectType"].Value);
                        // A missing attribute and an unrecognised value both end up as
                        // PDOmapping.No.
                        if (node.Attributes["PDOmapping"] != null)
                            element.IsPDOMappable = this.getPDOMapping(node.Attributes["PDOmapping"].Value);
                        else
                            element.IsPDOMappable = PDOmapping.No;

                        // Type 7 is a single value stored under subindex 0x00. Types 8 and 9 are
                        // containers whose values live in subentries. Any other type ends the
                        // load.
                        switch (element.ObjectType)
                        {
                            case 7:
                                element.SubIndex = "0x00";

                                // With a uniqueIDRef, type, access, default and range come from
                                // the referenced parameter element and not from the object's own
                                // attributes.
                                if (node.Attributes["uniqueIDRef"] != null)
                                {
                                    try
                                    {
                                        // An unknown reference throws KeyNotFoundException. The
                                        // catch below replaces it with a generic message, so the
                                        // original detail is lost.
                                        XmlNode param = paramDictionary[node.Attributes["uniqueIDRef"].Value];

                                        // The data type is the element name of the parameter's
                                        // second child node, e.g. a child named UINT gives UInt16,
                                        // so child order inside parameter matters.
                                        element.DataType = this.getDataTypeValue(param.ChildNodes.Item(1).Name);
                                        // The parameter's access attribute uses the long forms
                                        // such as "read" or "readWrite", which getAccessTypeValue
                                        // accepts along with the short ones.
                                        element.AccessType = getAccessTypeValue(param.Attributes["access"].Value);
                                        // A defaultValue child with a value attribute is required,
                                        // and the working Value starts out equal to it.
                                        element.DefaultValue = param.SelectSingleNode("defaultValue").Attributes["value"].Value;
                                        element.Value = element.DefaultValue;

                                        // When allowedValues is present, it must contain
                                        // range/minValue and range/maxValue with value attributes.
                                        // The bounds are kept as the file's strings, unparsed.
                                        if (param.SelectSingleNode("allowedValues") != null)
                                        {
                                            element.MinValue = param.SelectSingleNode("allowedValues").
                                            SelectSingleNode("range").SelectSingleNode("minValue").
                                            Attributes["value"].Value;
                                            element.MaxValue = param.SelectSingleNode("allowedValues").
                                            SelectSingleNode("range").SelectSingleNode("maxValue").
                                            Attributes["value"].Value;
                                        }
                                        else
                                        {
                                            // Without allowedValues, the bounds are the full range
                                            // of the type, e.g. UInt8 gives "0" and "255".
                                            element.MinValue = this.getMinValue(element.DataType);
                                            element.MaxValue = this.getMaxValue(element.DataType);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("getting referenced object in parameterList, case 7");
                                    }

                                }
                                else
                                {
                                    try
                                    {
                                        // Inline objects store the data type as a code string,
                                        // e.g. "06" maps to UInt16, and the access as a short form
                                        // such as "rw".
                                        element.DataType = this.getDataTypeValue(node.Attributes["dataType"].Value);
                                        element.AccessType = getAccessTypeValue(node.Attributes["accessType"].Value);
                                        element.DefaultValue = node.Attributes["defaultValue"].Value;
                                        element.Value = element.DefaultValue;
                                        // Inline objects always get the full type range, because
                                        // the file gives them no range.
                                        element.MinValue = getMinValue(element.DataType);
                                        element.MaxValue = getMaxValue(element.DataType);
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("getting object attributes, case 7");
                                    }
                                }
                                break;

                            case 8:
                            case 9:

                                // Containers have no subindex of their own; only their entries do.
                                element.SubIndex = "";
                                // The XDD attribute is lower-case subNumber, while loadXDC reads
                                // SubNumber as written by createApplicationLayersNetwork.
                                element.SubNumber = DataConverter.getNumericValueU8(node.Attributes["subNumber"].Value);
                                element.SubObjects = new ObservableCollection<MCObject>();

                                // Every child node must carry subIndex, name and objectType
                                // attributes; a child without them throws and fails the whole
                                // load.
                                foreach (XmlNode subNode in node.ChildNodes)
                                {
                                    MCObject sub_element = new MCObject();
                                    // Entries share the container's prefixed index, so saveTXT can
                                    // write each entry's line on its own.
                                    sub_element.Index = element.Index;
                                    // Prefixed like the index, e.g. "01" becomes "0x01". This
                                    // prefixed form is what padNumericPortion sorts on.
                                    sub_element.SubIndex = "0x" + subNode.Attributes["subIndex"].Value;
                                    sub_element.Name = subNode.Attributes["name"].Value;
                                    // Parsed with Convert.ToByte, which reads a decimal string,
                                    // not through DataConverter as the parent's object type is.
                                    sub_element.ObjectType = Convert.ToByte(subNode.Attributes["objectType"].Value);

                                    if (subNode.Attributes["PDOmapping"] != null)
                                        sub_element.IsPDOMappable = this.getPDOMapping(subNode.Attributes["PDOmapping"].Value);
                                    else
                                        sub_element.IsPDOMappable = PDOmapping.No;

                                    // Same choice as for type 7: a referenced parameter takes
                                    // precedence over the entry's own attributes.
                                    if (subNode.Attributes["uniqueIDRef"] != null)
                                    {
                                        try
                                        {
                                            // A missing reference throws here and is reported with
                                            // the case 8-9 message.
                                            XmlNode param = paramDictionary[subNode.Attributes["uniqueIDRef"].Value];

                                            // Same rule as above: the second child node's element
                                            // name gives the type.
                                            sub_element.DataType = this.getDataTypeValue(param.ChildNodes.Item(1).Name);
                                            sub_element.AccessType = getAccessTypeValue(param.Attributes["access"].Value);
                                            sub_element.DefaultValue = param.SelectSingleNode("defaultValue").Attributes["value"].Value;
                                            sub_element.Value = sub_element.DefaultValue;

                                            // Explicit range strings from the file, or the full
                                            // type range when allowedValues is absent.
                                            if (param.SelectSingleNode("allowedValues") != null)
                                            {
                                                sub_element.MinValue = param.SelectSingleNode("allowedValues").
                                                SelectSingleNode("range").SelectSingleNode("minValue").
                                                Attributes["value"].Value;
                                                sub_element.MaxValue = param.SelectSingleNode("allowedValues").
                                                SelectSingleNode("range").SelectSingleNode("maxValue").
                                                Attributes["value"].Value;
                                            }
                                            else
                                            {
                                                sub_element.MinValue = this.getMinValue(sub_element.DataType);
                                                sub_element.MaxValue = this.getMaxValue(sub_element.DataType);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("getting referenced object in parameterList, case 8-9");
                                        }

                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Inline entry attributes must all be present;
                                            // dataType must be a code or a name that
                                            // getDataTypeValue knows.
                                            sub_element.DataType = this.getDataTypeValue(subNode.Attributes["dataType"].Value);
                                            sub_element.AccessType = getAccessTypeValue(subNode.Attributes["accessType"].Value);
                                            sub_element.DefaultValue = subNode.Attributes["defaultValue"].Value;
                                            sub_element.Value = sub_element.DefaultValue;
                                            sub_element.MinValue = getMinValue(sub_element.DataType);
                                            sub_element.MaxValue = getMaxValue(sub_element.DataType);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("getting object attributes, case 8-9");
                                        }
                                    }

                                    // Entries are appended in document order; any later reordering
                                    // happens only for large containers.
                                    element.SubObjects.Add(sub_element);
                                }
                                break;

                            default:
                                throw new Exception("Object type not supported found during loadXDD");
                        }

                        // we order the objectlist just because we need it ordered in a few files
                        if (element.SubObjects != null && element.SubObjects.Count > 15) //15 because the error seems to appear aftter having + 9 items
                            element.SubObjects = new ObservableCollection<MCObject>(element.SubObjects.OrderBy(i => this.padNumericPortion(i.SubIndex)));

                        // Containers with 15 or fewer entries, and single values, keep the file's
                        // order.
                        col.Add(element);
                    }
                }
                return col;
            }
            catch(Exception e)
            {
                // Only the inner message text is carried over; the original exception is not
                // attached as InnerException.
                throw new Exception("Error in MotionControllerFileSerializer->loadXDD: " + e.Message);
            }
        }

        /// <summary>
        /// The file is opened at path + filename with no separator added, so path must already end
        /// with one. The result holds only objects that pass the file filter and the access or
        /// subentry check below.
        /// </summary>
        internal ObservableCollection<MCObject> loadXDC(string path, string filename, bool bIsOnlineDrive)
        {
            if (_motionController != null)
            {
                // This is set before parsing, so the name is recorded even when the load then
                // throws.
                _motionController.OnlineInfo.LastLoadedXDDFileName = filename;
            }
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                // As in loadXDD, external resources referenced by the file are not fetched.
                xmldoc.XmlResolver = null;
                xmldoc.Load(path + filename);
                ObservableCollection<MCObject> objectList = new ObservableCollection<MCObject>();

                foreach (XmlNode node in xmldoc.GetElementsByTagName("CANopenObject"))
                {
                    MCObject element = new MCObject();

                    // The index is taken exactly as written. Files written by saveXDC already hold
                    // the 0x-prefixed form that loadXDD produced, so no prefix is added here.
                    element.Index = node.Attributes["index"].Value;
                    element.Name = node.Attributes["name"].Value;
                    element.ObjectType = DataConverter.getNumericValueU8(node.Attributes["objectType"].Value);
                    // The index string is converted to a number for the check. Objects the manager
                    // reports as not readable or writable from a file are dropped before their
                    // type is even examined.
                    if (MCManagerClass.Instance.CannotBeReadOrWrittenToFile(DataConverter.getNumericValueU32(element.Index)) == false)
                    {
                        switch (element.ObjectType)
                        {
                            case 7:
                                element.SubIndex = "0x00";

                                try
                                {
                                    element.DataType = this.getDataTypeValue(node.Attributes["dataType"].Value);
                                    element.AccessType = getAccessTypeValue(node.Attributes["accessType"].Value);
                                    element.DefaultValue = node.Attributes["defaultValue"].Value;
                                    // Value comes from actualValue, so the loaded object reflects
                                    // the saved state and not the default. Min and max are not
                                    // read from this file.
                                    element.Value = node.Attributes["actualValue"].Value;
                                }
                                catch (Exception)
                                {
                                    throw new Exception("getting object attributes, case 7");
                                }
                                break;

                            case 8:
                            case 9:

                                element.SubIndex = "";
                                try
                                {
                                    // Capitalised SubNumber matches what
                                    // createApplicationLayersNetwork writes; a file using
                                    // subNumber would fail here.
                                    element.SubNumber = DataConverter.getNumericValueU8(node.Attributes["SubNumber"].Value);
                                    element.SubObjects = new ObservableCollection<MCObject>();

                                    foreach (XmlNode subNode in node.ChildNodes)
                                    {
                                        MCObject sub_element = new MCObject();
                                        sub_element.Index = element.Index;
                                        // Subindex is taken as written, with no prefix added,
                                        // matching what saveXDC stored.
                                        sub_element.SubIndex = subNode.Attributes["subIndex"].Value;
                                        sub_element.Name = subNode.Attributes["name"].Value;
                                        // Convert.ToByte reads the decimal text that
                                        // createApplicationLayersNetwork wrote via
                                        // ObjectType.ToString().
                                        sub_element.ObjectType = Convert.ToByte(subNode.Attributes["objectType"].Value);
                                        sub_element.DataType = this.getDataTypeValue(subNode.Attributes["dataType"].Value);
                                        sub_element.AccessType = getAccessTypeValue(subNode.Attributes["accessType"].Value);
                                        sub_element.DefaultValue = subNode.Attributes["defaultValue"].Value;
                                        sub_element.Value = subNode.Attributes["actualValue"].Value;

                                        element.SubObjects.Add(sub_element);
                                    }
                                }
                                catch (Exception)
                                {
                                    throw new Exception("getting object attributes, case 8-9");
                                }
                                break;

                            default:
                                throw new Exception("Object type not supported found during loadXDC");
                        }
                        // Single values are kept only if read-write. The container's own
                        // AccessType is not read here, so for containers a SubNumber above zero
                        // decides, whatever the access of its entries.
                        if (element.AccessType == AccessTypeValue.ReadWrite || element.SubNumber > 0)
                        {
                            objectList.Add(element);
                        }
                    }
                }

                return objectList;
            }
            catch(Exception e)
            {
                throw new Exception("Error in MotionControllerFileSerializer->loadXDC: " + e.Message);
            }
        }

        /// <summary>
        /// Writes one tab-separated line per value: index, subindex, value and SyncValue.
        /// StreamWriter replaces any existing file at path + filename and is closed by the using
        /// block even on error.
        /// </summary>
        internal void saveTXT(string path, string filename, ObservableCollection<MCObject> registerList)
        {
            try
            {
                using (StreamWriter outputFile = new StreamWriter(path + filename))
                {
                    foreach (MCObject item in registerList)
                    {
                        // SubNumber decides the layout: zero writes the object's own line, and
                        // anything else writes one line per entry, never one for the container
                        // itself.
                        if (item.SubNumber == 0)
                        {
                            outputFile.WriteLine(item.Index +"\t"+ item.SubIndex + "\t" + item.Value + "\t" + item.SyncValue);
                        }
                        else
                        {
                            foreach (MCObject subitem in item.SubObjects)
                            {
                                outputFile.WriteLine(subitem.Index + "\t" + subitem.SubIndex + "\t" + subitem.Value + "\t" + subitem.SyncValue);
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                throw new Exception("Error in MotionControllerFileSerializer->saveTXT: " + e.Message);
            }
        }

        /// <summary>
        /// Produces a container with a Device profile followed by a CommunicationNetwork profile.
        /// Only the second profile's object list depends on registerList; everything else is fixed
        /// text or configuration values.
        /// </summary>
        internal void saveXDC(string path, string filename, ObservableCollection<MCObject> registerList)
        {
            try
            {
                Encoding utf8 = System.Text.Encoding.UTF8;
                // The writer creates or overwrites the file at path + filename in UTF-8.
                XmlTextWriter textWriter = new XmlTextWriter(path + filename, utf8);
                textWriter.Formatting = Formatting.Indented;
                textWriter.WriteStartDocument();
                //We assume the .xdc file has just 2 ISOContainer profiles: Device Profile and Comm Net Profile
                textWriter.WriteStartElement("ISO15745ProfileContainer");
                // Declares the xsi prefix on the root so that the xsi:type attributes written on
                // each ProfileBody are bound to it.
                textWriter.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
                textWriter.WriteStartElement("ISO15745Profile");

                // Header before body inside each profile. Each helper closes exactly the elements
                // it opens, so the writer returns to the ISO15745Profile level.
                createProfileHeaderDevice(textWriter);
                createProfileBodyDevice(textWriter, filename);

                // This closes the Device profile; the network profile must open at the container
                // level.
                textWriter.WriteEndElement();
                textWriter.WriteStartElement("ISO15745Profile");

                createProfileHeaderNetwork(textWriter);
                createProfileBodyNetwork(textWriter, filename, registerList);

                textWriter.WriteEndElement();
                // WriteEndDocument also closes any element still open, which here includes
                // ISO15745ProfileContainer.
                textWriter.WriteEndDocument();
                // Close flushes the buffered XML to disk; without it the file may be left
                // incomplete.
                textWriter.Close();
            }
            catch(Exception e)
            {
                throw new Exception("Error in MotionControllerFileSerializer->saveXDC: " + e.Message);
            }
        }

        /// <summary>
        /// Accepts both the short forms used in object attributes and the long forms used in
        /// parameter elements. Matching is case-sensitive, so "RW" throws.
        /// </summary>
        private AccessTypeValue getAccessTypeValue(String access_type)
        {
            if (access_type.Equals("const")) { return AccessTypeValue.Const; }
            else if (access_type.Equals("ro") || access_type.Equals("read")) { return AccessTypeValue.ReadOnly; }
            else if (access_type.Equals("wo") || access_type.Equals("write")) { return AccessTypeValue.WriteOnly; }
            else if (access_type.Equals("rw") || access_type.Equals("readWrite")) { return AccessTypeValue.ReadWrite; }
            else throw new Exception("getAccessTypeValue(). Acces type value not supported: " + access_type);
        }

        /// <summary>
        /// Always emits the short form, e.g. ReadWrite gives "rw", which the string overload above
        /// reads back.
        /// </summary>
        private string getAccessTypeValue(AccessTypeValue access_type)
        {
            if (access_type == AccessTypeValue.Const) { return "const"; }
            else if (access_type == AccessTypeValue.ReadOnly) { return "ro"; }
            else if (access_type == AccessTypeValue.WriteOnly) { return "wo"; }
            else if (access_type == AccessTypeValue.ReadWrite) { return "rw"; }
            else throw new Exception("getAccessTypeValue(). Acces type value not supported");
        }

        /// <summary>
        /// Accepts type names, as found in parameter child element names, or code strings, as found
        /// in dataType attributes. Matching is exact, so a differently cased code such as "1B"
        /// throws.
        /// </summary>
        private DataTypeValue getDataTypeValue(String data_type)
        {
            if (data_type.Equals("SINT") || data_type.Equals("02")) return DataTypeValue.Int8;
            else if (data_type.Equals("INT") || data_type.Equals("03")) return DataTypeValue.Int16;
            else if (data_type.Equals("DINT") || data_type.Equals("04")) return DataTypeValue.Int32;
            else if (data_type.Equals("LINT") || data_type.Equals("15")) return DataTypeValue.Int64;
            else if (data_type.Equals("USINT") || data_type.Equals("05")) return DataTypeValue.UInt8;
            else if (data_type.Equals("UINT") || data_type.Equals("06")) return DataTypeValue.UInt16;
            else if (data_type.Equals("UDINT") || data_type.Equals("07")) return DataTypeValue.UInt32;
            else if (data_type.Equals("ULINT") || data_type.Equals("1b")) return DataTypeValue.UInt64;
            else if (data_type.Equals("STRING") || data_type.Equals("09")) return DataTypeValue.String;
            else throw new Exception("getDataTypeValue(). Data type value not supported: " + data_type);
        }

        /// <summary>
        /// Returns the type's minimum as decimal text, e.g. Int8 gives "-128" and UInt32 gives "0".
        /// String and any unlisted type give "0".
        /// </summary>
        private string getMinValue(DataTypeValue dataTypeValue)
        {
            String return_value;
            switch (dataTypeValue)
            {
                case DataTypeValue.UInt8: byte value_0 = Byte.MinValue; return_value = value_0.ToString(); break;
                case DataTypeValue.UInt16: ushort value_1 = UInt16.MinValue; return_value = value_1.ToString(); break;
                case DataTypeValue.UInt32: uint value_2 = UInt32.MinValue; return_value = value_2.ToString(); break;
                case DataTypeValue.UInt64: ulong value_3 = UInt64.MinValue; return_value = value_3.ToString(); break;
                case DataTypeValue.Int8: sbyte value_4 = sbyte.MinValue; return_value = value_4.ToString(); break;
                case DataTypeValue.Int16: short value_5 = short.MinValue; return_value = value_5.ToString(); break;
                case DataTypeValue.Int32: int value_6 = Int32.MinValue; return_value = value_6.ToString(); break;
                case DataTypeValue.Int64: long value_7 = Int64.MinValue; return_value = value_7.ToString(); break;
                case DataTypeValue.String: return_value = 0.ToString(); break;
                default: return_value = 0.ToString(); break;
            }
            return return_value;
        }

        /// <summary>
        /// Returns the type's maximum as decimal text, e.g. Int16 gives "32767" and UInt64 gives
        /// "18446744073709551615". String gives "0".
        /// </summary>
        private string getMaxValue(DataTypeValue dataTypeValue)
        {
            String return_value;
            switch (dataTypeValue)
            {
                case DataTypeValue.UInt8: byte value_0 = byte.MaxValue; return_value = value_0.ToString(); break;
                case DataTypeValue.UInt16: ushort value_1 = UInt16.MaxValue; return_value = value_1.ToString(); break;
                case DataTypeValue.UInt32: uint value_2 = UInt32.MaxValue; return_value = value_2.ToString(); break;
                case DataTypeValue.UInt64: ulong value_3 = UInt64.MaxValue; return_value = value_3.ToString(); break;
                case DataTypeValue.Int8: sbyte value_4 = sbyte.MaxValue; return_value = value_4.ToString(); break;
                case DataTypeValue.Int16: short value_5 = short.MaxValue; return_value = value_5.ToString(); break;
                case DataTypeValue.Int32: int value_6 = Int32.MaxValue; return_value = value_6.ToString(); break;
                case DataTypeValue.Int64: long value_7 = Int64.MaxValue; return_value = value_7.ToString(); break;
                case DataTypeValue.String: return_value = 0.ToString(); break;
                default: return_value = 0.ToString(); break;
            }
            return return_value;
        }

        /// <summary>
        /// Matching ignores case, so "TPDO" and "tpdo" both map to TPDO. Unlike the type and access
        /// converters, an unknown value falls back to No instead of throwing.
        /// </summary>
        private PDOmapping getPDOMapping(String pdoMappingValue)
        {
            if (pdoMappingValue.Equals("no", StringComparison.InvariantCultureIgnoreCase))
                return PDOmapping.No;
            else if (pdoMappingValue.Equals("default", StringComparison.InvariantCultureIgnoreCase))
                return PDOmapping.Default;
            else if (pdoMappingValue.Equals("optional", StringComparison.InvariantCultureIgnoreCase))
                return PDOmapping.Optional;
            else if (pdoMappingValue.Equals("TPDO", StringComparison.InvariantCultureIgnoreCase))
                return PDOmapping.TPDO;
            else if (pdoMappingValue.Equals("RPDO", StringComparison.InvariantCultureIgnoreCase))
                return PDOmapping.RPDO;
            else
                return PDOmapping.No;
        }

        /// <summary>
        /// This is the inverse of the code half of getDataTypeValue(String), e.g. UInt16 gives
        /// "06". Files written with it therefore load through loadXDC.
        /// </summary>
        private string getDataTypeValue(DataTypeValue data_type)
        {
            if (data_type == DataTypeValue.Int8) return "02";
            else if (data_type == DataTypeValue.Int16) return "03";
            else if (data_type == DataTypeValue.Int32) return "04";
            else if (data_type == DataTypeValue.Int64) return "15";
            else if (data_type == DataTypeValue.UInt8) return "05";
            else if (data_type == DataTypeValue.UInt16) return "06";
            else if (data_type == DataTypeValue.UInt32) return "07";
            else if (data_type == DataTypeValue.UInt64) return "1b";
            else if (data_type == DataTypeValue.String) return "09";
            else throw new Exception("getDataTypeValue(). Data type value not supported");
        }

        /// <summary>
        /// Builds a sort key so that hex subindices order by value and not as raw text. "0x9"
        /// becomes "009" and "0x10" becomes "010", so 9 sorts before 16, which a plain string
        /// comparison of "0x9" and "0x10" would reverse.
        /// </summary>
        private string padNumericPortion(string x)
        {
            // Splitting on 'x' gives the text before the marker in r[0] and the hex digits in
            // r[1], e.g. "0x0A" gives "0" and "0A".
            string[] r = x.Split('x');

            if (r.Length > 1)
            {
                try
                {
                    // Base-16 parsing; if the digits are not valid hex, the catch leaves r[1]
                    // unchanged and the raw text is used in the key.
                    long number = Convert.ToInt64(r[1], 16);
                    // "X2" writes uppercase hex padded to at least two digits, e.g. "a" becomes
                    // "0A", while "1F4" stays "1F4".
                    r[1] = number.ToString("X2");
                }
                catch (Exception) { }
            }

            // The key drops the 'x' itself, joining the prefix and the normalised digits.
            return r[0] + r[1];
        }

        // /**** FILE .XDC GENERATION ****/
        #region XDC FILE CREATION

        #region PROFILE HEADER ELEMENTS

        // This function writes the ProfileHeader opening and closing tags of the Device ISO15745 profile
        private void createProfileHeaderDevice(XmlTextWriter textWriter)
        {
            // The header holds fixed identification text; nothing from the controller or the
            // register list is written here.
            textWriter.WriteStartElement("ProfileHeader");
            textWriter.WriteStartElement("ProfileIdentification");
            textWriter.WriteString("CAN device profile");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileRevision");
            textWriter.WriteString("1");
            textWriter.WriteEndElement();
            // Writing a start and then an end with no content produces empty elements for
            // ProfileName and ProfileSource.
            textWriter.WriteStartElement("ProfileName");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileSource");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileClassID");
            textWriter.WriteString("Device");
            textWriter.WriteEndElement();
            // The reference block nests three fixed values and must be closed before the header
            // is.
            textWriter.WriteStartElement("ISO15745Reference");
            textWriter.WriteStartElement("ISO15745Part");
            textWriter.WriteString("1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ISO15745Edition");
            textWriter.WriteString("1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileTechnology");
            textWriter.WriteString("CANopen");
            textWriter.WriteEndElement();
            // Closes ISO15745Reference, then ProfileHeader, leaving the writer inside
            // ISO15745Profile.
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        // This function writes the ProfileHeader opening and closing tags of the Network Communication ISO15745 profile
        private void createProfileHeaderNetwork(XmlTextWriter textWriter)
        {
            // This has the same layout as the device header; only the identification text and
            // ProfileClassID differ.
            textWriter.WriteStartElement("ProfileHeader");
            textWriter.WriteStartElement("ProfileIdentification");
            textWriter.WriteString("CAN comm net profile");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileRevision");
            textWriter.WriteString("1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileName");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileSource");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileClassID");
            // CommunicationNetwork marks this as the profile whose body carries the object list.
            textWriter.WriteString("CommunicationNetwork");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ISO15745Reference");
            textWriter.WriteStartElement("ISO15745Part");
            textWriter.WriteString("1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ISO15745Edition");
            textWriter.WriteString("1");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("ProfileTechnology");
            textWriter.WriteString("CANopen");
            textWriter.WriteEndElement();
            // Closes ISO15745Reference, then ProfileHeader.
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }
        #endregion

        #region PROFILE BODIES ELEMENTS

        // This function writes the ProfileBody opening and closing tags of the Device ISO15745 profile
        private void createProfileBodyDevice(XmlTextWriter textWriter, String filename)
        {
            // The xsi:type value relies on the xsi prefix declared on the root in saveXDC.
            textWriter.WriteStartElement("ProfileBody");
            textWriter.WriteAttributeString("xsi:type", "ProfileBody_Device_CANopen");
            textWriter.WriteAttributeString("fileName", filename);
            // The creator text is the application name and version from ConfigParametersManager,
            // joined by a space.
            textWriter.WriteAttributeString("fileCreator",
                                            (String)ConfigParametersManager.Instance.GetValue("app_name_text") + " " +
                                            (String)ConfigParametersManager.Instance.GetValue("app_version"));
            // Uses the current culture's short date format, so the text varies with machine
            // settings.
            textWriter.WriteAttributeString("fileCreationDate", DateTime.Now.ToShortDateString());
            // The modification fields are written as empty attributes, not left out.
            textWriter.WriteAttributeString("fileModifiedBy", "");
            textWriter.WriteAttributeString("fileModificationDate", "");
            textWriter.WriteAttributeString("fileVersion", "1.0");

            // Children are written in a fixed order: identity, manager, then function.
            createDeviceIdentityDevice(textWriter);
            createDeviceManagerDevice(textWriter);
            createDeviceFunctionDevice(textWriter);

            textWriter.WriteEndElement();
        }

        // This function writes the ProfileBody opening and closing tags of the Network Communication ISO15745 profile
        private void createProfileBodyNetwork(XmlTextWriter textWriter, String filename, ObservableCollection<MCObject> registerList)
        {
            textWriter.WriteStartElement("ProfileBody");
            // This xsi:type identifies the communication network body; it uses the same xsi
            // prefix.
            textWriter.WriteAttributeString("xsi:type", "ProfileBody_CommunicationNetwork_CANopen");
            textWriter.WriteAttributeString("fileName", filename);
            // The creator text is built the same way as in the device body.
            textWriter.WriteAttributeString("fileCreator", (String)ConfigParametersManager.Instance.GetValue("app_name_text") +
                                                                            " " + (String)ConfigParametersManager.Instance.GetValue("app_version"));
            textWriter.WriteAttributeString("fileCreationDate", DateTime.Now.ToShortDateString());
            textWriter.WriteAttributeString("fileModifiedBy", "");
            textWriter.WriteAttributeString("fileModificationDate", "");
            textWriter.WriteAttributeString("fileVersion", "1.0");
            
            // Application layers, holding the register list, come before the transport layers.
            createApplicationLayersNetwork(textWriter, registerList);
            createTransportLayersNetwork(textWriter);
            
            textWriter.WriteEndElement();
        }
        #endregion

        #region DEVICE PROFILE BODY ELEMENTS

        //This function writes the Device Identity part of the XML file
        private void createDeviceIdentityDevice(XmlTextWriter textWriter)
        {
            // Vendor and product names are fixed strings and are not taken from the controller.
            textWriter.WriteStartElement("DeviceIdentity");

            textWriter.WriteStartElement("vendorName");
            textWriter.WriteString("Jallanex");
            textWriter.WriteEndElement();

            // deviceFamily holds only empty label and description elements tagged with lang="en".
            textWriter.WriteStartElement("deviceFamily");
            textWriter.WriteStartElement("label");
            textWriter.WriteAttributeString("lang", "en");
            textWriter.WriteEndElement();
            textWriter.WriteStartElement("description");
            textWriter.WriteAttributeString("lang", "en");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();

            // productFamily is written as an empty element.
            textWriter.WriteStartElement("productFamily");
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("productName");
            textWriter.WriteString("emcl");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        //This function writes the Device Manager part of the XML file
        private void createDeviceManagerDevice(XmlTextWriter textWriter)
        {
            // DeviceManager is written as an empty element.
            textWriter.WriteStartElement("DeviceManager");
            textWriter.WriteEndElement();
        }

        //This function writes the Device Function part of the XML file
        private void createDeviceFunctionDevice(XmlTextWriter textWriter)
        {
            // Writes one characteristic with empty name and content labels, nested inside
            // capabilities and characteristicsList.
            textWriter.WriteStartElement("DeviceFunction");

            textWriter.WriteStartElement("capabilities");
            textWriter.WriteStartElement("characteristicsList");
            textWriter.WriteStartElement("characteristic");
            textWriter.WriteStartElement("characteristicName");

            textWriter.WriteStartElement("label");
            textWriter.WriteAttributeString("lang", "en");
            textWriter.WriteEndElement();
            // Closes characteristicName, after its label.
            textWriter.WriteEndElement();

            textWriter.WriteStartElement("characteristicContent");
            textWriter.WriteStartElement("label");
            textWriter.WriteAttributeString("lang", "en");
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
            // Closes characteristic, characteristicsList, capabilities and DeviceFunction, in that
            // order.
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }
        #endregion

        #region NETWORK COMMUNICATION PROFILE BODY ELEMENTS

        //This function writes the Application Layers part of the XML file
        private void createApplicationLayersNetwork(XmlTextWriter textWriter, ObservableCollection<MCObject> registerList)
        {
            // Opens ApplicationLayers and CANopenObjectList; both stay open while the objects are
            // written and are closed after the loop.
            textWriter.WriteStartElement("ApplicationLayers");

            textWriter.WriteStartElement("CANopenObjectList");

            try
            {
                // Objects are written in registerList order, and entries in their SubObjects
                // order, so a sorted XDD load is saved sorted.
                foreach (MCObject item in registerList)
                {
                    UInt32 index = DataConverter.getNumericValueU32(item.Index);

                    textWriter.WriteStartElement("CANopenObject");

                    // Index and subindex are written exactly as held, e.g. "0x1000" from loadXDD,
                    // and are read back unchanged by loadXDC.
                    textWriter.WriteAttributeString("index", item.Index);
                    textWriter.WriteAttributeString("name", item.Name);
                    // The object type is written as decimal text, e.g. "7".
                    textWriter.WriteAttributeString("objectType", item.ObjectType.ToString());

                    // The check is SubObjects being null. Single values get type, access, default
                    // and actual value; containers get only SubNumber plus one CANopenSubObject
                    // per entry, which is why loadXDC reads no access for containers.
                    if (item.SubObjects == null)
                    {
                        // Writes code strings for the type, e.g. UInt16 gives "06", and the short
                        // access form, e.g. "rw"; an unsupported enum value throws and aborts the
                        // save.
                        textWriter.WriteAttributeString("dataType", getDataTypeValue(item.DataType));
                        textWriter.WriteAttributeString("accessType", getAccessTypeValue(item.AccessType));
                        textWriter.WriteAttributeString("defaultValue", item.DefaultValue);
                        // actualValue carries the current Value, and loadXDC restores it into
                        // Value.
                        textWriter.WriteAttributeString("actualValue", item.Value);
                    }
                    else
                    {
                        // Written as SubNumber with a capital S, the spelling loadXDC expects.
                        textWriter.WriteAttributeString("SubNumber", item.SubNumber.ToString());

                        foreach (MCObject subitem in item.SubObjects)
                        {
                            // Each entry repeats the full attribute set, so loadXDC can rebuild it
                            // without the container's data.
                            textWriter.WriteStartElement("CANopenSubObject");

                            textWriter.WriteAttributeString("subIndex", subitem.SubIndex);
                            textWriter.WriteAttributeString("name", subitem.Name);
                            textWriter.WriteAttributeString("objectType", subitem.ObjectType.ToString());
                            textWriter.WriteAttributeString("dataType", getDataTypeValue(subitem.DataType));
                            textWriter.WriteAttributeString("accessType", getAccessTypeValue(subitem.AccessType));
                            textWriter.WriteAttributeString("defaultValue", subitem.DefaultValue);
                            textWriter.WriteAttributeString("actualValue", subitem.Value);

                            textWriter.WriteEndElement();
                        }
                    }

                    textWriter.WriteEndElement();
                }
            }
            catch (Exception e)
            {
                // On failure the two closing calls below are skipped, and saveXDC's catch wraps
                // this message again.
                throw new Exception("Error in MotionControllerFileSerializer->createApplicationLayersNetwork: " + e.Message);
            }
            // Closes CANopenObjectList, then ApplicationLayers.
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }

        //This function writes the Transport Layers part of the XML file
        private void createTransportLayersNetwork(XmlTextWriter textWriter)
        {
            // Writes TransportLayers/PhysicalLayer/baudRate with a fixed list of supported rates,
            // independent of the controller.
            textWriter.WriteStartElement("TransportLayers");

            textWriter.WriteStartElement("PhysicalLayer");

            textWriter.WriteStartElement("baudRate");

            // Rates are written in this list's order, one supportedBaudRate element each, with the
            // text as its value attribute.
            List<String> texts = new List<String>() {"10 Kbps", "20 Kbps",
                                                             "50 Kbps", "125 Kbps",
                                                             "250 Kbps", "500 Kbps",
                                                             "1000 Kbps"};
            foreach (String t in texts)
            {
                textWriter.WriteStartElement("supportedBaudRate");
                textWriter.WriteAttributeString("value", t);
                textWriter.WriteEndElement();
            }

            // Closes baudRate, PhysicalLayer and TransportLayers, leaving the writer inside
            // ProfileBody for createProfileBodyNetwork to close.
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
            textWriter.WriteEndElement();
        }
        #endregion
        #endregion
    }
}
