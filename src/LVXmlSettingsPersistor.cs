using System;
using System.IO;
using System.Xml;

namespace RaltaLia
{
    /// <summary>
    /// LVXmlSettingsPersistor keeps settings in an XML file: one element a setting,
    /// named as the setting and holding its value.
    /// </summary>
    public class LVXmlSettingsPersistor
    {
        #region Fields

        /// <summary>Name of the XML file.</summary>
        private string fileName;

        #endregion
        #region Constructors

        /// <summary>Creates a persistor.</summary>
        /// <param name="aPersistName">Name of the XML file that keeps the settings.</param>
        public LVXmlSettingsPersistor(string aPersistName)
        {
            fileName = aPersistName;
        }
        #endregion
        #region Methods

        /// <summary>Reads the values of the settings found in the file.
        /// The settings are left as they are when the file does not exist.</summary>
        /// <param name="aSettings">Settings to read.</param>
        public void Load(LVCommonSettings aSettings)
        {
            if (!File.Exists(fileName))
                return;

            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            for (int i = 0; i < aSettings.Count; i++)
            {
                XmlElement element = document.DocumentElement[aSettings[i].Name];
                if (element != null)
                    aSettings[i].Value = element.InnerText;
            }
        }

        /// <summary>Writes the names and values of the settings to the file.</summary>
        /// <param name="aSettings">Settings to write.</param>
        public void Save(LVCommonSettings aSettings)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("Settings");
            document.AppendChild(root);
            for (int i = 0; i < aSettings.Count; i++)
            {
                XmlElement element = document.CreateElement(aSettings[i].Name);
                element.InnerText = Convert.ToString(aSettings[i].Value);
                root.AppendChild(element);
            }
            document.Save(fileName);
        }
        #endregion
    }
}
