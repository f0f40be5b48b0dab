using System;
using System.Collections.Generic;
using System.Globalization;
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// One meeting read from a unit's log, in the pieces RWGroupMeetings.AddMeeting takes: the
    /// start date split into day, month and year, start and end times as "HH:mm:ss" (the meeting
    /// lists order them as text), the operation, the front-panel operation ("N" booked at the
    /// panel, "C" cancelled as a no-show) and the number of attendees.
    /// </summary>
    public class analyticsParseRecord
    {
        public string Day { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Operation { get; set; }
        public string FPOperation { get; set; }
        public string Attendees { get; set; }
    }

    /// <summary>
    /// Turns the lines of a unit's meeting log (downloaded from the unit, or a file the user picks)
    /// into meeting records. A meeting line reads
    /// <c>MEETING|yyyy-MM-dd|HH:mm:ss|HH:mm:ss|operation|front-panel operation|attendees</c>,
    /// e.g. <c>MEETING|2026-03-02|09:00:00|10:30:00|Reserve|N|6</c>; an end time before the start
    /// time is a meeting that runs past midnight. Every other line is not a meeting and is passed
    /// over.
    /// </summary>
    public class AnalyticsLogParser
    {
        private const string MEETING_MARKER = "MEETING";
        private const char FIELD_SEPARATOR = '|';
        private const int FIELD_COUNT = 7;

        /// <summary>
        /// Reads the meeting lines of pLines. pRetVal is 0 when every meeting line was read, else
        /// the number of meeting lines that could not be read (they are left out); -1 when the
        /// lines could not be read at all.
        /// </summary>
        public List<analyticsParseRecord> ParseLogFile(List<string> pLines, out int pRetVal)
        {
            List<analyticsParseRecord> lRecords = new List<analyticsParseRecord>();
            pRetVal = 0;
            try
            {
                foreach (string lLine in pLines)
                {
                    string[] lFields = lLine.Trim().Split(FIELD_SEPARATOR);
                    if (!lFields[0].Trim().Equals(MEETING_MARKER))
                    {
                        continue;
                    }

                    DateTime lDate;
                    TimeSpan lStart, lEnd;
                    int lAttendees;
                    if (lFields.Length != FIELD_COUNT ||
                        !DateTime.TryParseExact(lFields[1].Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out lDate) ||
                        !TimeSpan.TryParseExact(lFields[2].Trim(), @"hh\:mm\:ss", CultureInfo.InvariantCulture, out lStart) ||
                        !TimeSpan.TryParseExact(lFields[3].Trim(), @"hh\:mm\:ss", CultureInfo.InvariantCulture, out lEnd) ||
                        !int.TryParse(lFields[6].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lAttendees))
                    {
                        pRetVal++;
                        continue;
                    }

                    lRecords.Add(new analyticsParseRecord
                    {
                        Day = lDate.Day.ToString(CultureInfo.InvariantCulture),
                        Month = lDate.Month.ToString(CultureInfo.InvariantCulture),
                        Year = lDate.Year.ToString(CultureInfo.InvariantCulture),
                        StartTime = lStart.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                        EndTime = lEnd.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                        Operation = lFields[4].Trim(),
                        FPOperation = lFields[5].Trim(),
                        Attendees = lAttendees.ToString(CultureInfo.InvariantCulture)
                    });
                }
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                pRetVal = -1;
            }
            return lRecords;
        }
    }
}
