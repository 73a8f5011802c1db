/*
 * Builds and updates Android-style resource XML files that hold named values. CreateConfigXml
 * writes a new file containing a declaration and an empty root. InsertKeyValue reloads that file
 * into the given XmlDocument, then either overwrites the child whose name attribute matches the
 * key or appends a new typed element, and writes the whole document back. Tags follow the value's
 * type: bool, string, integer for ints and enums, and string-array with item children. Every write
 * goes through XmlWriteToFile, which produces indented UTF-8.
 */
namespace FenvaDex.Union
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;

    public static class XmlUtils
    {
        /// <summary>
        /// 创建XML并保存到指定位置
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="rootElement">根节点</param>
        /// <returns></returns>
        public static XmlDocument CreateConfigXml(string filePath, string rootElement)
        {
            XmlDocument xmlDocument = new XmlDocument();

            // Appended before the root so the saved file starts with the version and UTF-8
            // encoding declaration.
            XmlDeclaration dec = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDocument.AppendChild(dec);

            XmlElement element = xmlDocument.CreateElement(rootElement);
            // Declares the tools namespace prefix on the root element, as Android resource files
            // usually do.
            element.SetAttribute("xmlns:tools", "http://schemas.android.com/tools");
            xmlDocument.AppendChild(element);
            // The file has to exist on disk before InsertKeyValue runs, because that method reads
            // from filePath rather than from the returned document.
            XmlWriteToFile(xmlDocument, filePath);
            return xmlDocument;
        }

        /// <summary>
        /// 往指定XML新增节点
        /// </summary>
        /// <param name="k">key</param>
        /// <param name="v">value</param>
        public static void InsertKeyValue(string k, object v, string filePath, XmlDocument xmlDocument, string rootNode)
        {
            // A null key or value leaves the file untouched, and nothing is read or written.
            if (k == null || v == null)
            {
                return;
            }

            // An empty array is also skipped, so an existing string-array keeps its old items
            // instead of being emptied.
            if (v is string[] vstrs && vstrs.Length == 0)
            {
                return;
            }

            XmlReaderSettings settings = new XmlReaderSettings();

            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;

            // Load replaces whatever the passed document held, so any in-memory changes that were
            // never saved are discarded in favour of the file's contents.
            // The reader is closed once the file is loaded, even when loading throws, so the file
            // is no longer held open when it is overwritten below.
            XmlReader reader = XmlReader.Create(filePath, settings);
            try
            {
                xmlDocument.Load(reader);
            }
            finally
            {
                reader.Close();
            }
            // rootNode is an XPath expression, so "resources" selects a top-level resources
            // element; if nothing matches, the loaded file is written back unchanged.
            XmlNode node = xmlDocument.SelectSingleNode(rootNode);
            if (node != null)
            {
                XmlNodeList xnl = node.ChildNodes;

                bool iskeyExit = false;
                // The reader settings dropped whitespace and comment nodes, so the children
                // visited here are the existing value elements.
                foreach (XmlElement xe in xnl)
                {
                    // Only the first element with a matching name is changed, because the loop
                    // breaks right after it.
                    if (xe.GetAttribute("name") == k)
                    {
                        if (v is string[] arrvs)
                        {
                            // RemoveAll strips attributes as well as children, so the name
                            // attribute is set again before the new items go in.
                            xe.RemoveAll();
                            xe.SetAttribute("name", k);
                            InsertStringArrayValue(xmlDocument, xe, arrvs);
                        }
                        else
                        {
                            // Only the text is replaced; the element keeps its existing tag.
                            xe.InnerText = ValueToString(v);
                        }

                        iskeyExit = true;
                        break;
                    }
                }

                if (!iskeyExit)
                {
                    // A new element takes its tag from the value's type, so true becomes <bool
                    // name="k">true</bool>; an unsupported type throws ArgumentException here,
                    // before anything is written.
                    XmlElement xmlElement = GetXmlElementByValueType(xmlDocument, v);
                    if (v is string[] xsv)
                    {
                        xmlElement.RemoveAll();
                        xmlElement.SetAttribute("name", k);
                        InsertStringArrayValue(xmlDocument, xmlElement, xsv);
                    }
                    else
                    {
                        xmlElement.SetAttribute("name", k);
                        xmlElement.InnerText = ValueToString(v);    
                    }

                    node.AppendChild(xmlElement);
                }
            }

            XmlWriteToFile(xmlDocument, filePath);
        }

        /// <summary>
        /// 往xml文件插入数据
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="xmlElement"></param>
        /// <param name="insertValue"></param>
        /// <returns></returns>
        private static void InsertStringArrayValue(XmlDocument xmlDocument, XmlElement xmlElement, string[] insertValue)
        {
            if (insertValue == null)
            {
                return;
            }

            if (insertValue.Length == 0)
            {
                return;
            }

            foreach (string v in insertValue)
            {
                XmlElement item = xmlDocument.CreateElement("item");

                // Null or empty entries get no item, so {"a", "", "b"} produces two item children.
                if (!string.IsNullOrEmpty(v))
                {
                    item.InnerText = v;
                    xmlElement.AppendChild(item);
                }
            }
        }

        /// <summary>
        /// 根据值获取xml节点
        /// </summary>
        /// <param name="xml">xml文档类</param>
        /// <param name="v">泛型</param>
        /// <returns>节点</returns>
        private static XmlElement GetXmlElementByValueType(XmlDocument xml, object v)
        {
            if (v is bool)
            {
                return xml.CreateElement("bool");
            }

            if (v is string)
            {
                return xml.CreateElement("string");
            }

            if (v is int)
            {
                return xml.CreateElement("integer");
            }

            if (v is Enum)
            {
                return xml.CreateElement("integer");
            }

            if (v is string[])
            {
                return xml.CreateElement("string-array");
            }

            // Any other type, such as float or long, ends up here.
            throw new ArgumentException("please add filed type support...");
        }

        private static void XmlWriteToFile(XmlDocument xmlDocument, string filePath)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Serializing into memory first means the file is replaced by a single
                // WriteAllBytes call only after the XML has been fully produced.
                XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlWriter.Indentation = 4;
                // Each nesting level is indented by four spaces.
                xmlWriter.Formatting = Formatting.Indented;
                xmlDocument.WriteContentTo(xmlWriter);
                // Closing flushes the writer into memoryStream, and ToArray still returns the
                // bytes after the stream is closed.
                xmlWriter.Close();

                File.WriteAllBytes(filePath, memoryStream.ToArray());
                memoryStream.Dispose();
            }
        }

        private static string ValueToString(object v)
        {
            if (v is Enum)
            {
                // Enums are stored by their numeric value, so WINDOW_LOGIN becomes "2".
                return Convert.ToInt32(v).ToString();
            }

            if (v is bool)
            {
                // bool.ToString gives True or False, and lowercasing produces the true and false
                // form used in Android bool resources.
                return v.ToString().ToLower();
            }

            return v.ToString();
        }
    }
}
