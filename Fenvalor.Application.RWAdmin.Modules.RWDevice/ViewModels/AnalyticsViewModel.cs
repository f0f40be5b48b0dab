/*
 * Turns per-unit meeting records from RWMeetings into chart images for a dialog. The setters for
 * report type, date range, hour span and the twenty per-unit check boxes call CalculateDataSeries
 * to fill GlobalDataSet, then GenerateChart to draw it with System.Drawing into the bound
 * BitmapSource. The Daily Utilization report counts 145 time-of-day slots per unit over the
 * selected dates. The other reports fill 13 monthly buckets over the year before today. While
 * bManipulating is set, setters skip their own recompute, so a batch of changes ends in a single
 * one. Each unit is tied to its series, color, name and check box by its position in
 * MeetingsForAllRWs.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// Defines the <see cref="AnalyticsViewModel" />.
    /// </summary>
    public partial class AnalyticsViewModel : BaseViewModel, IDisposable
    {
        #region Fields // ( Private Variables )
        /// <summary>
        /// Defines the dialogService.
        /// </summary>
        private IDialogService _dialogService;

        /// <summary>
        /// Defines the container.
        /// </summary>
        private IUnityContainer _container;

        /// <summary>
        /// Defines the _loogingService.
        /// </summary>
        private ILoggingService _loogingService;

        /// <summary>
        /// Defines the logger.
        /// </summary>
        private EnterpriseLibLoggerAdapter _logger;

        /// <summary>
        /// Defines the _DevicePassWordService.
        /// </summary>
        private IDevicePassWordService _DevicePassWordService;

        /// <summary>
        /// Defines the _eventAggregator.
        /// </summary>
        private static IEventAggregator _eventAggregator;

        /// <summary>
        /// Defines the bManipulating.
        /// </summary>
        private bool bManipulating;

        /// <summary>
        /// Defines the _bUseWorkDays.
        /// </summary>
        private bool _bUseWorkDays;

        /// <summary>
        /// Defines the _bUseAllDays.
        /// </summary>
        private bool _bUseAllDays;

        /// <summary>
        /// Defines the _Chart.
        /// </summary>
        private BitmapSource _Chart;

        /// <summary>
        /// Defines the _RWNames.
        /// </summary>
        private ObservableCollection<string> _RWNames;

        /// <summary>
        /// Defines the _RWActive.
        /// </summary>
        private List<Boolean> _RWActive;

        /// <summary>
        /// Defines the _RWEnabled.
        /// </summary>
        private List<Boolean> _RWEnabled;

        /// <summary>
        /// Defines the _RWEnabled0.
        /// </summary>
        private bool _RWEnabled0;

        /// <summary>
        /// Defines the _RWEnabled1.
        /// </summary>
        private bool _RWEnabled1;

        /// <summary>
        /// Defines the _RWEnabled2.
        /// </summary>
        private bool _RWEnabled2;

        /// <summary>
        /// Defines the _RWEnabled3.
        /// </summary>
        private bool _RWEnabled3;

        /// <summary>
        /// Defines the _RWEnabled4.
        /// </summary>
        private bool _RWEnabled4;

        /// <summary>
        /// Defines the _RWEnabled5.
        /// </summary>
        private bool _RWEnabled5;

        /// <summary>
        /// Defines the _RWEnabled6.
        /// </summary>
        private bool _RWEnabled6;

        /// <summary>
        /// Defines the _RWEnabled7.
        /// </summary>
        private bool _RWEnabled7;

        /// <summary>
        /// Defines the _RWEnabled8.
        /// </summary>
        private bool _RWEnabled8;

        /// <summary>
        /// Defines the _RWEnabled9.
        /// </summary>
        private bool _RWEnabled9;

        /// <summary>
        /// Defines the _RWEnabled10.
        /// </summary>
        private bool _RWEnabled10;

        /// <summary>
        /// Defines the _RWEnabled11.
        /// </summary>
        private bool _RWEnabled11;

        /// <summary>
        /// Defines the _RWEnabled12.
        /// </summary>
        private bool _RWEnabled12;

        /// <summary>
        /// Defines the _RWEnabled13.
        /// </summary>
        private bool _RWEnabled13;

        /// <summary>
        /// Defines the _RWEnabled14.
        /// </summary>
        private bool _RWEnabled14;

        /// <summary>
        /// Defines the _RWEnabled15.
        /// </summary>
        private bool _RWEnabled15;

        /// <summary>
        /// Defines the _RWEnabled16.
        /// </summary>
        private bool _RWEnabled16;

        /// <summary>
        /// Defines the _RWEnabled17.
        /// </summary>
        private bool _RWEnabled17;

        /// <summary>
        /// Defines the _RWEnabled18.
        /// </summary>
        private bool _RWEnabled18;

        /// <summary>
        /// Defines the _RWEnabled19.
        /// </summary>
        private bool _RWEnabled19;

        /// <summary>
        /// Defines the _RWColors.
        /// </summary>
        private List<string> _RWColors;

        /// <summary>
        /// Defines the RWChartColors.
        /// </summary>
        private List<Color> RWChartColors;

        /// <summary>
        /// Defines the _RWMeetings.
        /// </summary>
        private RWGroupMeetings _RWMeetings;

        /// <summary>
        /// Defines the _RangeStartDate.
        /// </summary>
        private string _RangeStartDate;

        /// <summary>
        /// Defines the _RangeEndDate.
        /// </summary>
        private string _RangeEndDate;

        /// <summary>
        /// Defines the _SelectedStartDate.
        /// </summary>
        private string _SelectedStartDate;

        /// <summary>
        /// Defines the _SelectedEndDate.
        /// </summary>
        private string _SelectedEndDate;

        /// <summary>
        /// Defines the _bEnableDateRangeOptions.
        /// </summary>
        private bool _bEnableDateRangeOptions;

        /// <summary>
        /// Defines the _report_type.
        /// </summary>
        private string _report_type;

        /// <summary>
        /// Defines the _range_type.
        /// </summary>
        private string _range_type;

        /// <summary>
        /// Defines the StartHour.
        /// </summary>
        private int StartHour;

        /// <summary>
        /// Defines the TotalHours.
        /// </summary>
        private int TotalHours;

        /// <summary>
        /// Defines the _hours_span.
        /// </summary>
        private string _hours_span;

        /// <summary>
        /// Defines the _chart_title.
        /// </summary>
        private string _chart_title;

        /// <summary>
        /// Defines the GlobalDataSet.
        /// </summary>
        private DataSet GlobalDataSet;

        /// <summary>
        /// Defines the _DialogOperation.
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;
        #endregion

        #region Properties //  (Binding Variables )

        /// <summary>
        /// Gets or sets the IOK.
        /// </summary>
        public DelegateCommand IOK { get; set; }

        /// <summary>
        /// Gets or sets the ICancel.
        /// </summary>
        public DelegateCommand ICancel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether bUseWorkDays.
        /// </summary>
        public bool bUseWorkDays
        {
            get { return _bUseWorkDays; }
            set
            {
                // The work-day choice only changes the divisor in GetNumberOfDaysToConsider, so
                // the title and chart are rebuilt without recomputing the series.
                // GetNumberOfDaysToConsider reads this flag, while GenerateChartTitle reads
                // bUseAllDays instead, so the two flags are stored separately. This setter raises
                // no change notification of its own.
                _bUseWorkDays = value;

                chart_title = GenerateChartTitle();
                Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bUseAllDays.
        /// </summary>
        public bool bUseAllDays
        {
            get { return _bUseAllDays; }
            set
            {
                // Only GenerateChartTitle reads this flag, to choose between the "All Days" and
                // "only Work Days" wording. The chart is redrawn too, but its day count follows
                // bUseWorkDays, not this value.
                _bUseAllDays = value;

                chart_title = GenerateChartTitle();
                Chart = GenerateChart();
            }
        }


        /// <summary>
        /// Defines the CHART.
        /// </summary>
        private const string CHART = "Chart";

        /// <summary>
        /// Gets or sets the Chart.
        /// </summary>
        public BitmapSource Chart
        {
            get { return _Chart; }
            // Notifies under the name held in CHART, so the bound image refreshes each time a
            // GenerateChart result is assigned, including a null returned after a failed render.
            set { SetPropertyValue(ref _Chart, value, CHART); }
        }

        /// <summary>
        /// Gets or sets the RWNames.
        /// </summary>
        public ObservableCollection<string> RWNames
        {
            get { return _RWNames; }
            // The whole collection is replaced only through this setter. The drawing methods also
            // write unit names into it by position, which raises item-level collection changes
            // rather than this property's notification.
            set { SetPropertyValue(ref _RWNames, value, "RWNames"); }
        }

        /// <summary>
        /// Gets or sets the RWActive.
        /// </summary>
        public List<Boolean> RWActive
        {
            get { return _RWActive; }
            // A plain list with no notification. The constructor marks only position 0 as active,
            // and each drawing pass sets the flag to true for every unit position it reaches.
            set { _RWActive = value; }
        }

        /// <summary>
        /// Gets or sets the RWEnabled.
        /// </summary>
        public List<Boolean> RWEnabled
        {
            get { return _RWEnabled; }
            set { _RWEnabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled0.
        /// </summary>
        public bool RWEnabled0
        {
            get { return _RWEnabled0; }
            set
            {
                SetPropertyValue(ref _RWEnabled0, value, "RWEnabled0");

                // A check box change only redraws. The series for every unit are already in
                // GlobalDataSet, and bIsEnabled decides at draw time which of them get a line.
                // This unit is position 0 in MeetingsForAllRWs and is drawn in Green. CheckAll and
                // UncheckAll hold bManipulating so that this redraw is skipped during their batch.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled1.
        /// </summary>
        public bool RWEnabled1
        {
            get { return _RWEnabled1; }
            set
            {
                SetPropertyValue(ref _RWEnabled1, value, "RWEnabled1");

                // Position 1, read through bIsEnabled(1) and drawn in Blue. Like the other check
                // boxes, it redraws without recomputing unless a batch holds bManipulating.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled2.
        /// </summary>
        public bool RWEnabled2
        {
            get { return _RWEnabled2; }
            set
            {
                SetPropertyValue(ref _RWEnabled2, value, "RWEnabled2");

                // Position 2, read through bIsEnabled(2), drawn in Red; toggling it redraws the
                // chart from the existing series.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled3.
        /// </summary>
        public bool RWEnabled3
        {
            get { return _RWEnabled3; }
            set
            {
                SetPropertyValue(ref _RWEnabled3, value, "RWEnabled3");

                // Position 3, read through bIsEnabled(3), drawn in Purple; only the drawing
                // changes, GlobalDataSet is left as computed.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled4.
        /// </summary>
        public bool RWEnabled4
        {
            get { return _RWEnabled4; }
            set
            {
                SetPropertyValue(ref _RWEnabled4, value, "RWEnabled4");

                // Position 4, read through bIsEnabled(4), drawn in Black; same redraw-only rule as
                // RWEnabled0.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled5.
        /// </summary>
        public bool RWEnabled5
        {
            get { return _RWEnabled5; }
            set
            {
                SetPropertyValue(ref _RWEnabled5, value, "RWEnabled5");

                // Position 5, read through bIsEnabled(5), drawn in Orange; skipped while
                // bManipulating is set by a batch.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled6.
        /// </summary>
        public bool RWEnabled6
        {
            get { return _RWEnabled6; }
            set
            {
                SetPropertyValue(ref _RWEnabled6, value, "RWEnabled6");

                // Position 6, read through bIsEnabled(6), drawn in Olive; the flag also decides
                // whether this unit's row appears in the CSV export.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled7.
        /// </summary>
        public bool RWEnabled7
        {
            get { return _RWEnabled7; }
            set
            {
                SetPropertyValue(ref _RWEnabled7, value, "RWEnabled7");

                // Position 7, read through bIsEnabled(7), drawn in Aquamarine; its legend entry in
                // print images sits seven twentieths down the plot.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled8.
        /// </summary>
        public bool RWEnabled8
        {
            get { return _RWEnabled8; }
            set
            {
                SetPropertyValue(ref _RWEnabled8, value, "RWEnabled8");

                // Position 8, read through bIsEnabled(8), drawn in Brown; redraw only, no
                // recompute.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled9.
        /// </summary>
        public bool RWEnabled9
        {
            get { return _RWEnabled9; }
            set
            {
                SetPropertyValue(ref _RWEnabled9, value, "RWEnabled9");

                // Position 9, read through bIsEnabled(9), drawn in Cyan; same pattern as the other
                // check boxes.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled10.
        /// </summary>
        public bool RWEnabled10
        {
            get { return _RWEnabled10; }
            set
            {
                SetPropertyValue(ref _RWEnabled10, value, "RWEnabled10");

                // Position 10, read through bIsEnabled(10), drawn in DarkGoldenrod; redraw only,
                // skipped during batches.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled11.
        /// </summary>
        public bool RWEnabled11
        {
            get { return _RWEnabled11; }
            set
            {
                SetPropertyValue(ref _RWEnabled11, value, "RWEnabled11");

                // Position 11, read through bIsEnabled(11), drawn in Fuchsia; controls both the
                // line and the exported row.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled12.
        /// </summary>
        public bool RWEnabled12
        {
            get { return _RWEnabled12; }
            set
            {
                SetPropertyValue(ref _RWEnabled12, value, "RWEnabled12");

                // Position 12, read through bIsEnabled(12), drawn in Gold; redraw only.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled13.
        /// </summary>
        public bool RWEnabled13
        {
            get { return _RWEnabled13; }
            set
            {
                SetPropertyValue(ref _RWEnabled13, value, "RWEnabled13");

                // Position 13, read through bIsEnabled(13), drawn in HotPink; redraw only.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled14.
        /// </summary>
        public bool RWEnabled14
        {
            get { return _RWEnabled14; }
            set
            {
                SetPropertyValue(ref _RWEnabled14, value, "RWEnabled14");

                // Position 14, read through bIsEnabled(14), drawn in Indigo; redraw only.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled15.
        /// </summary>
        public bool RWEnabled15
        {
            get { return _RWEnabled15; }
            set
            {
                SetPropertyValue(ref _RWEnabled15, value, "RWEnabled15");

                // Position 15, read through bIsEnabled(15), drawn in Khaki; redraw only.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled16.
        /// </summary>
        public bool RWEnabled16
        {
            get { return _RWEnabled16; }
            set
            {
                SetPropertyValue(ref _RWEnabled16, value, "RWEnabled16");

                // Position 16, read through bIsEnabled(16), drawn in LightBlue; redraw only.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled17.
        /// </summary>
        public bool RWEnabled17
        {
            get { return _RWEnabled17; }
            set
            {
                SetPropertyValue(ref _RWEnabled17, value, "RWEnabled17");

                // Position 17, read through bIsEnabled(17), drawn in MediumSpringGreen; redraw
                // only.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled18.
        /// </summary>
        public bool RWEnabled18
        {
            get { return _RWEnabled18; }
            set
            {
                SetPropertyValue(ref _RWEnabled18, value, "RWEnabled18");

                // Position 18, read through bIsEnabled(18), drawn in PaleTurquoise. This is the
                // last flag CheckAll and UncheckAll set while still holding bManipulating.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether RWEnabled19.
        /// </summary>
        public bool RWEnabled19
        {
            get { return _RWEnabled19; }
            set
            {
                SetPropertyValue(ref _RWEnabled19, value, "RWEnabled19");

                // Position 19, the highest index bIsEnabled knows, drawn in Salmon. CheckAll and
                // UncheckAll assign this one after clearing bManipulating, so its redraw is the
                // single one for the whole batch.
                if (!bManipulating)
                    Chart = GenerateChart();
            }
        }

        /// <summary>
        /// Gets or sets the RWColors.
        /// </summary>
        public List<string> RWColors
        {
            get { return _RWColors; }
            set { _RWColors = value; }
        }

        /// <summary>
        /// Gets or sets the RWMeetings.
        /// </summary>
        public RWGroupMeetings RWMeetings
        {
            get { return _RWMeetings; }
            set { _RWMeetings = value; }
        }

        /// <summary>
        /// Gets or sets the RangeStartDate.
        /// </summary>
        public string RangeStartDate
        {
            get { return _RangeStartDate; }
            set { SetPropertyValue(ref _RangeStartDate, value, "RangeStartDate"); }
        }

        /// <summary>
        /// Gets or sets the RangeEndDate.
        /// </summary>
        public string RangeEndDate
        {
            get { return _RangeEndDate; }
            set { SetPropertyValue(ref _RangeEndDate, value, "RangeEndDate"); }
        }

        /// <summary>
        /// Gets or sets the SelectedStartDate.
        /// </summary>
        public string SelectedStartDate
        {
            get { return _SelectedStartDate; }
            set
            {
                SetPropertyValue(ref _SelectedStartDate, value, "SelectedStartDate");
                // Only a Custom range on the daily report recomputes here. The fixed spans set
                // both ends through range_type or the jump commands, which hold bManipulating and
                // recompute once after both dates are in place. The monthly reports take their
                // window from the current date, not from the selected dates.
                if (range_type.Equals("Custom") && report_type.Equals("Daily Utilization") && !bManipulating)
                {
                    CalculateDataSeries();
                    Chart = GenerateChart();
                    chart_title = GenerateChartTitle();
                }
            }
        }

        /// <summary>
        /// Gets or sets the SelectedEndDate.
        /// </summary>
        public string SelectedEndDate
        {
            get { return _SelectedEndDate; }
            set
            {
                SetPropertyValue(ref _SelectedEndDate, value, "SelectedEndDate");
                // Same rule as SelectedStartDate. Editing either end of a Custom daily range
                // recomputes the series, chart and title at once, so the other date string must
                // already parse as a date.
                if (range_type.Equals("Custom") && report_type.Equals("Daily Utilization") && !bManipulating)
                {
                    CalculateDataSeries();
                    Chart = GenerateChart();
                    chart_title = GenerateChartTitle();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether bEnableDateRangeOptions.
        /// </summary>
        public bool bEnableDateRangeOptions
        {
            get { return _bEnableDateRangeOptions; }
            set { SetPropertyValue(ref _bEnableDateRangeOptions, value, "bEnableDateRangeOptions"); }
        }


        /// <summary>
        /// Defines the REPORT_TYPE.
        /// </summary>
        private const string REPORT_TYPE = "report_type";

        /// <summary>
        /// Gets or sets the report_type.
        /// </summary>
        public string report_type
        {
            get
            {
                return _report_type;
            }
            set
            {
                SetPropertyValue(ref _report_type, value, "report_type");

                // Unlike the other setters, this one ignores bManipulating and always recomputes.
                // The report type decides both which calculation fills GlobalDataSet and which
                // drawing method GenerateChart uses. The series must therefore be rebuilt before
                // the chart is drawn from it.
                CalculateDataSeries();
                Chart = GenerateChart();
                chart_title = GenerateChartTitle();

                // The date range controls are offered only for Daily Utilization, because the
                // monthly reports always cover the year before today.
                bEnableDateRangeOptions = value.Equals("Daily Utilization");
            }
        }

        /// <summary>
        /// Defines the RANGE_TYPE.
        /// </summary>
        private const string RANGE_TYPE = "range_type";
        /// <summary>
        /// Gets or sets the range_type.
        /// </summary>
        public string range_type
        {
            get
            {
                return _range_type;
            }
            set
            {
                SetPropertyValue(ref _range_type, value, "range_type");
                // Sets bManipulating first, so the SelectedStartDate and SelectedEndDate
                // assignments below skip their own recompute. The single recompute at the end runs
                // after the dates are clamped. The date strings round-trip through DateTime.Parse
                // and ToShortDateString, which both use the current culture. There is no catch
                // here, so the selected and range dates must all parse.
                bManipulating = true;
                if (_range_type.Equals("12 Month Span"))
                {
                    // One year back, then one day forward, gives a window of one year counting
                    // both ends. For example, an end on day 15 of a month gives a start on day 16
                    // of the same month a year earlier.
                    DateTime dt = DateTime.Parse(SelectedEndDate);
                    dt = dt.AddYears(-1);
                    dt = dt.AddDays(1);
                    SelectedStartDate = dt.ToShortDateString();
                }
                else if (_range_type.Equals("4 Week Span"))
                {
                    // Going back 27 days makes a 28-day window counting both ends, the same length
                    // GetSpan gives for this range.
                    DateTime dt = DateTime.Parse(SelectedEndDate);
                    dt = dt.AddDays(-27);
                    SelectedStartDate = dt.ToShortDateString();
                }
                else if (_range_type.Equals("One Week Span"))
                {
                    // Going back 6 days makes a 7-day window counting both ends, the same length
                    // GetSpan gives for this range.
                    DateTime dt = DateTime.Parse(SelectedEndDate);
                    dt = dt.AddDays(-6);
                    SelectedStartDate = dt.ToShortDateString();
                }
                else if (_range_type.Equals("One Day Span"))
                {
                    // Keeps the end date and places the start on the day before it.
                    DateTime dt = DateTime.Parse(SelectedEndDate);
                    dt = dt.AddDays(-1);
                    SelectedStartDate = dt.ToShortDateString();
                }
                else if (_range_type.Equals("Custom"))
                {
                }
                else if (_range_type.Equals("One Week Ahead"))
                {
                    // The Ahead ranges start at the previous end date and extend forward. Here the
                    // end moves forward 6 days, for 7 days counting both ends. SelectedStartDate
                    // must be assigned before SelectedEndDate is overwritten.
                    SelectedStartDate = SelectedEndDate;
                    DateTime dt = DateTime.Parse(SelectedEndDate);
                    dt = dt.AddDays(6);
                    SelectedEndDate = dt.ToShortDateString();
                }
                else if (_range_type.Equals("4 Weeks Ahead"))
                {
                    // Same as One Week Ahead, but the end moves forward 27 days, giving a 28-day
                    // window.
                    SelectedStartDate = SelectedEndDate;
                    DateTime dt = DateTime.Parse(SelectedEndDate);
                    dt = dt.AddDays(27);
                    SelectedEndDate = dt.ToShortDateString();
                }

                // Clamps the window into the available data range. Only the offending end is
                // moved, so a clamp can leave the window shorter than its range type implies.
                if (DateTime.Parse(SelectedStartDate) < DateTime.Parse(RangeStartDate))
                {
                    SelectedStartDate = RangeStartDate;
                }
                if (DateTime.Parse(SelectedEndDate) > DateTime.Parse(RangeEndDate))
                {
                    SelectedEndDate = RangeEndDate;
                }
                // One recompute covers all the date changes above. The flag is then cleared so
                // later single edits recompute again.
                CalculateDataSeries();
                Chart = GenerateChart();
                chart_title = GenerateChartTitle();
                bManipulating = false;
            }
        }

        /// <summary>
        /// Defines the HOURS_SPAN.
        /// </summary>
        private const string HOURS_SPAN = "hours_span";
        /// <summary>
        /// Gets or sets the hours_span.
        /// </summary>
        public string hours_span
        {
            get
            {
                return _hours_span;
            }
            set
            {
                SetPropertyValue(ref _hours_span, value, "hours_span");

                // During a batch, this only stores the text. Only the two listed strings change
                // StartHour and TotalHours; any other value keeps the previous hours but still
                // recomputes.
                if (!bManipulating)
                {
                    // A 12-hour day from 6:00: the 145 slots of 5 minutes cover 06:00 through
                    // 18:00 inclusive, since 144 × 5 = 720 minutes.
                    if (_hours_span.Equals("6:00am to 6:00pm"))
                    {
                        StartHour = 6;
                        TotalHours = 12;
                    }
                    else if (_hours_span.Equals("All 24 hours"))
                    {
                        // Midnight over 24 hours: the 145 slots of 10 minutes reach 144 × 10 =
                        // 1440 minutes, so the last slot falls on the following midnight.
                        StartHour = 0;
                        TotalHours = 24;
                    }
                    // A recompute is needed, not just a redraw, because CalculateDataSeriesDaily
                    // picks its slot start and step from TotalHours.
                    CalculateDataSeries();
                    Chart = GenerateChart();
                    chart_title = GenerateChartTitle();
                }
            }
        }

        /// <summary>
        /// Defines the CHART_TITLE.
        /// </summary>
        private const string CHART_TITLE = "chart_title";
        /// <summary>
        /// Gets or sets the chart_title.
        /// </summary>
        public string chart_title
        {
            get
            {
                return _chart_title;
            }
            set
            {
                // Only notifies the view. GenerateChartTitle builds the text, and SaveDataToFile
                // writes it as the first line of the CSV export.
                SetPropertyValue(ref _chart_title, value, "chart_title");
            }
        }

        //Charts Commands

        /// <summary>
        /// Gets or sets the IJumpToStart.
        /// </summary>
        public DelegateCommand<object> IJumpToStart { get; set; }

        /// <summary>
        /// Gets or sets the IJumpToToday.
        /// </summary>
        public DelegateCommand<object> IJumpToToday { get; set; }

        /// <summary>
        /// Gets or sets the IJumpToEnd.
        /// </summary>
        public DelegateCommand<object> IJumpToEnd { get; set; }

        /// <summary>
        /// Gets or sets the IJumpDayBack.
        /// </summary>
        public DelegateCommand<object> IJumpDayBack { get; set; }

        /// <summary>
        /// Gets or sets the IJumpDayAhead.
        /// </summary>
        public DelegateCommand<object> IJumpDayAhead { get; set; }

        /// <summary>
        /// Gets or sets the IJumpWeekBack.
        /// </summary>
        public DelegateCommand<object> IJumpWeekBack { get; set; }

        /// <summary>
        /// Gets or sets the IJumpWeekAhead.
        /// </summary>
        public DelegateCommand<object> IJumpWeekAhead { get; set; }

        /// <summary>
        /// Gets or sets the IJump4WeeksAhead.
        /// </summary>
        public DelegateCommand<object> IJump4WeeksAhead { get; set; }

        /// <summary>
        /// Gets or sets the IJump4WeeksBack.
        /// </summary>
        public DelegateCommand<object> IJump4WeeksBack { get; set; }

        /// <summary>
        /// Gets or sets the ISaveChartToFile.
        /// </summary>
        public DelegateCommand<object> ISaveChartToFile { get; set; }

        /// <summary>
        /// Gets or sets the ISaveChartToClipboard.
        /// </summary>
        public DelegateCommand<object> ISaveChartToClipboard { get; set; }
        
        /// <summary>
        /// Gets or sets the ISaveDataToFile.
        /// </summary>
        public DelegateCommand<object> ISaveDataToFile { get; set; }

        /// <summary>
        /// Gets or sets the ICheckAll.
        /// </summary>
        public DelegateCommand<object> ICheckAll { get; set; }

        /// <summary>
        /// Gets or sets the IUncheckAll.
        /// </summary>
        public DelegateCommand<object> IUncheckAll { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticsViewModel"/> class.
        /// </summary>
        /// <param name="container">The container<see cref="IUnityContainer"/>.</param>
        /// <param name="dialogService">The dialogService<see cref="IDialogService"/>.</param>
        public AnalyticsViewModel(IUnityContainer container, IDialogService dialogService)
        {
            // The backing fields are set directly here, not through the properties, so none of the
            // setters' recompute logic runs before RWMeetings and the date strings have been
            // supplied.
            bManipulating = false;
            _bUseWorkDays = true;
            _bUseAllDays = false;

            // Twenty placeholder names, one for each series in GlobalDataSet. The drawing methods
            // overwrite them with unit names by position.
            _RWNames = new ObservableCollection<string>(new string[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" });

            // Only position 0 starts active. Each drawing pass marks every position that holds a
            // unit.
            _RWActive = new List<Boolean>(new Boolean[] { true, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false });

            // All twenty units start enabled, matching the RWEnabled0 to RWEnabled19 fields set
            // next.
            _RWEnabled = new List<Boolean>(new Boolean[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true });
            _RWEnabled0 = true;
            _RWEnabled1 = true;
            _RWEnabled2 = true;
            _RWEnabled3 = true;
            _RWEnabled4 = true;
            _RWEnabled5 = true;
            _RWEnabled6 = true;
            _RWEnabled7 = true;
            _RWEnabled8 = true;
            _RWEnabled9 = true;
            _RWEnabled10 = true;
            _RWEnabled11 = true;
            _RWEnabled12 = true;
            _RWEnabled13 = true;
            _RWEnabled14 = true;
            _RWEnabled15 = true;
            _RWEnabled16 = true;
            _RWEnabled17 = true;
            _RWEnabled18 = true;
            _RWEnabled19 = true;

            // Color names in the same order as RWChartColors below, so the name at index n
            // describes the pen that draws unit n.
            _RWColors = new List<string>(new string[] { "Green", "Blue", "Red", "Purple", "Black", "Orange", "Olive", "Aquamarine", "Brown", "Cyan", "DarkGoldenrod", "Fuchsia", "Gold", "HotPink", "Indigo", "Khaki", "LightBlue", "MediumSpringGreen", "PaleTurquoise", "Salmon" });
            // Pen colors indexed by unit position. A unit at index 20 or beyond has no color, so
            // its drawing throws inside that unit's try and it is skipped.
            RWChartColors = new List<Color>(new Color[] { Color.Green, Color.Blue, Color.Red, Color.Purple, Color.Black, Color.Orange, Color.Olive, Color.Aquamarine, Color.Brown, Color.Cyan, Color.DarkGoldenrod, Color.Fuchsia, Color.Gold, Color.HotPink, Color.Indigo, Color.Khaki, Color.LightBlue, Color.MediumSpringGreen, Color.PaleTurquoise, Color.Salmon });

            // All four date strings must hold dates that DateTime.Parse accepts before any setter
            // or command that parses them runs.
            _RangeStartDate = "";
            _RangeEndDate = "";
            _SelectedStartDate = "";
            _SelectedEndDate = "";

            _bEnableDateRangeOptions = true;

            // These defaults are stored without running range_type's setter, so no selected dates
            // are derived from them here.
            _report_type = "Daily Utilization";
            _range_type = "12 Month Span";

            // StartHour 6 and TotalHours 12 are the values hours_span's setter assigns for its
            // "6:00am to 6:00pm" text. They are set by hand because that setter is bypassed.
            StartHour = 6;
            TotalHours = 12;
            _hours_span = "6:00am to 6:00pm";

            // The initial title text, replaced the first time a setter or command calls
            // GenerateChartTitle.
            _chart_title = "Daily Utilization (Spanning 365 days, calculating using only Monday-Friday)";

            // Twenty empty series and a zero maximum. The calculations refill them in place, and
            // GlobalDataSet is assigned only here.
            GlobalDataSet = new DataSet();

            try
            {
                // The logging and password services come from the Unity container. Any failure in
                // this block goes to RWExceptionHandler and is logged at high priority.
                _container = container;
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                // OK and Cancel both close the dialog; their can-execute checks always return
                // true.
                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                IOK = new DelegateCommand(Save, CanExecute);

                // Navigation commands. The three Jump To commands place the window at the range
                // start, at today or at the range end. The others slide the window by 1, 7 or 28
                // days through AdjustDates.
                IJumpToStart = new DelegateCommand<object>(JumpToStart);
                IJumpToToday = new DelegateCommand<object>(JumpToToday);
                IJumpToEnd = new DelegateCommand<object>(JumpToEnd);
                IJumpDayAhead = new DelegateCommand<object>(JumpDayAhead);
                IJumpDayBack = new DelegateCommand<object>(JumpDayBack);
                IJumpWeekBack = new DelegateCommand<object>(JumpWeekBack);
                IJumpWeekAhead = new DelegateCommand<object>(JumpWeekAhead);
                IJump4WeeksBack = new DelegateCommand<object>(Jump4WeeksBack);
                IJump4WeeksAhead = new DelegateCommand<object>(Jump4WeeksAhead);

                // Output and selection commands: the chart to an image file, the chart to the
                // clipboard, the series values to CSV, and setting all twenty unit flags on or
                // off.
                ISaveChartToFile = new DelegateCommand<object>(SaveChartToFile);
                ISaveChartToClipboard = new DelegateCommand<object>(SaveChartToClipboard);
                ISaveDataToFile = new DelegateCommand<object>(SaveDataToFile);
                ICheckAll = new DelegateCommand<object>(CheckAll);
                IUncheckAll = new DelegateCommand<object>(UncheckAll);

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        #region Chart Methods
        /// <summary>
        /// The GenerateChartTitle.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public string GenerateChartTitle()
        {
            string Title = "";

            if (report_type.Equals("Daily Utilization"))
            {
                // For example, a One Week Span has 6 days between start and end, plus 1 gives 7.
                // The title then reads "Daily Utilization (Spanning 7 days, calculating using only
                // Work Days)" while bUseAllDays is false. The count includes weekends whichever
                // option is chosen.
                Title = report_type + " (Spanning " + (report_type.Equals("Daily Utilization") ? (((DateTime.Parse(SelectedEndDate) - DateTime.Parse(SelectedStartDate)).TotalDays + 1).ToString() + " days") : "Previous Year") + (bUseAllDays ? ", calculating using All Days)" : ", calculating using only Work Days)");
            }
            else
            {
                // The monthly reports always cover the year before today, so no dates go into
                // their title.
                Title = report_type + " (Spanning previous year)";
            }

            return Title;
        }

        /// <summary>
        /// Methods for Generating the Chart
        /// </summary>
        public void CalculateDataSeries()
        {
            // Daily Utilization fills 145 time-of-day slots per unit. Every other report type goes
            // to the monthly calculation, including types no drawing method handles.
            if (report_type.Equals("Daily Utilization"))
            {
                CalculateDataSeriesDaily();
            }
            else
            {
                CalculateDataSeriesAnnual();
            }
        }

        /// <summary>
        /// The CalculateDataSeriesDaily.
        /// </summary>
        public void CalculateDataSeriesDaily()
        {
            // Max_Value is shared by all units so they are drawn on one scale. It is reset here
            // and raised as the slot counts grow.
            GlobalDataSet.Max_Value = 0;
            int i = 0;
            // The series index i follows the unit's position in MeetingsForAllRWs, so the list
            // must hold no more than the twenty series DataSet creates.
            foreach (RWMeetings RWM in RWMeetings.MeetingsForAllRWs)
            {
                // Both ends are inclusive; the loop below visits each calendar day from start to
                // end.
                DateTime Date = DateTime.Parse(SelectedStartDate);
                DateTime EndDate = DateTime.Parse(SelectedEndDate);
                List<RWMeeting> RWMeetings = new List<RWMeeting>();

                // Each series is cleared and refilled with 145 zeros, so it always has 145 values.
                // A start later than the end leaves all of them zero.
                GlobalDataSet.SeriesSets[i].Values.Clear();

                for (int j = 0; j < 145; j++)
                {
                    GlobalDataSet.SeriesSets[i].Values.Add(0);
                }

                while (Date <= EndDate)
                {
                    // Meetings for this unit on one day; a null or empty result adds nothing to
                    // the slots.
                    RWMeetings = this.RWMeetings.GetDayOfMeetings(RWM.ID, Date.Day, Date.Month, Date.Year);
                    if (RWMeetings != null && RWMeetings.Count > 0)
                    {
                        string time = "";
                        foreach (RWMeeting RWMeeting in RWMeetings)
                        {
                            // Slot j stands for 06:00 plus 5j minutes in 12-hour mode, or 00:00
                            // plus 10j minutes in 24-hour mode. Only the time of day is used, so
                            // the fixed date part does not matter. The start is chosen from
                            // TotalHours alone, not from StartHour.
                            DateTime time_line = new DateTime(2018, 1, 1, 6, 0, 0);
                            if (TotalHours == 24)
                            {
                                time_line = new DateTime(2018, 1, 1, 0, 0, 0);
                            }
                            for (int j = 0; j < 145; j++)
                            {
                                // MyTime is text in hh:mm:ss form and the tests compare strings.
                                // Start_Time and End_Time must use the same zero-padded form for
                                // text order to match time order.
                                string MyTime = time_line.TimeOfDay.ToString();
                                // A slot counts when the meeting has started and not yet ended at
                                // that time. A meeting whose start text sorts after its end text
                                // runs past midnight, and here it counts only from its start to
                                // 23:59:00. For example, 09:00:00 to 10:00:00 in 12-hour mode
                                // covers j = 36 to 47, because 06:00 + 5 × 36 = 09:00 and slot 48
                                // at 10:00 is excluded.
                                if (((RWMeeting.Start_Time.CompareTo(MyTime) <= 0) && (RWMeeting.End_Time.CompareTo(MyTime) > 0)) ||
                                    ((RWMeeting.Start_Time.CompareTo(RWMeeting.End_Time) > 0) && (RWMeeting.Start_Time.CompareTo(MyTime) <= 0) && ("23:59:00".CompareTo(MyTime) >= 0)))
                                {
                                    // Each value counts the meetings, summed over every day in the
                                    // range, that occupy the slot. Overlapping meetings on one day
                                    // each add 1.
                                    GlobalDataSet.SeriesSets[i].Values[j]++;
                                }
                                // The maximum is checked on every pass, so it ends as the largest
                                // slot count seen across all units.
                                if (GlobalDataSet.SeriesSets[i].Values[j] > GlobalDataSet.Max_Value)
                                {
                                    GlobalDataSet.Max_Value = GlobalDataSet.SeriesSets[i].Values[j];
                                }
                                if (TotalHours == 24)
                                {
                                    time_line = time_line.AddMinutes(10);
                                }
                                else
                                {
                                    time_line = time_line.AddMinutes(5);
                                }
                            }
                            time = RWMeeting.End_Time;
                        }
                    }
                    // Next calendar day; the time part stays at midnight, so the comparison with
                    // EndDate is by day.
                    Date = Date.AddDays(1);
                }
                // The next unit in MeetingsForAllRWs fills the next series.
                i++;
            }
        }

        /// <summary>
        /// The CalculateDataSeriesAnnual.
        /// </summary>
        public void CalculateDataSeriesAnnual()
        {
            // Reset the shared maximum so the scale reflects only this calculation.
            GlobalDataSet.Max_Value = 0;
            int i = 0;
            foreach (RWMeetings RWM in RWMeetings.MeetingsForAllRWs)
            {
                // The monthly reports ignore the selected dates. Their window runs from one year
                // and one day before now up to yesterday, so the current day is never included.
                DateTime Date = DateTime.Now;
                Date = Date.AddYears(-1);
                Date = Date.AddDays(-1);
                DateTime EndDate = DateTime.Now;
                EndDate = EndDate.AddDays(-1);
                List<RWMeeting> RWMeetings = new List<RWMeeting>();

                GlobalDataSet.SeriesSets[i].Values.Clear();
                // Thirteen buckets, one for each calendar month the window touches. For example,
                // if today is day 10 of a month, the window starts on day 9 of that month a year
                // ago. Bucket 0 then holds days 9 to the end of that month, buckets 1 to 11 are
                // whole months, and bucket 12 holds days 1 to 9 of the current month.
                for (int j = 0; j < 13; j++)
                {
                    GlobalDataSet.SeriesSets[i].Values.Add(0);
                    int Month = Date.Month;
                    int DayCount = 0;
                    // Walks day by day until the month changes or the window ends, leaving Date on
                    // the first day of the next bucket. If the window ends early, the remaining
                    // buckets run no days and stay 0.
                    while (Date.Month == Month && Date <= EndDate)
                    {
                        RWMeetings = this.RWMeetings.GetDayOfMeetings(RWM.ID, Date.Day, Date.Month, Date.Year);
                        // The divisor for Utilization Over Time counts every weekday, and a
                        // weekend day only when it has meetings.
                        if (report_type.Equals("Utilization Over Time"))
                        {
                            if (Date.DayOfWeek != DayOfWeek.Saturday && Date.DayOfWeek != DayOfWeek.Sunday)
                            {
                                DayCount++;
                            }
                            else
                            {
                                if (RWMeetings != null && RWMeetings.Count > 0)
                                {
                                    DayCount++;
                                }
                            }
                        }
                        else if (report_type.Equals("Meeting Length Over Time") || report_type.Equals("Impromptu (Use-Now) Meetings") || report_type.Equals("Attendees"))
                        {
                            // For these three reports the divisor is the number of meetings in the
                            // month, so the results are per-meeting averages or shares. No-show
                            // Meetings adds nothing to the divisor and stays a raw count.
                            if (RWMeetings != null && RWMeetings.Count > 0)
                            {
                                DayCount += RWMeetings.Count;
                            }
                        }

                        if (RWMeetings != null)
                        {
                            foreach (RWMeeting RWMeeting in RWMeetings)
                            {
                                if (report_type.Equals("Utilization Over Time") || report_type.Equals("Meeting Length Over Time"))
                                {
                                    // Minutes per meeting; both sides of each subtraction are
                                    // parsed the same way, so only the times matter. An end
                                    // earlier than the start means the meeting crossed midnight
                                    // and is split. For example, 22:00:00 to 01:00:00 adds 119
                                    // minutes up to 23:59:00 plus 60 after midnight, 179 in all.
                                    if ((float)(DateTime.Parse(RWMeeting.End_Time) - DateTime.Parse(RWMeeting.Start_Time)).TotalMinutes < 0)
                                    {
                                        GlobalDataSet.SeriesSets[i].Values[j] += (float)(DateTime.Parse("23:59:00") - DateTime.Parse(RWMeeting.Start_Time)).TotalMinutes;
                                        GlobalDataSet.SeriesSets[i].Values[j] += (float)(DateTime.Parse(RWMeeting.End_Time) - DateTime.Parse("00:00:00")).TotalMinutes;
                                    }
                                    else
                                    {
                                        GlobalDataSet.SeriesSets[i].Values[j] += (float)(DateTime.Parse(RWMeeting.End_Time) - DateTime.Parse(RWMeeting.Start_Time)).TotalMinutes;
                                    }
                                }
                                else if (report_type.Equals("No-show Meetings"))
                                {
                                    // No-show and Impromptu count the meetings whose FP_Operation
                                    // is "C" or "N" respectively, while Attendees sums the
                                    // attendee numbers.
                                    if (RWMeeting.FP_Operation.Equals("C"))
                                    {
                                        GlobalDataSet.SeriesSets[i].Values[j]++;
                                    }
                                }
                                else if (report_type.Equals("Impromptu (Use-Now) Meetings"))
                                {
                                    if (RWMeeting.FP_Operation.Equals("N"))
                                    {
                                        GlobalDataSet.SeriesSets[i].Values[j]++;
                                    }
                                }
                                else if (report_type.Equals("Attendees"))
                                {
                                    GlobalDataSet.SeriesSets[i].Values[j] += RWMeeting.Attendees;
                                }
                            }
                        }
                        Date = Date.AddDays(1);
                    }

                    // Turns the bucket total into the reported figure using the divisor gathered
                    // above.
                    if (report_type.Equals("Utilization Over Time"))
                    {
                        if (DayCount > 0)
                        {
                            // Percentage of a 12-hour day. For example, 20 counted days with 7200
                            // meeting minutes gives 7200 × 100 / (20 × 12 × 60) = 50. The 12 hours
                            // are fixed here, whatever hours_span says.
                            GlobalDataSet.SeriesSets[i].Values[j] = GlobalDataSet.SeriesSets[i].Values[j] * 100 / (DayCount * 12 * 60);
                        }
                        else
                        {
                            // A bucket with no counted days is set to 0 rather than divided.
                            GlobalDataSet.SeriesSets[i].Values[j] = 0;
                        }
                    }
                    else if (report_type.Equals("Meeting Length Over Time"))
                    {
                        if (DayCount > 0)
                        {
                            // Average meeting length in minutes; for example, 600 minutes over 8
                            // meetings gives 75.
                            GlobalDataSet.SeriesSets[i].Values[j] = GlobalDataSet.SeriesSets[i].Values[j] / DayCount;
                        }
                        else
                        {
                            GlobalDataSet.SeriesSets[i].Values[j] = 0;
                        }
                    }
                    else if (report_type.Equals("Impromptu (Use-Now) Meetings"))
                    {
                        if (DayCount > 0)
                        {
                            // Share of meetings in percent; for example, 3 impromptu meetings out
                            // of 12 gives 25.
                            GlobalDataSet.SeriesSets[i].Values[j] = GlobalDataSet.SeriesSets[i].Values[j] * 100 / DayCount;
                        }
                        else
                        {
                            GlobalDataSet.SeriesSets[i].Values[j] = 0;
                        }
                    }
                    else if (report_type.Equals("Attendees"))
                    {
                        if (DayCount > 0)
                        {
                            // Average attendees per meeting; for example, 40 attendees over 8
                            // meetings gives 5.
                            GlobalDataSet.SeriesSets[i].Values[j] = GlobalDataSet.SeriesSets[i].Values[j] / DayCount;
                        }
                        else
                        {
                            GlobalDataSet.SeriesSets[i].Values[j] = 0;
                        }
                    }

                    // The maximum is taken after normalising, so it is on the same scale as the
                    // values drawn.
                    if (GlobalDataSet.SeriesSets[i].Values[j] > GlobalDataSet.Max_Value)
                    {
                        GlobalDataSet.Max_Value = GlobalDataSet.SeriesSets[i].Values[j];
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// The GenerateChart.
        /// </summary>
        /// <param name="bForPrint">The bForPrint<see cref="bool"/>.</param>
        /// <param name="bForClipboard">The bForClipboard<see cref="bool"/>.</param>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        public BitmapSource GenerateChart(bool bForPrint = false, bool bForClipboard = false)
        {
            // Print and clipboard images get 250 extra pixels on the right for the legend and 50
            // at the top for the title. This makes them 1000 × 650 instead of 750 × 600.
            int add_X_buffer = (bForPrint || bForClipboard) ? 250 : 0;
            int add_Y_buffer = (bForPrint || bForClipboard) ? 50 : 0;
            int width = 750 + add_X_buffer;
            int height = 600 + add_Y_buffer;

            System.Drawing.Bitmap bm = null;
            try
            {
                bm = new System.Drawing.Bitmap(width, height);
                // This Graphics is disposed right after clearing; the drawing methods open their
                // own on the same bitmap.
                using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bm))
                    gfx.Clear(System.Drawing.Color.White);

                // A report type not listed in either branch leaves the image plain white.
                if (report_type.Equals("Daily Utilization"))
                {
                    // The fourth argument is true for both print and clipboard output, so both get
                    // the title and the legend.
                    GenerateBMDailyUtilization(ref bm, width, height, bForPrint ? true : bForClipboard, add_X_buffer, add_Y_buffer);
                }
                else if (report_type.Equals("Utilization Over Time") || report_type.Equals("Meeting Length Over Time") || report_type.Equals("Impromptu (Use-Now) Meetings") || report_type.Equals("No-show Meetings") || report_type.Equals("Attendees"))
                {
                    GenerateBMOverTime(ref bm, width, height, bForPrint ? true : bForClipboard, add_X_buffer, add_Y_buffer);
                }

                // For printing, the bitmap goes to a file the user picks and null is returned, so
                // nothing is displayed from this call. The format follows the file extension; any
                // other extension shows a message, and save errors are swallowed.
                if (bForPrint)
                {
                    System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
                    saveDialog.Filter = "bmp files (*.bmp)|*.bmp|png files (*.png)|*.png|Jpeg files (*.jpg)|*.jpg";
                    saveDialog.RestoreDirectory = true;
                    if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            if (System.IO.Path.GetExtension(saveDialog.FileName).ToUpper().Equals(".JPG"))
                            {
                                bm.Save(saveDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                            }
                            else if (System.IO.Path.GetExtension(saveDialog.FileName).ToUpper().Equals(".PNG"))
                            {
                                bm.Save(saveDialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
                            }
                            else if (System.IO.Path.GetExtension(saveDialog.FileName).ToUpper().Equals(".BMP"))
                            {
                                bm.Save(saveDialog.FileName);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("File type is not supported for saving Chart at this time");
                            }
                        }
                        catch
                        { }
                    }
                    // Returning inside the try still runs the outer finally, which disposes the
                    // bitmap.
                    return null;
                }
                else
                {
                    // GetHbitmap creates a GDI handle that the caller must free. The finally
                    // releases it through DeleteObject once the WPF BitmapSource has been created
                    // at the bitmap's own size.
                    IntPtr hBitmap = bm.GetHbitmap();
                    try
                    {
                        return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(bm.Width, bm.Height));
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }
                }

            }
            catch
            {
            }
            finally
            {
                // Runs on every path, so the System.Drawing bitmap does not outlive this call. Any
                // exception above ends in a null return.
                if (bm != null)
                {
                    bm.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Native GDI call that frees the handle returned by Bitmap.GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// The GetNumberOfDaysToConsider.
        /// </summary>
        /// <returns>The <see cref="float"/>.</returns>
        public float GetNumberOfDaysToConsider()
        {
            // Returns the divisor that turns daily slot counts into percentages: every day of the
            // inclusive range, or only Monday to Friday while bUseWorkDays is set.
            DateTime StartDate = DateTime.Parse(SelectedStartDate);
            DateTime EndDate = DateTime.Parse(SelectedEndDate);
            float NumberOfDaysToConsider = (float)(EndDate - StartDate).TotalDays + 1;

            if (bUseWorkDays)
            {
                // Longer ranges count the leading days one at a time until the weekday matches the
                // end's, then treat the rest as whole weeks of five work days. For example, 28
                // days from a Monday to a Sunday count 5 work days up to the first Sunday. The 21
                // remaining days then add 21 × 5 / 7 = 15, for 20 in all.
                if (NumberOfDaysToConsider > 7)
                {
                    NumberOfDaysToConsider = 0;

                    while (StartDate.DayOfWeek != EndDate.DayOfWeek)
                    {
                        if (StartDate.DayOfWeek != DayOfWeek.Sunday && StartDate.DayOfWeek != DayOfWeek.Saturday)
                        {
                            NumberOfDaysToConsider++;
                        }
                        StartDate = StartDate.AddDays(1);
                    }

                    // After the loop the remaining gap is a multiple of 7, so five sevenths of it
                    // is a whole number.
                    NumberOfDaysToConsider += (float)((EndDate - StartDate).TotalDays * 5 / 7);
                }
                else
                {
                    NumberOfDaysToConsider = 0;

                    // Short ranges are counted day by day, including both ends. A full 7-day
                    // window gives 5, and a window covering only a weekend gives 0.
                    while (StartDate <= EndDate)
                    {
                        if (StartDate.DayOfWeek != DayOfWeek.Sunday && StartDate.DayOfWeek != DayOfWeek.Saturday)
                        {
                            NumberOfDaysToConsider++;
                        }
                        StartDate = StartDate.AddDays(1);
                    }
                }
            }

            return NumberOfDaysToConsider;
        }

        /// <summary>
        /// The GenerateBMDailyUtilization.
        /// </summary>
        /// <param name="ChartBM">The ChartBM<see cref="System.Drawing.Bitmap"/>.</param>
        /// <param name="width">The width<see cref="int"/>.</param>
        /// <param name="height">The height<see cref="int"/>.</param>
        public void GenerateBMDailyUtilization(ref System.Drawing.Bitmap ChartBM, int width, int height, bool bForPrint, int add_X_buffer = 0, int add_Y_buffer = 0)
        {
            // The plot is inset 50 pixels on the left, 35 at the bottom, 20 at the top, and 20
            // plus the legend strip on the right. add_Y_buffer pushes the plot down below a print
            // title.
            int padding = 50;
            int padding_bottom = 35;
            int padding_right = 20 + add_X_buffer;
            int padding_top = 20;

            // The Graphics draws straight into the bitmap passed in. The ref parameter is not
            // reassigned, so the caller keeps the same bitmap.
            System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(ChartBM);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
            System.Drawing.Font font = new System.Drawing.Font("Tahoma", 10);
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            //Calculate 100% (use next bigger increment of 50)
            int maxValue = (int)((GlobalDataSet.Max_Value * 100) / GetNumberOfDaysToConsider());
            // The scale top is the peak percentage rounded up to the next multiple of 50, with 50
            // as the minimum. For example, a peak of 9 meetings in one slot over 20 days is 45 %,
            // so the axis tops out at 50. A peak of 30 is 150 %, giving 150, since overlapping
            // meetings can push a slot past 100 %.
            int percentage_increment = 50;
            while (maxValue > percentage_increment)
            {
                percentage_increment += 50;
            }

            //Left Side
            for (int i = 0; i <= 10; i++)
            {
                // Eleven gridlines at tenths of the scale. On screen the plot is 600 − 20 − 35 =
                // 545 pixels high, so i = 10 lands at y = 20 and i = 0 at y = 565, the bottom
                // border.
                int y = add_Y_buffer + padding_top + ((percentage_increment - (i * percentage_increment / 10)) * (height - padding_top - add_Y_buffer - padding_bottom) / percentage_increment);
                gfx.DrawLine(pen, padding - 10, y, width - padding_right, y);
                gfx.DrawString((i * percentage_increment / 10).ToString() + "%", font, System.Drawing.Brushes.Blue, 5, y);
            }

            //Bottom
            int Day_Start_Hour = StartHour;
            // The hour axis takes its labels from StartHour and its number of sections, 12 or 24,
            // from TotalHours.
            int Total_Day_Hours = TotalHours;
            for (int i = 0; i <= Total_Day_Hours; i++)
            {
                // On screen the plot is 750 − 20 − 50 = 680 pixels wide. Twelve hours therefore
                // give a vertical line about every 56 pixels, starting at x = 49.
                int x = (padding - 1) + (i * (width - padding_right - padding) / (Total_Day_Hours));
                gfx.DrawLine(pen, x, add_Y_buffer + padding_top, x, add_Y_buffer + padding_top + (height - padding_top - add_Y_buffer) - (padding_bottom - 5));
                string converted;

                // Labels use a 12-hour clock. For example, start 6 plus i = 7 gives 13, shown as
                // "1:00 pm", and 12 shows as "12 pm". The ":00" is added only in 12-hour mode.
                if (Day_Start_Hour + i > 12)
                {
                    converted = (Day_Start_Hour + i - 12).ToString() + (Total_Day_Hours == 12 ? ":00" : "") + " pm";
                }
                else if (Day_Start_Hour + i == 12)
                {
                    converted = (Day_Start_Hour + i).ToString() + (Total_Day_Hours == 12 ? ":00" : "") + " pm";
                }
                else
                {
                    converted = (Day_Start_Hour + i).ToString() + (Total_Day_Hours == 12 ? ":00" : "") + " am";
                }

                // The first and last lines carry no label, so the edges of the day are left blank.
                if (i != 0 && i != Total_Day_Hours)
                {
                    if (Total_Day_Hours == 24)
                    {
                        // With 24 labels the text alternates between two rows, even hours higher
                        // and odd hours lower, so neighbouring labels do not overlap.
                        if (i % 2 == 0)
                        {
                            gfx.DrawString(converted.ToString(), font, System.Drawing.Brushes.Blue, x - 10, height - 30);
                        }
                        else
                        {
                            gfx.DrawString(converted.ToString(), font, System.Drawing.Brushes.Blue, x - 10, height - 15);
                        }
                    }
                    else
                    {

                        gfx.DrawString(converted.ToString(), font, System.Drawing.Brushes.Blue, x - 30, height - 30);
                    }
                }
            }

            // A 2-pixel frame around the plot area.
            System.Drawing.Pen border_pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
            gfx.DrawLine(border_pen, padding, add_Y_buffer + padding_top, width - padding_right, add_Y_buffer + padding_top);
            gfx.DrawLine(border_pen, width - padding_right, add_Y_buffer + padding_top, width - padding_right, height - padding_bottom);
            gfx.DrawLine(border_pen, width - padding_right, height - padding_bottom, padding, height - padding_bottom);
            gfx.DrawLine(border_pen, padding, height - padding_bottom, padding, add_Y_buffer + padding_top);

            // When the scale goes past 100 %, a heavy line marks the 100 % level.
            if (percentage_increment > 100)
            {
                gfx.DrawLine(border_pen, padding, padding_top + ((int)(((float)(percentage_increment - 100) * (float)(height - padding_bottom - padding_top) / percentage_increment))), width - padding_right, padding_top + ((int)(((float)(percentage_increment - 100) * (float)(height - padding_bottom - padding_top) / percentage_increment))));
            }

            //If we're buildling a print-ready version, add a title!
            if (bForPrint)
            {
                // Print and clipboard images get the report type and the selected dates as a title
                // in the top band.
                using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
                {
                    System.Drawing.Font p_font = new System.Drawing.Font("Helvetica", 20);
                    gfx.DrawString(report_type + " (" + SelectedStartDate + " - " + SelectedEndDate + ")", p_font, b, 10, 10);
                }
            }

            // For each unit, this sets its display name and active flag, then draws its line if
            // its check box is on. Each unit has its own try, so a failure skips only that unit,
            // and count advances either way.
            int count = 0;
            foreach (RWMeetings RWM in RWMeetings.MeetingsForAllRWs)
            {
                try
                {
                    System.Drawing.Pen p = new System.Drawing.Pen(RWChartColors[count], 2);
                    // Names shared by several units get the unit ID appended, so the check boxes
                    // and legend can tell them apart.
                    RWNames[count] = RWM.Name;
                    if (RWMeetings.MeetingsForAllRWs.FindAll(x => x.Name == RWM.Name).Count > 1)
                    {
                        RWNames[count] = RWNames[count] + " (" + RWM.ID + ")";
                    }
                    // Marks this position as holding a unit, whether or not it is enabled.
                    RWActive[count] = true;
                    if (bIsEnabled(count))
                    {
                        // The legend sits in the extra right strip, starting 10 pixels past the
                        // screen width and stepping down one twentieth of the plot height per unit
                        // index. Disabled units therefore leave gaps.
                        if (bForPrint)
                        {
                            //Draw legend on right side of chart for the print-ready image
                            int current_y = add_Y_buffer + padding_top + count * (height - padding_top - add_Y_buffer - padding_bottom) / 20;
                            using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(RWChartColors[count]))
                            {
                                System.Drawing.Font p_font = new System.Drawing.Font("Helvetica", 10);
                                gfx.DrawString(RWNames[count], p_font, b, (width - add_X_buffer) + 10, current_y);
                            }
                        }

                        //Calculate graph
                        float NumberOfDaysToConsider = GetNumberOfDaysToConsider();

                        // The line starts at the bottom-left corner, so the first segment rises
                        // from zero to slot 0.
                        int previous_x = padding;
                        int previous_y = (height - padding_bottom);

                        DateTime time_line = new DateTime(2018, 1, 1, 6, 0, 0);
                        if (Total_Day_Hours == 24)
                        {
                            time_line = new DateTime(2018, 1, 1, 0, 0, 0);
                        }

                        for (int i = 0; i < 145; i++)
                        {
                            // With a divisor of zero, such as a weekend-only range counting work
                            // days, no points are drawn.
                            if (NumberOfDaysToConsider > 0)
                            {
                                try
                                {
                                    // The slot percentage is 100 × count / days; a slot filled on
                                    // 15 of 20 work days gives 75 %. The x position is padding + i
                                    // × plot width / 144, so slot 144 lands on the right border.
                                    float current_percentage = (float)(100d * GlobalDataSet.SeriesSets[count].Values[i]) / NumberOfDaysToConsider;
                                    int current_x = padding + (i * (width - padding_right - padding) / 144);
                                    int current_y = add_Y_buffer + padding_top + (int)((percentage_increment - current_percentage) * (height - padding_bottom - padding_top - add_Y_buffer) / (percentage_increment));

                                    gfx.DrawLine(p, previous_x, previous_y, current_x, current_y);
                                    // In 24-hour mode every 6th slot is a whole hour (6 × 10
                                    // minutes). In 12-hour mode every 6th slot is a half hour and
                                    // every 12th a whole hour, which gets a larger marker.
                                    if (Total_Day_Hours == 24)
                                    {
                                        if (i % 6 == 0)
                                        {
                                            gfx.DrawRectangle(p, current_x - 1, current_y - 1, 2, 2);
                                        }
                                    }
                                    else
                                    {
                                        if (i % 6 == 0)
                                        {
                                            gfx.DrawRectangle(p, current_x - 1, current_y - 1, 2, 2);
                                        }
                                        if (i % 12 == 0)
                                        {
                                            gfx.DrawRectangle(p, current_x - 3, current_y - 2, 4, 4);
                                        }
                                    }

                                    previous_x = current_x;
                                    previous_y = current_y;
                                }
                                catch (Exception ex)
                                {
                                    // A failed point is skipped. previous_x and previous_y keep
                                    // the last good point, so the line joins across the gap.
                                    string msg = ex.Message;
                                }
                            }
                            if (Total_Day_Hours == 24)
                            {
                                time_line = time_line.AddMinutes(10);
                            }
                            else
                            {
                                time_line = time_line.AddMinutes(5);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
                count++;
            }
        }

        /// <summary>
        /// The GenerateBMOverTime.
        /// </summary>
        /// <param name="ChartBM">The ChartBM<see cref="System.Drawing.Bitmap"/>.</param>
        /// <param name="width">The width<see cref="int"/>.</param>
        /// <param name="height">The height<see cref="int"/>.</param>
        /// <param name="bForPrint">The bForPrint<see cref="bool"/>.</param>
        /// <param name="add_X_buffer">The add_X_buffer<see cref="int"/>.</param>
        /// <param name="add_Y_buffer">The add_Y_buffer<see cref="int"/>.</param>
        public void GenerateBMOverTime(ref System.Drawing.Bitmap ChartBM, int width, int height, bool bForPrint, int add_X_buffer = 0, int add_Y_buffer = 0)
        {
            // Same frame layout as the daily chart, including the extra right strip and top band
            // for print and clipboard.
            int padding = 50;
            int padding_bottom = 35;
            int padding_right = 20 + add_X_buffer;
            int padding_top = 20;

            System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(ChartBM);
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
            System.Drawing.Font font = new System.Drawing.Font("Tahoma", 10);
            gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            //Left Side
            int max_num = 0;
            bool percentage_based = false;
            // Percentage reports round the peak up to a multiple of 50. Count and average reports
            // use 1.5 × the peak, truncated, which leaves headroom above the highest point.
            if (report_type.Equals("Utilization Over Time") || report_type.Equals("Impromptu (Use-Now) Meetings"))
            {
                //Calculate 100% (use next bigger increment of 50)
                while (GlobalDataSet.Max_Value > max_num)
                {
                    max_num += 50;
                }
                percentage_based = true;
            }
            else if (report_type.Equals("Meeting Length Over Time") || report_type.Equals("No-show Meetings") || report_type.Equals("Attendees"))
            {
                // For example, a peak average of 8 attendees gives a scale of 12.
                max_num = (int)(GlobalDataSet.Max_Value * 1.5);
            }

            // A peak of zero, or any peak that truncates to zero, is raised to 1 so the divisions
            // below stay defined.
            if (max_num <= 0)
            {
                max_num = 1;
            }


            for (int i = 0; i <= 10; i++)
            {
                // Labels and gridline positions use integer division, so small scales give uneven
                // steps. For example, with max_num 12 the labels read 0, 1, 2, 3, 4, 6, 7, 8, 9,
                // 10, 12.
                int y = add_Y_buffer + padding_top + ((max_num - (i * max_num / 10)) * (height - padding_top - add_Y_buffer - padding_bottom) / max_num);
                gfx.DrawLine(pen, padding - 10, y, width - padding_right, y);
                gfx.DrawString((i * max_num / 10).ToString() + (percentage_based ? "%" : ""), font, System.Drawing.Brushes.Blue, 5, y);
            }

            //Bottom
            DateTime start_date = DateTime.Parse(RangeStartDate);
            // Month labels count forward from RangeStartDate. This is separate from the window the
            // monthly calculation takes from the current date, and the first and last of the 13
            // lines carry no label.
            int Total_Months = 12;
            for (int i = 0; i <= Total_Months; i++)
            {
                int x = (padding - 1) + (i * (width - padding_right - padding) / (Total_Months));
                gfx.DrawLine(pen, x, add_Y_buffer + padding_top, x, add_Y_buffer + padding_top + (height - padding_top - add_Y_buffer) - (padding_bottom - 5));
                // Each label is the month number and the year, separated by a slash.
                string converted = start_date.AddMonths(i).Month.ToString() + "/" + start_date.AddMonths(i).Year.ToString();

                if (i != 0 && i != Total_Months)
                {
                    gfx.DrawString(converted.ToString(), font, System.Drawing.Brushes.Blue, x - 30, height - 30);
                }
            }

            System.Drawing.Pen border_pen = new System.Drawing.Pen(System.Drawing.Color.Black, 2);
            gfx.DrawLine(border_pen, padding, add_Y_buffer + padding_top, width - padding_right, add_Y_buffer + padding_top);
            gfx.DrawLine(border_pen, width - padding_right, add_Y_buffer + padding_top, width - padding_right, height - padding_bottom);
            gfx.DrawLine(border_pen, width - padding_right, height - padding_bottom, padding, height - padding_bottom);
            gfx.DrawLine(border_pen, padding, height - padding_bottom, padding, add_Y_buffer + padding_top);

            //If we're buildling a print-ready version, add a title!
            if (bForPrint)
            {
                using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
                {
                    System.Drawing.Font p_font = new System.Drawing.Font("Helvetica", 20);
                    gfx.DrawString(report_type + " (" + SelectedStartDate + " - " + SelectedEndDate + ")", p_font, b, 10, 10);
                }
            }

            int count = 0;
            foreach (RWMeetings RWM in RWMeetings.MeetingsForAllRWs)
            {
                try
                {
                    System.Drawing.Pen p = new System.Drawing.Pen(RWChartColors[count], 2);
                    // Names and active flags are set the same way as in the daily chart, so either
                    // drawing keeps the check box labels current.
                    RWNames[count] = RWM.Name;
                    if (RWMeetings.MeetingsForAllRWs.FindAll(x => x.Name == RWM.Name).Count > 1)
                    {
                        RWNames[count] = RWNames[count] + " (" + RWM.ID + ")";
                    }
                    RWActive[count] = true;
                    if (bIsEnabled(count))
                    {
                        // Same legend placement as the daily chart, one twentieth of the plot
                        // height per unit index.
                        if (bForPrint)
                        {
                            //Draw legend on right side of chart for the print-ready image
                            int current_y = add_Y_buffer + padding_top + count * (height - padding_top - add_Y_buffer - padding_bottom) / 20;
                            using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(RWChartColors[count]))
                            {
                                System.Drawing.Font p_font = new System.Drawing.Font("Helvetica", 10);
                                gfx.DrawString(RWNames[count], p_font, b, (width - add_X_buffer) + 10, current_y);
                            }
                        }

                        //Calculate graph
                        int previous_x = padding;
                        int previous_y = (height - padding_bottom);

                        // Thirteen points, one per bucket. The x position for bucket i is padding
                        // + (i + 1) × plot width / 13, so the first point is one step in from the
                        // left border and bucket 12 sits on the right border.
                        for (int i = 0; i < 13; i++)
                        {
                            if (max_num > 0)
                            {
                                // The height is a fraction of the scale; with max_num 50, a 25 %
                                // bucket gives 0.5 and is drawn halfway up. The division is done
                                // in float because the values are float.
                                float current_percentage = GlobalDataSet.SeriesSets[count].Values[i] / max_num;
                                int current_x = padding + ((i + 1) * (width - padding_right - padding) / 13);
                                int current_y = add_Y_buffer + padding_top + (height - padding_bottom - padding_top - add_Y_buffer) - (int)(current_percentage * (height - padding_bottom - padding_top - add_Y_buffer));

                                if (i == 0)
                                {
                                    // The first segment runs flat from the left border at the
                                    // first bucket's height, not up from zero.
                                    previous_y = current_y;
                                }
                                gfx.DrawLine(p, previous_x, previous_y, current_x, current_y);
                                gfx.DrawRectangle(p, current_x - 3, current_y - 2, 4, 4);
                                previous_x = current_x;
                                previous_y = current_y;

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
                count++;
            }
        }

        /// <summary>
        /// The GetSpan.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        public int GetSpan()
        {
            // Returns how many days the end lies after the start for the current range type, so a
            // window covers Span + 1 days. The jump commands use it to keep the window length.
            // Custom uses the whole-day difference of the current selection, and an unknown range
            // type gives 0.
            DateTime StartDate = DateTime.Parse(SelectedStartDate);
            DateTime EndDate = DateTime.Parse(SelectedEndDate);
            int span = 0;
            if (range_type.Equals("12 Month Span"))
            {
                // 364 days after the start, so the window holds 365 days counting both ends.
                span = 364;
            }
            else if (range_type.Equals("4 Week Span"))
            {
                span = 27;
            }
            else if (range_type.Equals("One Week Span"))
            {
                span = 6;
            }
            else if (range_type.Equals("One Day Span"))
            {
                span = 0;
            }
            else if (range_type.Equals("Custom"))
            {
                span = (EndDate - StartDate).Days;
            }
            else if (range_type.Equals("One Week Ahead"))
            {
                span= 6;
            }
            else if (range_type.Equals("4 Weeks Ahead"))
            {
                span =27;
            }

            return span;
        }

        /// <summary>
        /// The AdjustDates.
        /// </summary>
        /// <param name="days">The days<see cref="int"/>.</param>
        public void AdjustDates(int days)
        {
            try
            {
                // Slides the window by the given days while keeping its length from GetSpan,
                // clamped to the data range. bManipulating stops the date setters from
                // recomputing, and it is cleared after the catch so it is reset even when parsing
                // fails.
                bManipulating = true;
                DateTime StartDate = DateTime.Parse(SelectedStartDate);
                DateTime EndDate = DateTime.Parse(SelectedEndDate);
                DateTime RangeStart = DateTime.Parse(RangeStartDate);
                DateTime RangeEnd = DateTime.Parse(RangeEndDate);
                int Span = GetSpan();
                // For example, take a 7-day window (span 6) starting on day 10 and moved by +7.
                // The start becomes day 17 and the end day 23, provided day 17 is not before
                // RangeStart and day 23 is not after RangeEnd. If the shifted start falls before
                // RangeStart, the window begins at RangeStart instead.
                if (StartDate.AddDays(days) < RangeStart)
                {
                    SelectedStartDate = RangeStartDate;
                }
                else if (StartDate.AddDays(days + Span) > RangeEnd)
                {
                    // The window is pinned to end on RangeEnd, so the start is set by
                    // subtracting Span from RangeEnd. This value depends on neither days nor
                    // StartDate.
                    DateTime dt = RangeEnd.AddDays(-Span);
                    SelectedStartDate = dt.ToShortDateString();
                }
                else
                {
                    DateTime dt = StartDate.AddDays(days);
                    SelectedStartDate = dt.ToShortDateString();
                }
                // The end is always rebuilt from the chosen start, so the window keeps Span + 1
                // days whichever branch ran.
                DateTime dt_end = DateTime.Parse(SelectedStartDate);
                dt_end = dt_end.AddDays(Span);
                SelectedEndDate = dt_end.ToShortDateString();
                // One recompute after both dates are final.
                CalculateDataSeries();
                Chart = GenerateChart();
                chart_title = GenerateChartTitle();
            }
            catch
            {

            }
            bManipulating = false;
        }

        /// <summary>
        /// The bIsEnabled.
        /// </summary>
        /// <param name="index">The index<see cref="int"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool bIsEnabled(int index)
        {
            // Maps a unit position to its check box property. Positions outside 0 to 19 report
            // false, so such units are not drawn or exported.
            switch (index)
            {
                case 0:
                    return RWEnabled0;
                case 1:
                    return RWEnabled1;
                case 2:
                    return RWEnabled2;
                case 3:
                    return RWEnabled3;
                case 4:
                    return RWEnabled4;
                case 5:
                    return RWEnabled5;
                case 6:
                    return RWEnabled6;
                case 7:
                    return RWEnabled7;
                case 8:
                    return RWEnabled8;
                case 9:
                    return RWEnabled9;
                case 10:
                    return RWEnabled10;
                case 11:
                    return RWEnabled11;
                case 12:
                    return RWEnabled12;
                case 13:
                    return RWEnabled13;
                case 14:
                    return RWEnabled14;
                case 15:
                    return RWEnabled15;
                case 16:
                    return RWEnabled16;
                case 17:
                    return RWEnabled17;
                case 18:
                    return RWEnabled18;
                case 19:
                    return RWEnabled19;
                default:
                    return false;
            }
        }
        #endregion

        #region On Chart Commands
        /// <summary>
        /// The JumpToStart.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpToStart(object sender)
        {
            try
            {
                // SelectedStartDate changes before GetSpan runs. For a Custom range the span is
                // therefore measured from RangeStartDate to the existing end, and the end date
                // stays where it was. Fixed ranges put the end Span days after RangeStartDate.
                bManipulating = true;
                DateTime dt_Start = DateTime.Parse(RangeStartDate);
                SelectedStartDate = RangeStartDate;
                SelectedEndDate = dt_Start.AddDays(GetSpan()).ToShortDateString();
                CalculateDataSeries();
                Chart = GenerateChart();
                chart_title = GenerateChartTitle();
            }
            catch
            {

            }

            bManipulating = false;
        }

        /// <summary>
        /// The JumpToToday.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpToToday(object sender)
        {
            try
            {
                // Ends the window today and starts it Span days earlier. The span is read before
                // either date changes, and ToShortDateString drops the time of day.
                bManipulating = true;
                DateTime dt = DateTime.Now;
                int Span = GetSpan();
                dt = dt.AddDays(-Span);
                SelectedStartDate = dt.ToShortDateString();
                dt = DateTime.Now;
                SelectedEndDate = dt.ToShortDateString();
                CalculateDataSeries();
                Chart = GenerateChart();
                chart_title = GenerateChartTitle();
            }
            catch
            {

            }
            bManipulating = false;
        }

        /// <summary>
        /// The JumpToEnd.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpToEnd(object sender)
        {
            try
            {
                // GetSpan is read while both dates are still unchanged. The window is then set to
                // end on RangeEndDate and start Span days before it.
                bManipulating = true;
                DateTime dt_Start = DateTime.Parse(RangeEndDate);
                SelectedStartDate = dt_Start.AddDays(-GetSpan()).ToShortDateString();
                SelectedEndDate = RangeEndDate;
                CalculateDataSeries();
                Chart = GenerateChart();
                chart_title = GenerateChartTitle();
            }
            catch
            {

            }

            bManipulating = false;
        }

        /// <summary>
        /// The JumpDayAhead.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpDayAhead(object sender)
        {
            try
            {
                // Slides the window one day later. The Day, Week and 4 Weeks commands pass 1, 7
                // and 28 days, negative for the Back variants.
                AdjustDates(1);
            }
            catch
            { }
        }

        /// <summary>
        /// The JumpDayBack.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpDayBack(object sender)
        {
            try
            {
                // One day earlier through AdjustDates, which clamps the window to the data range.
                AdjustDates(-1);
            }
            catch
            { }
        }

        /// <summary>
        /// The JumpWeekBack.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpWeekBack(object sender)
        {
            try
            {
                // Seven days earlier, keeping the window length.
                AdjustDates(-7);
            }
            catch
            { }
        }

        /// <summary>
        /// The JumpWeekAhead.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void JumpWeekAhead(object sender)
        {
            try
            {
                // Seven days later, keeping the window length.
                AdjustDates(7);
            }
            catch
            { }
        }

        /// <summary>
        /// The Jump4WeeksBack.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void Jump4WeeksBack(object sender)
        {
            try
            {
                // Twenty-eight days earlier, keeping the window length.
                AdjustDates(-28);
            }
            catch
            { }
        }

        /// <summary>
        /// The Jump4WeeksAhead.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void Jump4WeeksAhead(object sender)
        {
            try
            {
                // Twenty-eight days later, keeping the window length.
                AdjustDates(28);
            }
            catch
            { }
        }

        /// <summary>
        /// The SaveChartToFile.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void SaveChartToFile(object sender)
        {
            try
            {
                // GenerateChart(true) shows the save dialog and writes the file itself; in that
                // mode its return value is null.
                BitmapSource Temp = GenerateChart(true);
            }
            catch { }
        }

        /// <summary>
        /// The SaveChartToClipboard.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void SaveChartToClipboard(object sender)
        {
            try
            {
                // Clipboard output uses the wider layout with the title and legend, but skips the
                // file dialog and returns the BitmapSource to copy.
                System.Windows.Clipboard.SetImage(GenerateChart(false, true));
            }
            catch { }
        }

        /// <summary>
        /// The SaveDataToFile: writes the values behind the chart, one line for each checked unit
        /// (its name, then the values of its series), to a CSV file the user picks.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void SaveDataToFile(object sender)
        {
            try
            {
                // Writes the series as last computed. The daily report gives 145 raw slot counts
                // per unit, not the percentages drawn; the other reports give 13 monthly values.
                System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
                saveDialog.Filter = "csv files (*.csv)|*.csv";
                saveDialog.RestoreDirectory = true;
                if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(saveDialog.FileName))
                    {
                        writer.WriteLine(chart_title);
                        int count = 0;
                        foreach (RWMeetings RWM in RWMeetings.MeetingsForAllRWs)
                        {
                            // Disabled units are left out, but count still advances, so the
                            // indexes stay aligned with the series.
                            if (bIsEnabled(count))
                            {
                                // The invariant culture keeps the decimal separator a dot, so it
                                // cannot be confused with the commas between fields.
                                List<string> values = GlobalDataSet.SeriesSets[count].Values.ConvertAll(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture));
                                // Unlike the chart names, every exported row carries the unit ID
                                // in brackets, whether or not the name is shared.
                                writer.WriteLine(RWM.Name + " (" + RWM.ID + ")," + string.Join(",", values));
                            }
                            count++;
                        }
                    }
                }
            }
            catch { }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The CheckAll.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void CheckAll(object sender)
        {
            try
            {
                // bManipulating is cleared just before the last assignment. The first nineteen
                // assignments only store their values, and RWEnabled19 alone redraws the chart,
                // once, with every flag in place.
                bManipulating = true;
                RWEnabled0 = true;
                RWEnabled1 = true;
                RWEnabled2 = true;
                RWEnabled3 = true;
                RWEnabled4 = true;
                RWEnabled5 = true;
                RWEnabled6 = true;
                RWEnabled7 = true;
                RWEnabled8 = true;
                RWEnabled9 = true;
                RWEnabled10 = true;
                RWEnabled11 = true;
                RWEnabled12 = true;
                RWEnabled13 = true;
                RWEnabled14 = true;
                RWEnabled15 = true;
                RWEnabled16 = true;
                RWEnabled17 = true;
                RWEnabled18 = true;
                bManipulating = false;
                RWEnabled19 = true;
            }
            catch { }
        }

        /// <summary>
        /// The UncheckAll.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        public void UncheckAll(object sender)
        {
            try
            {
                // Same ordering as CheckAll, so the chart is redrawn once, with every unit hidden.
                bManipulating = true;
                RWEnabled0 = false;
                RWEnabled1 = false;
                RWEnabled2 = false;
                RWEnabled3 = false;
                RWEnabled4 = false;
                RWEnabled5 = false;
                RWEnabled6 = false;
                RWEnabled7 = false;
                RWEnabled8 = false;
                RWEnabled9 = false;
                RWEnabled10 = false;
                RWEnabled11 = false;
                RWEnabled12 = false;
                RWEnabled13 = false;
                RWEnabled14 = false;
                RWEnabled15 = false;
                RWEnabled16 = false;
                RWEnabled17 = false;
                RWEnabled18 = false;
                bManipulating = false;
                RWEnabled19 = false;
            }
            catch { }
        }

        /// <summary>
        /// The Save.
        /// </summary>
        private void Save()
        {
            try
            {
                // Closes the dialog and records OK in _DialogOperation for the caller to read.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// The CloseDialog.
        /// </summary>
        private void CloseDialog()
        {
            try
            {
                // Same as Save, but records Cancel.
                _dialogService.CloseEmptyDialog();
                _DialogOperation = DialogOperation.Cancel;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// The CanExecute.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CanExecute()
        {
            try
            {
                // Always true, so OK is always enabled.
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        /// <summary>
        /// The CanExecuteCancel.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CanExecuteCancel()
        {
            try
            {
                // Always true, so Cancel is always enabled.
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }
        #endregion

        #region On Change / Validations 

        /// <summary>
        /// Validate
        /// </summary>
        public override void Validate()
        {
            // No checks are made, so validation never blocks OK.
            try
            {
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// The RegisterPropertyMap.
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// Raise Commands
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Only the OK command is re-queried; its check always returns true.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        #region Data Set structures

        /// <summary>
        /// Defines the <see cref="DataPointStruct" />.
        /// </summary>
        public abstract class DataPointStruct
        {
            /// <summary>
            /// Defines the Values.
            /// </summary>
            public List<float> Values;
        }

        /// <summary>
        /// Defines the <see cref="DataPoints" />.
        /// </summary>
        public class DataPoints : DataPointStruct
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="DataPoints"/> class.
            /// </summary>
            public DataPoints()
            {
                // One series of chart values: 145 slot counts for the daily report or 13 monthly
                // figures, refilled in place by the calculations.
                Values = new List<float>();
            }
        }

        /// <summary>
        /// Defines the <see cref="DataSetStruct" />.
        /// </summary>
        public abstract class DataSetStruct
        {
            /// <summary>
            /// Defines the Max_Value.
            /// </summary>
            public float Max_Value { get; set; }
            /// <summary>
            /// Defines the SeriesSets.
            /// </summary>
            public List<DataPoints> SeriesSets;
        }

        /// <summary>
        /// Defines the <see cref="DataSet" />.
        /// </summary>
        public class DataSet : DataSetStruct
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="DataSet"/> class.
            /// </summary>
            public DataSet()
            {
                try
                {
                    // Exactly twenty series, one per unit position, sharing a single Max_Value so
                    // every unit is drawn on the same axis.
                    Max_Value = 0;
                    SeriesSets = new List<DataPoints>();
                    for (int i = 0; i < 20; i++)
                    {
                        DataPoints NewSeries = new DataPoints();
                        SeriesSets.Add(NewSeries);
                    }
                }
                catch (Exception ex)
                {
                    string msg = ex.Message;
                }
            }
        }
        #endregion



        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
        }
    }
}
