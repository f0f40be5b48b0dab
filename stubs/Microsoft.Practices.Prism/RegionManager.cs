// Stand-in for Prism 4's RegionManager (the library is not served by any registry): the
// RegionName attached property names a region on a ContentControl; SetRegionManager gives a
// window's named regions to a region manager, and the control shows the region's active view.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection _regions = new RegionCollection();

        public IRegionCollection Regions
        {
            get { return _regions; }
        }

        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager));

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        /// <summary>
        /// Creates a region for every ContentControl under the root that has a RegionName.
        /// </summary>
        public static void SetRegionManager(DependencyObject root, RegionManager regionManager)
        {
            string name = GetRegionName(root);
            ContentControl host = root as ContentControl;
            if (!string.IsNullOrEmpty(name) && host != null)
            {
                Region region = new Region(name);
                region.ActiveViewChanged += view => host.Content = view;
                regionManager._regions.Add(region);
            }
            foreach (object child in LogicalTreeHelper.GetChildren(root))
            {
                DependencyObject element = child as DependencyObject;
                if (element != null)
                    SetRegionManager(element, regionManager);
            }
        }
    }
}
