/*
 * Loads command-line parameter descriptions and sample lines from an XML file into DictParameters
 * and Samples. ReadXml falls back to CLParameters.xml beside the executable when no usable path is
 * given. Each PARAMETER element is read through attributes suffixed with Language, and a load
 * failure is recorded in error and ResultCode. Results are added to whatever the collections
 * already hold.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

namespace ImageProcessing_CL
{
    class XML
    {
        #region Parameters_and_descriptions

        public List<string> Samples = new List<string>();
        public Dictionary<string, string> DictParameters = new Dictionary<string, string>();

        public string error = "";
        public string Language = "EN";
        #endregion


        public enum enumResultCode
        {
            /// <summary>
            /// Success 0, Warning 1, Error 2.
            /// </summary>
            Success = 0,
            Warning = 1,
            Error = 2,
        };

        private enumResultCode _ResultCode;
        /// <summary>
        /// Values outside the enum are stored as Error, so (enumResultCode)5 reads back as Error.
        /// </summary>
        public enumResultCode ResultCode
        {
            get { return _ResultCode; }
            set
            {
                if (!Enum.IsDefined(typeof(enumResultCode), value))
                {
                    _ResultCode = enumResultCode.Error;
                }
                else { _ResultCode = value; }
            }
        }

        /// <summary>
        /// A null, empty or nonexistent path is replaced with CLParameters.xml in the executable's
        /// folder.
        /// </summary>
        private string pathToXML(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\CLParameters.xml";
            }
            return path;
        }
        #region ReadXML
        /// <summary>
        /// If the resolved file is absent, the method returns without touching error or ResultCode.
        /// A failed load stores the exception text, sets Error and adds nothing.
        /// </summary>
        public void ReadXml(string path = "")
        {
            path = pathToXML(path);
            if (File.Exists(path))
            {
                XmlDocument xmlDocument = new XmlDocument();
                try
                {
                    xmlDocument.Load(path);
                }
                catch (Exception e)
                {
                    error = e.Message;
                    ResultCode = enumResultCode.Error;
                    return;
                }

                foreach (XmlElement xmlElement in xmlDocument.DocumentElement.SelectNodes("*"))
                {
                    switch (xmlElement.Name)
                    {
                        case "PARAMETER":
                            // With Language "EN" the key comes from ParameterEN and the text from
                            // DescriptionEN. A missing attribute yields an empty string, and only
                            // the first entry for a key is kept.
                            string key = GetAttributeValue(xmlElement, "Parameter" + Language);
                            string val = GetAttributeValue(xmlElement, "Description" + Language);
                            if (!DictParameters.ContainsKey(key))
                            {
                                DictParameters.Add(key, val);
                            }
                            break;
                        case "SAMPLES":
                            Samples.Add(GetAttributeValue(xmlElement, "Sample"));
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Returns def, which defaults to empty, when the element lacks the attribute.
        /// </summary>
        static internal string GetAttributeValue(XmlElement el, string name, string def = "")
        {
            string key = def;
            if (el.HasAttribute(name))
            {
                key = el.Attributes[name].Value;
            }
            return key;
        }

        #endregion

    }
}
