/*
 * WPF value converters for the admin views. They turn device status names and firmware version
 * strings into brushes, produce a flashing text effect, wrap lists in sorted collection views,
 * decide which tree menu entries are enabled, and paint a highlight gradient for a flag. The
 * version brush compares against the release version cached by ConfigurationSettings. The sort
 * converter takes its sort text from an attached property stored in one static field. Every
 * ConvertBack throws, so these converters only work in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Fenvalor.Application.RWAdmin.Common.Converters
{

    /// <summary>
    /// Maps a status to a brush by comparing value.ToString() with DeviceStatus member names, so
    /// either the enum value or its name as a string matches.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Several colors are shifted: Blue gives DarkBlue, Orange gives DarkOrange,
                // LightRed gives MistyRose and Green gives GreenYellow. An unknown name gives
                // Black, and null gives White.
                if (Enum.DeviceStatus.Red.ToString() == value.ToString()) return Brushes.Red;
                else if (Enum.DeviceStatus.Black.ToString() == value.ToString()) return Brushes.Black;
                else if (Enum.DeviceStatus.Blue.ToString() == value.ToString()) return Brushes.DarkBlue;
                else if (Enum.DeviceStatus.Orange.ToString() == value.ToString()) return Brushes.DarkOrange;
                else if (Enum.DeviceStatus.Yellow.ToString() == value.ToString()) return Brushes.Yellow;
                else if (Enum.DeviceStatus.LightYellow.ToString() == value.ToString()) return Brushes.LightYellow;
                else if (Enum.DeviceStatus.LightRed.ToString() == value.ToString()) return Brushes.MistyRose;
                else if (Enum.DeviceStatus.White.ToString() == value.ToString()) return Brushes.White;
                else if (Enum.DeviceStatus.Green.ToString() == value.ToString()) return Brushes.GreenYellow;
                else if (Enum.DeviceStatus.Grey.ToString() == value.ToString()) return Brushes.Gray;
                else return Brushes.Black;
            }
            else
                return Brushes.White;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }

    /// <summary>
    /// Colors a device firmware version by comparing it, component by component, with the current
    /// release version. An older first or second component gives MistyRose, an older third gives
    /// Yellow and an older fourth gives PaleGoldenrod. A newer component gives GreenYellow, and an
    /// equal or blank version gives White.
    /// </summary>
    public class VersionToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Passing false reuses the cached release version, which is loaded only when the
                // cache is empty.
                string currentVersion = ConfigurationSettings.GetCurrentReleaseVersion(false);

                string[] _currentVersion, _deviceVersion , _s;

                // Only the text before the first comma of the release version is used, and Split
                // always returns at least one element, so _s is set below.
                _currentVersion     = currentVersion.Split(',');
                _deviceVersion      = ((string)value).Split('.');

                _s = null;

                // valor " "
                if (_deviceVersion.Length == 1 && _deviceVersion[0].Length == 0)
                {
                    return Brushes.White;
                }

                if (_currentVersion.Length != 0) _s = _currentVersion[0].Split('.');
                
                // The loop runs over the release version's components, and missing or empty device
                // components count as 0. Example: device "2.1" compares as 2.1.0 against release
                // 2.1.0.
                for (int i = 0; i < _s.Length; i++)
                {
                    string _deviceValue;

                    if (!(i < _deviceVersion.Length))
                    {
                        _deviceValue = "0";
                    }
                    else
                    {

                        if (_deviceVersion[i].Length == 0)
                        {
                            _deviceValue = "0";
                        }
                        else
                        {
                            _deviceValue = _deviceVersion[i];
                        }

                    }
                    

                    // Example: release 2.1.5 against device 2.1.3 is equal at indexes 0 and 1 and
                    // larger at index 2, giving Yellow. When the release is larger at index 4 or
                    // beyond, no case matches and the loop moves on.
                    if (System.Convert.ToInt16(_s[i]) > System.Convert.ToInt16(_deviceValue))
                    {
                        switch(i)
                        {
                            case 0:
                            case 1:
                                return Brushes.MistyRose;
                            case 2:
                                return Brushes.Yellow;
                            case 3:
                                return Brushes.PaleGoldenrod;
                        }
                    }
                    else if (System.Convert.ToInt16(_s[i]) < System.Convert.ToInt16(_deviceValue))
                    {
                        return Brushes.GreenYellow;
                    }
                }

                if (_deviceVersion.Length > _s.Length) return Brushes.GreenYellow;

                return Brushes.White;
            }
            catch
            {
                // Each of these lands here and gives White: a non-string value, a non-numeric
                // component, a number outside the Int16 range, or an empty release version
                // (Convert.ToInt16 of an empty string).
                return Brushes.White;
            }
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Ignores the bound value and returns a text effect whose foreground flashes between white and
    /// black across the whole text.
    /// </summary>
    public class VersionToEffectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // 100000 ticks is 10 ms per half cycle; AutoReverse and Forever keep it
                // alternating.
                System.Windows.Media.Animation.ColorAnimation animation = new System.Windows.Media.Animation.ColorAnimation(System.Windows.Media.Colors.White, System.Windows.Media.Colors.Black, new TimeSpan(100000));
                animation.AutoReverse = true;
                animation.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;

                SolidColorBrush brush = new SolidColorBrush(Colors.Black);
                // A new animated brush is created on every conversion, so each bound element gets
                // its own animation.
                brush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
                
                // A PositionCount of Int32.MaxValue covers the whole text from the first
                // character.
                return new TextEffect() { Foreground = brush, PositionStart = 0, PositionCount = Int32.MaxValue };
            }
            catch
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Wraps a list in a ListCollectionView and gives the current sort text to UniversalComparer as
    /// its custom sort.
    /// </summary>
    public class SortViewConverter : IValueConverter
    {
        /// <summary>
        /// Setting the attached BindableSource on any element overwrites the static sort text used
        /// by every SortViewConverter instance.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
         DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(SortViewConverter),
         new UIPropertyMetadata(null, BindableSourcePropertyChanged));


        /// <summary>
        /// Static, so the SortProperty setter and the attached property's change callback share one
        /// value across all instances, and the last write wins; it starts as "Name ASC".
        /// </summary>
        private static string _SortProperty = "Name ASC";
        public string SortProperty
        {
            get { return _SortProperty; }
            set { _SortProperty = value; }
        }

        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-string new value stores null, which Convert treats as no sorting.
            _SortProperty = e.NewValue as string;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    // A ListCollectionView sorts its own view of the list; the list itself keeps
                    // its order.
                    System.Collections.IList list = value as System.Collections.IList;

                    ListCollectionView view = new ListCollectionView(list);
                    // An empty list comes back as an unsorted view, and a non-empty one gets a
                    // custom sort only when the sort text is non-empty.
                    if (view.Count > 0)
                    {
                        string sortProperty = SortProperty ?? String.Empty;

                        if (sortProperty.Length > 0)
                        {
                            view.CustomSort = new UniversalComparer(sortProperty);
                        }
                    }
                    return view;
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to RWExceptionHandler and the binding receives null; a null value
                // also gives null.
                RWExceptionHandler.HandleException(ex);
                return null;
            }

            return null;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Decides whether a tree menu entry is enabled from four bound values. values[0] is the node
    /// type and values[1] the level as a number. values[2] is a flag that enables extra levels when
    /// false. values[3] is a flag that gates the long level lists for groups and subgroups.
    /// </summary>
    public class MenuIsEnabledConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset node type returns false. values[2] and values[3] are cast to bool, so they
            // must be booleans whenever they are read.
            if (values[0] != System.Windows.DependencyProperty.UnsetValue)
            {
                // Example: a group at level IsUnitLog with values[3] true returns true; with
                // values[3] false it falls through to the FTP and employee checks and then to
                // false.
                if ((Enum.TreeNodeType)values[0] == Enum.TreeNodeType.IsGroup)
                {
                    if ((bool)values[3])
                    {
                        if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitFW ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitLog ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitOcc ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitTemp ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitLog ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.Calendar ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitGrossUsage ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitReset ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitVersionDetail ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.RevisionSetting ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.DRevisionDetails ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.URevisionDetails ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitFirmwareList ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsDefaultSettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsIndividualSettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitStatistics ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivitySummary ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivityPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitParameters ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitUSge)
                            return true;
                    }
                    // This check, the subgroup IsFTP check and the subgroup level list return
                    // Visibility.Visible rather than true, so the target receives a Visibility
                    // value in those cases.
                    if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsFTP)
                        return Visibility.Visible;

                    // Empleados 2K Requirement
                    if (!(bool)values[2])
                    {
                        if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsEmployeeList ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsEmployeeRemovePending)
                            return true;
                    }
                }

                // The node-type blocks test different enum values, so at most one of them runs for
                // a given node.
                if ((Enum.TreeNodeType)values[0] == Enum.TreeNodeType.IsSubGroup)
                {
                    if ((bool)values[3])
                    {
                        if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitFW ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitLog ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitOcc ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitTemp ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitLog ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.Calendar ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitGrossUsage ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitVersionDetail ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.RevisionSetting ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitReset ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.DRevisionDetails ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.URevisionDetails ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitFirmwareList ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsDefaultSettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsIndividualSettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitStatistics ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivitySummary ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivityPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitParameters ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitUSge)
                            return Visibility.Visible;
                    }
                    if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsFTP)
                        return Visibility.Visible;

                    // Empleados 2K Requirement
                    if (!(bool)values[2])
                    {
                        // Unlike groups, subgroups do not enable IsEmployeeList here.
                        if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsEmployeeRemovePending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitPending)
                            return true;
                    }
                }

                // Units accept the first level list whatever the flags hold; the second list needs
                // values[2] false. Example: IsUnitRestart on a unit returns true only when
                // values[2] is false.
                if ((Enum.TreeNodeType)values[0] == Enum.TreeNodeType.IsUnit)
                {
                    // Con estos cuates siempre permitimos la entrada
                    if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsFTP ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsEmployeeList ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsEmployeeRemovePending ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitFW ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitOcc ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitTemp ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitLog ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitVersionDetail ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.RevisionSetting ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.Calendar ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitPending ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitGrossUsage ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitPending ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitReset ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.DRevisionDetails ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.URevisionDetails ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.UnitFirmwareList ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsDefaultSettings ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsIndividualSettings ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitStatistics ||
                        System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivitySummary ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivityPending ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitParameters ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitUSge) return true;

                    // Empleados 2K Requirement
                    if (!(bool)values[2])
                    {
                        if (System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitEditAll ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivity ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitSettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitRemote ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitCopy ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitOCCCopyTo ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitActivateNow ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitDiscard ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitRestart ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitRestore ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitOCCRestoreFrom ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitSiteSettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsUnitDisocverySettings ||
                            System.Convert.ToInt32(values[1]) == (int)Enum.TreeNodeLevels.IsLoginRequired) return true;
                    }
                }

            }

            // Any type or level not matched above, including every node type other than the three
            // checked, gives false.
            return false;
        }

        public object[] ConvertBack(object value,
                                  Type[] targetTypes,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Paints a true flag with a three-stop turquoise gradient that passes through mint cream at
    /// offset 0.567, and false with Transparent; a non-bool value throws on the cast.
    /// </summary>
    public class ConverterToColor : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targeTtype, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return new LinearGradientBrush { GradientStops = { new GradientStop(Colors.MediumTurquoise, 0), new GradientStop(Colors.MintCream, 0.567), new GradientStop(Colors.PaleTurquoise, 1) } };
            }
            else
            {
                return Brushes.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
