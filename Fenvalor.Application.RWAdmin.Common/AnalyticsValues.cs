using System;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Common
{
  /// <summary>
  /// Analytics values.
	/// Parameters:
	/// - desired months per step,
	/// - start date,
	/// - end date.
  /// </summary>
  /// 
  public class AnalyticsValues : AnalyticsStruct
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AnalyticsValues"/> class.
    /// </summary>
    /// <param name="pMonths_per_Step">Desired months per step.</param>
    /// <param name="pStartDate">Start date.</param>
    /// <param name="pEndDate">End date.</param>
    public AnalyticsValues(int pMonths_per_Step, DateTime pStartDate, DateTime pEndDate)
    {
      Months_per_Step = pMonths_per_Step;
      //start on the right month
      StartDate = new DateTime(pStartDate.Year, pStartDate.Month, 1);
      //end on the right month
      DateTime dt = new DateTime(pEndDate.Year, pEndDate.Month, 1);
      // Moving to the first of the next month and stepping back one day gives the last day of the
      // end month, for example 2015-02-14 becomes 2015-02-28.
      dt = dt.AddMonths(1);
      EndDate = dt.AddDays(-1);
      //determine the total number of analytics periods
      try
      {
        // With 1 month per step, 1 Jan to 31 Mar counts three steps, and with 3 months per step it
        // counts one. A start on or after the end counts one step.
        if (EndDate > StartDate && Months_per_Step > 0)
        {
          DateTime s = StartDate;
          DateTime e = EndDate;
          Total_Steps = 0;
          do
          {
            Total_Steps++;
            // A step size of zero or less never reaches this loop and counts as a single step.
            s = s.AddMonths(Months_per_Step);
          } while (s < e);
        }
        else
        {
          Total_Steps = 1;
        }
      }
      catch
      {
          // Any failure in the count falls back to one step so callers always see at least one
          // period.
          Total_Steps = 1;
      }
    }
  }
}
