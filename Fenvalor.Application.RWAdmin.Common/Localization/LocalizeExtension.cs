/*
 * WPF markup extension that looks up a resource by Key, optionally formats it, and keeps weak
 * references to its targets so LocalizationManager can push a new value after a culture change.
 * ProvideValue registers the extension with the manager for TargetAssembly, and UpdateTargetValue,
 * called from that manager, re-reads the value and writes it to each target still alive. The weak
 * references keep registered extensions from holding their elements alive, and IsAlive lets the
 * manager purge extensions whose targets are gone.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Reflection;

namespace Fenvalor.Application.RWAdmin.Common.Localization
{
    /// <summary>
    /// Key is both the content property and the constructor argument, so the extension can be
    /// written with the key alone.
    /// </summary>
    [ContentProperty("Key")]
    [MarkupExtensionReturnType(typeof(object))]
    public class LocalizeExtension : MarkupExtension
    {
        [ConstructorArgument("key")]
        public string Key { get; set; }
        public string Format { get; set; }

        private DependencyProperty _targetProperty;
        private WeakReference _targetObject;//for single target
        private List<WeakReference> _targetObjects;//for multiple targets

        public virtual Assembly TargetAssembly { get; set; }

        public LocalizeExtension() { }

        public LocalizeExtension(string key)
        {
            Key = key;
        }

        /// <summary>
        /// True when the single target, or at least one of the multiple targets, has not been
        /// collected.
        /// </summary>
        internal bool IsAlive
        {
            get
            {
                if (_targetObjects != null)
                {
                    foreach (WeakReference wr in _targetObjects)
                    {
                        if (wr.IsAlive) { return true; }
                    }
                    return false;
                }
                else
                {
                    return _targetObject.IsAlive;
                }
            }
        }

        /// <summary>
        /// Follows Parent links up to the topmost element; the cast assumes every logical parent is
        /// a FrameworkElement.
        /// </summary>
        private FrameworkElement GetRootControl(FrameworkElement pControl)
        {
            FrameworkElement lParent = pControl;
            while (lParent.Parent != null)
            {
                lParent = ((FrameworkElement)lParent.Parent);
            }
            return lParent;
        }

        /// <summary>
        /// Sets TargetAssembly to the assembly declaring the type of the target's root element.
        /// </summary>
        private void SetAssembly(IProvideValueTarget service)
        {
            FrameworkElement _element = service.TargetObject as FrameworkElement;

            FrameworkElement _rootElement = GetRootControl(_element);

            Assembly _procAssembly = _rootElement.GetType().Assembly;

            TargetAssembly = _procAssembly;
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            

            IProvideValueTarget service = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            if (service != null)
            {
                _targetProperty = service.TargetProperty as DependencyProperty;
                if (_targetProperty != null)
                {
                    if (service.TargetObject is DependencyObject)
                    {
                        var target = new WeakReference(service.TargetObject);

                        if (_targetObjects != null)
                        {
                            // Registers only on the first real target, so one extension appears
                            // once in the manager's list however many targets it serves.
                            if (_targetObjects.Count == 0)
                            {
                                LocalizationManager.GetLocalizationManager(TargetAssembly).AddLocalization(this);
                            }
                            _targetObjects.Add(target);
                        }
                        else
                        {
                            _targetObject = target;

                            // Extensions are registered once, against the manager
                            // for the current TargetAssembly.
                            LocalizationManager.GetLocalizationManager(TargetAssembly).AddLocalization(this);
                        }
                    }
                    else
                    {
                        // When the target is not a DependencyObject, as inside a template,
                        // returning the extension itself makes WPF call ProvideValue again for
                        // each real target; the list created here sends those later calls down the
                        // multiple-target path.
                        _targetObjects = new List<WeakReference>();
                        return this;
                    }
                }
            }

            // Also reached when no target service or no dependency property is available; the
            // value is then returned once and never refreshed.
            return GetValue(Key, Format);
        }

        internal void UpdateTargetValue()
        {
            DependencyProperty property = _targetProperty;
            if (property != null)
            {
                DependencyObject target;
                // The single-target field takes precedence; collected targets are skipped
                // silently.
                if (_targetObject != null)
                {
                    target = _targetObject.Target as DependencyObject;
                    if (target != null)
                    {
                        target.SetValue(property, GetValue(Key, Format));
                    }
                }
                else if (_targetObjects != null)
                {
                    foreach (WeakReference wr in _targetObjects)
                    {
                        target = wr.Target as DependencyObject;
                        if (target != null)
                        {
                            target.SetValue(property, GetValue(Key, Format));
                        }
                    }
                }
            }
        }

        private object GetValue(string key, string format)
        {
            ///Allows nulls
            if (string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            // The manager is resolved on each call, so the lookup uses whatever TargetAssembly
            // holds at that moment.
            ResourceManager rm = LocalizationManager.GetLocalizationManager(TargetAssembly).ResourceManager;

            object value;

            try
            {
                // if localized key missing then show [Resource: key] 
                value = rm != null ? rm.GetObject(key) ?? "[Resource: " + key + "]" : string.Empty;
            }
            catch
            {
                // Any exception from the lookup yields the same placeholder as a missing key.
                value = "[Resource: " + key + "]";
            }

            //if no format string is provided
            if (string.IsNullOrEmpty(format))
            {
                // Without Format the raw resource object is returned, which need not be a string;
                // with Format "Copies: {0}" and a value of 3 the result is the string "Copies: 3".
                return value;
            }
            //if the value needs format then return as where value is a nested extrension of a string.
            return string.Format(format, value);
        }

    }
}
