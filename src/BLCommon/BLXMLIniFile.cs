using System;
using System.Xml;

namespace BLCommon
{
    /// <summary>
    /// Reads the settings file Folder + AppName + ".xml". A setting is the element
    /// &lt;Section&gt;&lt;Key&gt;value&lt;/Key&gt;&lt;/Section&gt; under the root; a missing file,
    /// section or key gives the default.
    /// </summary>
    public class BLXMLIniFile
    {
        private XmlDocument XmlDoc;

        public BLXMLIniFile(string Folder, string AppName)
        {
            XmlDoc = new XmlDocument();
            try
            {
                XmlDoc.Load(Folder + AppName + ".xml");
            }
            catch (System.IO.IOException)
            {
                XmlDoc = null;
            }
        }
        private string GetSettingString(string Section, string Key)
        {
            if (XmlDoc == null || XmlDoc.DocumentElement[Section] == null || XmlDoc.DocumentElement[Section][Key] == null)
            {
                return null;
            }
            return XmlDoc.DocumentElement[Section][Key].InnerText.Trim();
        }
        public bool GetSetting(string Section, string Key, bool Default)
        {
            string Value = GetSettingString(Section, Key);
            return Value == null ? Default : bool.Parse(Value);
        }
        public int GetSetting(string Section, string Key, int Default)
        {
            string Value = GetSettingString(Section, Key);
            return Value == null ? Default : int.Parse(Value);
        }
    }
}
