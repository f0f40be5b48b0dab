/*
 * Keeps one RWMeetings entry per unit for a window of months beginning at a start month and year,
 * then stores and reads meetings by unit ID and calendar date. Each date maps to a zero-based
 * month index in that window, and only the start year and the year after it are accepted. Every
 * method catches its own exceptions, so callers never see one.
 */
using System.Collections.Generic;
using System;

namespace Fenvalor.Application.RWAdmin.Common
{
  /// <summary>
  /// List of rooms with meetings.
  /// </summary>
  /// 
  public class RWGroupMeetings : AnalyticsRWGroupMeetingsStruct
  {
    /// <summary>
    /// Each unit gets an RWMeetings built from its IP and name and sized for pNum_Months; a null
    /// list throws before MeetingsForAllRWs is assigned.
    /// </summary>
    public RWGroupMeetings(int pStart_Month, int pStart_Year, int pNum_Months, List<RWUnit> pRWList)
    {
      RWMeetings rwm;
      String s;

      try
      {
		Num_RWs = pRWList.Count;
		Start_Month = pStart_Month;
		Start_Year = pStart_Year;
        Num_Months = pNum_Months;
        MeetingsForAllRWs = new List<RWMeetings>();
        foreach (RWUnit rw in pRWList)
        {
          rwm = new RWMeetings(rw.IP, rw.Name, pNum_Months);
          MeetingsForAllRWs.Add(rwm);
        }
      }
      catch (Exception e)
      {
        s = e.Message;
      }
    }

    /// <summary>
    /// int.Parse throws on non-numeric day, month or year, so that meeting is not stored; every
    /// unit whose ID matches receives it.
    /// </summary>
    public void AddMeeting(String pID, String pStart_Day, String pStart_Month, String pStart_Year, 
	    String pStart_Time, String pEnd_Time, String pOperation, String pFP_Operation, String pAttendees)
    {
      int iYear, iMonth, iDay, iMonthIndex;
      String s;

      try
      {
        iYear = int.Parse(pStart_Year);
        iMonth = int.Parse(pStart_Month);
        iDay = int.Parse(pStart_Day);

        foreach (RWMeetings meets in MeetingsForAllRWs)
        {
          if (meets.ID.Equals(pID))
          {
			iMonthIndex = 0;
			if (iYear == Start_Year)
			{
				iMonthIndex = iMonth - Start_Month;
			}
			else
			if (iYear == (Start_Year + 1))
			{
				// Example: with start month 11, month 2 of the next year gives 2 + (12 - 11) = 3,
				// after November 0, December 1 and January 2.
				iMonthIndex = iMonth + (12 - Start_Month);
				// Continue skips this unit only, and the scan goes on with the next one.
				if (iMonthIndex >= Num_Months) continue;
			}
			else continue;

            meets.AddMeeting(iDay, iMonthIndex, pStart_Time, pEnd_Time, pOperation, pFP_Operation, pAttendees);
          }
        }
      }
      catch (Exception e)
      {
        s = e.Message;
      }
    }

    public List<RWMeeting> GetDayOfMeetings(String pID, int pDay, int pMonth, int pYear)
    {
		int iMonthIndex = 0;
      String s;

      try
      {
        foreach (RWMeetings meets in MeetingsForAllRWs)
        {
          if (meets.ID.Equals(pID))
          {
			if (pYear == Start_Year)
			{
				iMonthIndex = pMonth - Start_Month;
			}
			else
			if (pYear == (Start_Year + 1))
			{
				iMonthIndex = pMonth + (12 - Start_Month);
				if (iMonthIndex >= Num_Months) continue;
			}
			else continue;
			
			if (iMonthIndex < 0) continue;

            // pDay is one-based; a day or month outside the stored lists throws, which is caught,
            // and the method then returns null.
            return (meets.MeetingsForEachMonth[iMonthIndex].DayMeetingsList[pDay-1].DayMeetings);
          }
        }
      }
      catch (Exception e)
      {
        s = e.Message;
      }
      // Null means no unit matched, the date fell outside the window, or a lookup threw.
      return (null);
    }
  }
}
