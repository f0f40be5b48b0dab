/*
 * Declares event types for Prism's event aggregator, where each empty class serves only as a key:
 * GetEvent<T>() returns the shared instance for that type, and Publish hands its payload to every
 * subscriber.
 */
using Microsoft.Practices.Prism.Events;
using Fenvalor.Application.RWAdmin.Common.Events;

namespace Fenvalor.Application.RWAdmin.Common.Events
{
    /// <summary>
    /// Carries an RWUnit payload; every other event here carries an untyped object.
    /// </summary>
    public class RefreshPropertyEvent : CompositePresentationEvent<RWUnit> { }

    public class SearchNewDevice : CompositePresentationEvent<object> { }

    public class SearchCancel : CompositePresentationEvent<object> { }

    public class UpdateCancel : CompositePresentationEvent<object> { }

    public class SetIsSearchOnMenu : CompositePresentationEvent<object> { }

    public class SetIsSearchCancel : CompositePresentationEvent<object> { }

    public class SetIsUpdateOnPropertiesPage : CompositePresentationEvent<object> { }

    public class SetIsSearchOnPropertiesPage : CompositePresentationEvent<object> { }

    public class About : CompositePresentationEvent<object> {}
}
