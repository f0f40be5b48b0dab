/*
 * Declares the Prism event types that modules publish and subscribe to through the event
 * aggregator. Each class is empty: its type is the event's identity, and the generic argument of
 * CompositePresentationEvent is the payload every subscriber receives. Payloads take a few shapes:
 * a single RWUnit, a string, an object, a ContextMenuCommandEventsArgs for menu actions, lists,
 * string dictionaries, and an int.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Fenvalor.Application.RWAdmin.Common.Events
{
    /// <summary>
    /// These device events pass the affected RWUnit as the payload.
    /// </summary>
    public class DeviceSelectionEvent : CompositePresentationEvent<RWUnit> { }
    public class DeviceRMBEvent : CompositePresentationEvent<RWUnit> { }
    public class DeviceUpdateFWPatch : CompositePresentationEvent<RWUnit> { }
    public class DeviceUpdateFWVersion : CompositePresentationEvent<RWUnit> { }
    public class DeviceUpdateName : CompositePresentationEvent<RWUnit> { }
    public class DeviceGetStatus : CompositePresentationEvent<RWUnit> { }
    public class DeviceGetConfig : CompositePresentationEvent<RWUnit> { }
    public class IPGetConfig : CompositePresentationEvent<string> { }
    /// <summary>
    /// Declared as a separate type, so subscribers to IPGetConfig do not receive what is published
    /// here, even though the payload is also a string.
    /// </summary>
    public class IPGetConfigSilent : CompositePresentationEvent<string> { }
    public class OpenConfigurationEvent : CompositePresentationEvent<string> { }
    public class OpenUserGuideEvent : CompositePresentationEvent<string> { }
    /// <summary>
    /// An object payload leaves the content to the publisher, so subscribers must cast it to use
    /// it.
    /// </summary>
    public class WbPageSelectionEvent : CompositePresentationEvent<object> { }
    public class StartPuttySession : CompositePresentationEvent<string> { }
    public class StartBrowser : CompositePresentationEvent<object> { }
    public class SaveTreeView : CompositePresentationEvent<object> { }
    public class LoadTreeView : CompositePresentationEvent<object> { }
    public class ChangeTreeView : CompositePresentationEvent<string> { }
    /// <summary>
    /// Menu-driven events here and below carry ContextMenuCommandEventsArgs, so one argument type
    /// serves several operations.
    /// </summary>
    public class DownLoadLog : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class ViewApplicationLog : CompositePresentationEvent<string> { }
    public class SearchNetwork : CompositePresentationEvent<object> { }
    public class UpdatePartialConfigurations : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class Customize : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class Configure : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class Analytics : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class Firmware : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    /// <summary>
    /// A list payload lets one publication cover several units.
    /// </summary>
    public class UpdateRootPassword : CompositePresentationEvent<List<RWUnit>> { }
    public class AddDevicePassword : CompositePresentationEvent<Dictionary<string, string>> { }
    public class ResolveDuplicateDevice : CompositePresentationEvent<object> { }
    public class Reboot : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class Rebuild : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class SyncPcClock : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class PushConfiguration : CompositePresentationEvent<List<PushConfigArgs>> { }
    public class AddUnit : CompositePresentationEvent<object> { }
    public class SyncNTPClock : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    public class CertificateUpload : CompositePresentationEvent<ContextMenuCommandEventsArgs> { }
    /// <summary>
    /// Events with Dictionary&lt;string, string&gt; payloads pass key-value results. Each update
    /// kind is its own type, so a subscriber receives only the kinds it registered for.
    /// </summary>
    public class StatusUpdate : CompositePresentationEvent<Dictionary<string, string>> { }

    public class SignalComplete : CompositePresentationEvent<Dictionary<string, string>> { }
    public class RoomNameUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class ProtocolUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class FWVersionUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class FWPatchUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class MacAddressUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class SerialNumberUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class ConnectorUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class PWSecureUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class RWInitializationUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    public class RWCustomizationUpdate : CompositePresentationEvent<Dictionary<string, string>> { }
    /// <summary>
    /// This is the only event here with a value-type payload.
    /// </summary>
    public class UpdateProgress : CompositePresentationEvent<int> { }
    public class PropertyLoaded : CompositePresentationEvent<string> { }
}
