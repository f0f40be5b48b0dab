using System;
using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Common
{
  /// <summary>
  /// Analytics parameters.
  /// </summary>
  public abstract class AnalyticsStruct
	{
		#region Public variables

    /// <summary>
    /// Gets or sets the desired months per analytics step.
    /// For example, to group analytics by months this value must be 1.
    /// To group analytics by quarters this value must be 3.
    /// </summary>
    /// <value>The months per step.</value>
    public int Months_per_Step
    {
      // The step size in months; the constructor's loop only ends if this value is positive.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the total number of analytics steps.
    /// </summary>
    /// <value>The total steps.</value>
    public int Total_Steps
    {
      // Always at least 1 when set by the AnalyticsValues constructor.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    /// <value>The start date.</value>
    public DateTime StartDate
    {
      // Set by AnalyticsValues to the first day of the start month, at midnight.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    /// <value>The end date.</value>
    public DateTime EndDate
    {
      // Set by AnalyticsValues to the last day of the end month, at midnight, so times later that
      // day fall after it.
      get;
      set;
    }

    // What the download step fetches and what it read (FrontPanelViewModel.DownloadAnalytics).
    public bool GET_BuildingLocationFlag { get; set; }
    public int GET_SystemLogFlag { get; set; }
    public int GET_EventLogFlag { get; set; }
    public List<string> SysLog_List { get; set; } = new List<string>();
    public List<string> EventLog_List { get; set; } = new List<string>();
    public string tempcnt { get; set; }
    public int tempCurIterationIndex { get; set; }
    public bool SYSTEM_BUSY_FLAG { get; set; }
    #endregion
  }
}
