/*
 * XML-serializable root element named TimeZone whose repeated option child elements map to a list
 * of TimeZoneList items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenvalor.Application.RWAdmin.Common
{
    [Serializable]
    [XmlRootAttribute("TimeZone", IsNullable = false)]
    public class TimeZoneListProperties
    {
        private List<TimeZoneList> _lstDeviceProperty;
        /// <summary>
        /// Each option element becomes one list entry, and the list is written back as unwrapped
        /// option elements.
        /// </summary>
        [XmlElement("option")]
        public List<TimeZoneList> lstDeviceProperty
        {
            get { return _lstDeviceProperty; }
            set { _lstDeviceProperty = value; }
        }
    }
}
