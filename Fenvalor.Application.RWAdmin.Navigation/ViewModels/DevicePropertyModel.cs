using System;
using System.Xml.Serialization;
using Fenvalor.Application.RWAdmin.Common;
using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Navigation.ViewModels
{
    /// <summary>
    /// View DevicePropertyModel
    /// </summary>
    /// <createDate>03/01/2013</createDate>
    public class DeviceProperty : BaseDataModel
    {
        /// <summary>
        /// Property Name variable
        /// </summary>
        [NonSerialized]
        private const string VALUE = "Value";

        /// <summary>
        /// Required value
        /// </summary>
        [NonSerialized]
        private string _Value = string.Empty;

        /// <summary>
        /// Gets or sets Name value
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets RequiredValue value
        /// </summary>
        [XmlAttribute("value")]
        public string Value
        {
            get
            {
                // Empty rather than null until assigned. When deserializing, a missing "value"
                // attribute leaves it empty.
                return _Value;
            }

            set
            {
                // VALUE must stay equal to this property's name, "Value".
                SetPropertyValue(ref _Value, value, VALUE);
            }
        }

        /// <summary>
        /// Validate the properties
        /// </summary>
        public override void Validate()
        {
        }
    }

    /// <summary>
    /// A class to hold DeviceProperty Items
    /// </summary>
    [Serializable]
    [XmlRoot("Properties", IsNullable = false)]
    public class DeviceProperties
    {
        /// <summary>
        /// List containing the DeviceProperty Items
        /// </summary>
        private List<DeviceProperty> _lstDeviceProperty;

        /// <summary>
        /// Gets or sets a list containing the DeviceProperty Items
        /// </summary>
        [XmlElement("Property")]
        public List<DeviceProperty> lstDeviceProperty
        {
            // Null until assigned, so callers must check before iterating.
            get { return _lstDeviceProperty; }
            // Stores the caller's list itself, so later changes to that list show here.
            set { _lstDeviceProperty = value; }
        }
    }
}
