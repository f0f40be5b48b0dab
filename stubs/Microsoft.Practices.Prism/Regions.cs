// Stand-in for Prism 4's Microsoft.Practices.Prism.Regions (the library is not served by any
// registry): a region holds the views (view models) added to it and shows the active one in the
// ContentControl that names it with the RegionManager.RegionName attached property.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }
        object ActiveView { get; }
        void Add(object view);
        void Activate(object view);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionViewRegistry
    {
    }

    public class RegionViewRegistry : IRegionViewRegistry
    {
    }

    public class Region : IRegion
    {
        private readonly List<object> _views = new List<object>();

        public Region(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public object ActiveView { get; private set; }

        public event Action<object> ActiveViewChanged;

        public void Add(object view)
        {
            // Adding a view that is already in the region just adds it a second time here, unlike
            // Prism, which throws.
            _views.Add(view);
        }

        public void Activate(object view)
        {
            if (!_views.Contains(view))
                throw new InvalidOperationException("The view is not in region " + Name + ".");
            ActiveView = view;
            if (ActiveViewChanged != null)
                ActiveViewChanged(view);
        }
    }

    public class RegionCollection : IRegionCollection
    {
        private readonly Dictionary<string, IRegion> _regions = new Dictionary<string, IRegion>();

        public IRegion this[string regionName]
        {
            get
            {
                IRegion region;
                if (!_regions.TryGetValue(regionName, out region))
                    throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");
                return region;
            }
        }

        public void Add(IRegion region)
        {
            // A region whose name is already taken replaces the old one here, unlike Prism, which
            // throws.
            _regions[region.Name] = region;
        }
    }
}
