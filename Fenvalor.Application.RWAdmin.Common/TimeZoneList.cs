/*
 * Holds one time zone entry whose four string properties XmlSerializer reads from and writes to
 * XML attributes rather than child elements.
 */
using System.Xml.Serialization;

namespace Fenvalor.Application.RWAdmin.Common
{
    public class TimeZoneList
    {
        private string m_value;
        private string m_DisplayName;
        private string m_StandardName;
        private string m_id;

        /// <summary>
        /// Attribute names differ from some property names, since DisplayName maps to "name". XML
        /// files must therefore use the attribute names, matched case-sensitively.
        /// </summary>
        [XmlAttribute("value")]
        public string value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        [XmlAttribute("name")]
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        [XmlAttribute("StandardName")]
        public string StandardName
        {
            get { return m_StandardName; }
            set { m_StandardName = value; }
        }

        [XmlAttribute("ID")]
        public string ID
        {
            get { return m_id; }
            set { m_id = value; }
        }
    }
}
