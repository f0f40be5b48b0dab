/*
 * Drives three drop-down lists on an analytics page. Each list's Initialized handler fills it with
 * fixed labels and selects the first one. Each SelectionChanged handler copies the chosen label
 * into a matching companion element (ReportTypeValue, HoursSpanValue or RangeTypeValue). Choosing
 * a range also turns the two date pickers on only for "Custom". Every handler body sits in an
 * empty catch, so a failure leaves the controls as they were and shows no message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels;
using Unity;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for AnalyticsView.xaml
    /// </summary>
    public partial class AnalyticsView : UserControl
    {
        public AnalyticsView()
        {
            InitializeComponent();
        }

        private void ReportType_SelectionChanged(object sender,
                            SelectionChangedEventArgs e)
        {
            try
            {
                // Setting SelectedIndex inside an Initialized handler raises this event while
                // InitializeComponent is still running, when the companion element may not be
                // assigned yet; this check skips the copy in that case.
                if (ReportTypeValue != null)
                {
                    // With plain string items and no SelectedValuePath, SelectedValue is the
                    // chosen string itself, for example "Attendees"; a null selection makes
                    // ToString throw, and the empty catch absorbs that.
                    ReportTypeValue.Text = ReportType.SelectedValue.ToString();
                }
            }
            catch {};
        }

        private void ReportType_Initialized(object sender, EventArgs e)
        {
            try
            {
                // The order of these Add calls fixes each label's index, and whatever is added
                // first becomes the default selected below.
                ReportType.Items.Add("Daily Utilization");
                ReportType.Items.Add("Utilization Over Time");
                ReportType.Items.Add("Meeting Length Over Time");
                ReportType.Items.Add("Impromptu (Use-Now) Meetings");
                ReportType.Items.Add("No-show Meetings");
                ReportType.Items.Add("Attendees");
		
                // Going from no selection to index 0 raises SelectionChanged, which fills
                // ReportTypeValue if that element already exists.
                ReportType.SelectedIndex = 0;
                ReportType.Text = ReportType.Items [0].ToString ();
            }
            catch { }
        }

        private void HoursSpan_SelectionChanged(object sender,
                            SelectionChangedEventArgs e)
        {
            AnalyticsViewModel viewModel =
                (AnalyticsViewModel)this.DataContext;
            try
            {
                if (HoursSpanValue != null)
                {
                    HoursSpanValue.Text = HoursSpan.SelectedValue.ToString();
                }
            }
            catch { };
        }

        private void HoursSpan_Initialized(object sender, EventArgs e)
        {
            try
            {
                HoursSpan.Items.Add("6:00am to 6:00pm");
                HoursSpan.Items.Add("All 24 hours");

                HoursSpan.SelectedIndex = 0;
                HoursSpan.Text = HoursSpan.Items [0].ToString ();
            }
            catch {}
        }

        private void RangeType_SelectionChanged(object sender, 
                            SelectionChangedEventArgs e)
        {
            AnalyticsViewModel viewModel =
                (AnalyticsViewModel)this.DataContext;
            try
            {
                if (RangeTypeValue != null)
                {
                    RangeTypeValue.Text = RangeType.SelectedValue.ToString();

                    // Disable the custom date
                    if (RangeStartPicker != null && RangeEndPicker != null)
                    {
                        // Both pickers are disabled first and re-enabled only on an exact,
                        // case-sensitive match with "Custom", so picking "One Week Span" or any
                        // other label leaves them off.
                        RangeStartPicker.IsEnabled = false;
                        RangeEndPicker.IsEnabled = false;
                        // This label must stay identical to the one added in
                        // RangeType_Initialized, or the pickers can never be enabled.
                        if (RangeTypeValue.Text.Equals("Custom"))
                        {
                            RangeStartPicker.IsEnabled = true;
                            RangeEndPicker.IsEnabled = true;
                        }
                    }
                }
            }
            catch { };
        }

        private void RangeType_Initialized(object sender, EventArgs e)
        {
            try
            {
                RangeType.Items.Add("12 Month Span");
                RangeType.Items.Add("4 Week Span");
                RangeType.Items.Add("One Week Span");
                RangeType.Items.Add("One Day Span");
                RangeType.Items.Add("Custom");
                RangeType.Items.Add("One Week Ahead");
                RangeType.Items.Add("4 Weeks Ahead");

                // With "12 Month Span" selected by default, the resulting SelectionChanged leaves
                // the date pickers disabled if they exist by then.
                RangeType.SelectedIndex = 0;
                RangeType.Text = RangeType.Items [0].ToString ();
            }
            catch { }
        }

        private void NameList_Initialized (object sender, EventArgs e)
        {
            try
            {
            }
            catch { }
        }

        private void WorkDays_Checked (object sender, RoutedEventArgs e)
        {
            AnalyticsViewModel viewModel =
                (AnalyticsViewModel)this.DataContext;
            try
            {
            }
            catch {};
        }

        private void AllDays_Checked (object sender, RoutedEventArgs e)
        {
            AnalyticsViewModel viewModel =
                (AnalyticsViewModel)this.DataContext;
        }
    }
}
