/*
 * Picks the cell DataTemplate for each DeviceProperty row of a WPF items control from the row's
 * PropertyControlType string. SelectTemplate upper-cases that string and compares it against a
 * fixed list of control types. It looks the matching template up by key through FindResource on
 * the container element, so every key must be in a resource dictionary reachable from that element
 * or from the application. Anything empty, unrecognised or not a DeviceProperty falls back to
 * "normalCellTemplate".
 */
using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    public class PropertyTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// WPF calls this for each item, and the returned template renders that item's cell. If a
        /// key is missing, FindResource throws ResourceNotFoundException rather than returning
        /// null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (element != null && item != null && item is DeviceProperty)
            {
                var prop = item as DeviceProperty;

                // This check comes first because calling ToUpper on a null control type would
                // throw; a null or empty type gets the plain cell template.
                if (string.IsNullOrEmpty(prop.PropertyControlType))
                    return element.FindResource("normalCellTemplate") as DataTemplate;

                // Upper-casing makes the match case-insensitive. A control type of
                // "SelectionYesNo" or "selectionyesno" becomes "SELECTIONYESNO" and reaches the
                // "selectionYesNo" template two branches down. Each branch maps one type to one
                // resource key, and the keys keep their own mixed case.
                if (prop.PropertyControlType.ToUpper() == "SELECTIONFILEORFALSE")
                {
                    // If the resource under this key is not a DataTemplate, the as cast yields
                    // null rather than throwing.
                    return element.FindResource("selectionFileOrFalse") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONYESNO")
                {
                    return element.FindResource("selectionYesNo") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONYESNOADJUST")
                {
                    return element.FindResource("selectionYesNoAdjust") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONSYNCCLASSICADJUST")
                {
                    return element.FindResource("selectionSyncClassicAdjust") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONHTTP")
                {
                    return element.FindResource("selectionHTTP") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONTRUEFALSE")
                {
                    return element.FindResource("selectionTrueFalse") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONTIMEZONE")
                {
                    return element.FindResource("selectionTimeZone") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONENABLEDDISABLED")
                {
                    return element.FindResource("selectionEnabledDisabled") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONPROTOCOL")
                {
                    return element.FindResource("selectionProtocol") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONSTARTBTN")
                {
                    return element.FindResource("selectionStartBtn") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONSTARTEARLYBTN")
                {
                    return element.FindResource("selectionStartEarlyBtn") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONDEVICELANGUAGE")
                {
                    return element.FindResource("selectionDeviceLanguage") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONRESERVATIONLENGTH")
                {
                    return element.FindResource("selectionReservationLength") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONTIMEFORMAT")
                {
                    return element.FindResource("selectionTimeFormat") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONONOFF")
                {
                    return element.FindResource("selectionOnOff") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "SELECTIONDEBUG")
                {
                    return element.FindResource("selectionDebug") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "PASSWORD")
                {
                    return element.FindResource("password") as DataTemplate;
                }
                else if (prop.PropertyControlType.ToUpper() == "ROOTLOGINPASSWORD")
                {
                    return element.FindResource("rootloginpassword") as DataTemplate;
                }

                else
                {
                    // A control type outside the list, such as a misspelled one, shows as a plain
                    // cell instead of failing.
                    return element.FindResource("normalCellTemplate") as DataTemplate;
                }

            }
            else
            {
                // Items that are null or not a DeviceProperty use the same default template.
                return element.FindResource("normalCellTemplate") as DataTemplate;
            }
        }
    }
}
