using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Model
{
    /// <summary>
    /// Model for device properties
    /// </summary>
    [Serializable]
    [XmlRoot("Properties", IsNullable = false)]
    public class DeviceProperties
    {
        /// <summary>
        /// Gets and sets the List of device properties
        /// </summary>
        [XmlElement("Property")]
        public List<DeviceProperty> lstDeviceProperty { get; set; }
    }

    /// <summary>
    /// Model for Device Property
    /// </summary>
    public class DeviceProperty : BaseDataModel
    {
        #region Constants

        /// <summary>
        /// These constants hold the property names passed to SetPropertyValue. Each must stay equal
        /// to the name of its property.
        /// </summary>
        [NonSerialized]
        private const string DISPLAY_NAME = "DisplayName";
        [NonSerialized]
        private const string ISVISIBLE = "IsVisible";
        [NonSerialized]
        private const string VALUE = "Value";

        [NonSerialized]
        private const string TOOLTIP = "ToolTip";

        #endregion Constants

        #region Member variables

        /// <summary>
        /// XmlSerializer works through the public properties, so these private fields are filled
        /// through the setters.
        /// </summary>
        [NonSerialized]
        private string _DisplayName = string.Empty;
        [NonSerialized]
        private bool _IsVisible = true;
        /// <summary>
        /// Defaults to true. This value is separate from IsVisibleProperty, which is read from the
        /// XML and defaults to false.
        /// </summary>
        [NonSerialized]
        private string _Value = string.Empty;
        [NonSerialized]
        private string _ToolTip = string.Empty;

        #endregion Member variables

        #region constructor

        /// <summary>
        /// Creates new instance for Devce property
        /// </summary>
        public DeviceProperty()
        {

        }

        #endregion constructor

        #region Propeties

        /// <summary>
        /// Gets and sets the name of the device poperty
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets and sets the IsVisible property value in LRMIDPropertyInfo.xml
        /// </summary>
        [XmlAttribute("IsVisibleProperty")]
        public bool IsVisibleProperty { get; set; }

        /// <summary>
        /// Gets the sets the Display Name of the LRMid/Ekam Status ID.
        /// </summary>
        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
            set
            {
                // DisplayName is XmlIgnore, so it is never read from XML and must be set in code.
                SetPropertyValue(ref _DisplayName, value, DISPLAY_NAME);
            }
        }

        /// <summary>
        /// Gets and sets the View Type of the LRMid property
        /// </summary>
        [XmlAttribute("ViewType")]
        public string ViewType { get; set; }

        /// <summary>
        /// Gets and sets the model (RW10 or RW20) the entry of the visibility list applies to
        /// </summary>
        [XmlAttribute("DeviceType")]
        public UnitType DeviceType { get; set; }

        /// <summary>
        /// Gets and sets the Property control type
        /// </summary>
        [XmlAttribute("controltype")]
        public string PropertyControlType { get; set; }

        /// <summary>
        /// Gets the sets the IsVisible of the LRMid/Ekam Status ID.
        /// </summary>
        [XmlIgnore]
        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }
            set
            {
                SetPropertyValue(ref _IsVisible, value, ISVISIBLE);
            }
        }

        /// <summary>
        /// Gets the sets the value of the LRMid/Ekam Status ID.
        /// </summary>
        [XmlAttribute("value")]
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // Value and ToolTip are XML attributes. During deserialization their setters, and
                // so SetPropertyValue, run for each attribute present.
                SetPropertyValue(ref _Value, value, VALUE);
            }
        }

        /// <summary>
        /// Gets the sets the ToolTip of the LRMid/Ekam Status ID.
        /// </summary>
        [XmlAttribute("tooltip")]
        public string ToolTip
        {
            get
            {
                return _ToolTip;
            }
            set
            {
                SetPropertyValue(ref _ToolTip, value, TOOLTIP);
            }
        }

        #endregion Propeties

        /// <summary>
        /// This method will validate the model
        /// </summary>
        public override void Validate()
        {
        }
    }
}
