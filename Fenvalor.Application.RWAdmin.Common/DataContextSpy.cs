namespace Fenvalor.Application.RWAdmin.Common
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Held in a resource dictionary, this Freezable picks up the DataContext of the owning
    /// element, so bindings outside the visual tree can reach it.
    /// </summary>
    public class DataContextSpy : Freezable
    {
        public DataContextSpy()
        {
            // A binding with no path tracks the inherited DataContext itself.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding());
        }

        /// <summary>
        /// AddOwner reuses the inheriting DataContext property, so the value flows in from the
        /// owner.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty = FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextSpy));

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Freezable copies (Clone, resource lookups) start from a new spy, which binds itself to
        /// the DataContext again.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new DataContextSpy();
        }
    }
}
