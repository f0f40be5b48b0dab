/*
 * Defines a room-device record with starting defaults and a nested container for meeting
 * analytics. Meeting data nests from the group, to one RWMeetings per device holding a list of
 * months, to RWMonthOfMeetings holding 31 day slots, to RWDayOfMeetings holding RWMeeting entries
 * sorted by start-time text. Calls flow downward: RWMeetings.AddMeeting picks the month by offset,
 * the month checks the input, picks the day and parses attendees, and the day inserts the meeting
 * in order.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace Fenvalor.Application.RWAdmin.Common
{
        /// <summary>
        /// The constructor gives every inherited member a starting value: empty strings, status
        /// Black, type RW20 over HTTP, alive and not in error, three tries for each retry counter
        /// and no request active. RebootStartTime is the local time at construction.
        /// </summary>
        public class RWUnit : RoomWizardDeviceProperties
        {

            public RWUnit()
            {
                this.IP = string.Empty;
                this.Name = string.Empty;
                this.HostName = string.Empty;
                this.Status = Enum.DeviceStatus.Black;
                this.Type = Enum.UnitType.RW20;
                this.Protocol = Enum.UnitProtocol.HTTP;
                this.BuddyExist = false;
                this.Version = string.Empty;
                this.Patch = string.Empty;
                this.Macaddr = string.Empty;
                this.SN = string.Empty;
                this.Connector = string.Empty;
                this.IsAbandoned = false;
                this.IsAlive = true;
                this.IsInError = false;
                this.IsWaitingForReady = false;
                this.NumberOfRebootsRemaining = 0;
                this.RebootStartTime = System.DateTime.Now;
                this.Retries = 3; // recovery purposes
                this.IsUnlocked = false; // recovery purposes

                this.OriginalPW = "";
                this.Status_Retries = 3;
                this.Config_Retries = 3;
                this.Properties_Retries = 3;
                this.bStatus_Request_Active = false;
                this.bConfig_Request_Active = false;
                this.bProperties_Request_Active = false;
                
            }
        }

    /// <summary>
    /// Times are kept as strings, so ordering compares text rather than parsed times.
    /// </summary>
    public abstract class AnalyticsRWMeetingStruct
    {
        public string Start_Time;
        public string End_Time;
        public string Operation;
        public string FP_Operation;
        public int Attendees;
    }
    public class RWMeeting : AnalyticsRWMeetingStruct
    {

        /// <summary>
        /// Arguments are copied as given, with no parsing or checks here.
        /// </summary>
        public RWMeeting(string pStart_Time, string pEnd_Time, string pOperation, string pFP_Operation, int pAttendees)
        {
            this.Start_Time = pStart_Time;
            this.End_Time = pEnd_Time;
            this.Operation = pOperation;
            this.FP_Operation = pFP_Operation;
            this.Attendees = pAttendees;
        }
    }
    public abstract class AnalyticsDayOfMeetingsStruct
    {
        public List<RWMeeting> DayMeetings;
    }
    public class RWDayOfMeetings : AnalyticsDayOfMeetingsStruct
    {
        public RWDayOfMeetings()
        {
            DayMeetings = new List<RWMeeting>(); 
        }

        /// <summary>
        /// Finds the first meeting whose start text is not less than pST and inserts before it,
        /// which keeps DayMeetings ascending. For example, with starts 08:00 and 10:00, adding
        /// 09:00 counts one smaller start and inserts at index 1. An equal start stops the scan, so
        /// the newest of several equal times goes first.
        /// </summary>
        public void AddMeeting( string pST, string pET, string pOP, string pFP, int pAT)
        {
            // we need to make sure the Meetings for the day are ordered by start t in ascending order
            RWMeeting rWMeeting = new RWMeeting(pST, pET, pOP, pFP, pAT);
            try
            {
                int InsertPosition = 0;
                foreach (RWMeeting rWM in DayMeetings)
                {
                    // CompareTo orders by text, so times sort as times only when written in the
                    // same fixed-width form, such as 09:00 rather than 9:00.
                    if (rWM.Start_Time.CompareTo(pST) < 0)
                    {
                        InsertPosition++;
                    }
                    else
                    {
                        break;
                    }
                }
                DayMeetings.Insert(InsertPosition, rWMeeting);
            }
            catch (System.Exception any)
            {
                String exceptstr = any.Message;
            }
         }
    }
    public abstract class AnalyticsMonthOfMeetingsStruct
    {
        public List<RWDayOfMeetings> DayMeetingsList;
    }

    public class RWMonthOfMeetings : AnalyticsMonthOfMeetingsStruct
    {
        /// <summary>
        /// Always creates 31 empty day slots, one per possible day number, whatever the month's
        /// length.
        /// </summary>
        public RWMonthOfMeetings()
        {
            try
            {
                DayMeetingsList = new List<RWDayOfMeetings>();
                for (Int32 i = 0; i < 31; ++i)
                {
                    RWDayOfMeetings rWDayOfMeetings = new RWDayOfMeetings();
                    DayMeetingsList.Add(rWDayOfMeetings);
                }
            }
            catch (System.Exception any)
            {
                String exceptstr = any.Message;
            }
        }

        /// <summary>
        /// A meeting is added only when pDay is 1 to 31 and the start, end and attendee texts are
        /// non-empty; other input is ignored. Day 1 maps to slot 0. The operation texts may be null
        /// or empty.
        /// </summary>
        public void AddMeeting(int pDay, string pStart, string pEnd, string pOp, string pFPOp, string pATTs)
        {
            // we are not checking the month right now . if any paseed in and is not right, it will exception. when we use the month offset,
            // we need to check. 
            try
            {
                if (( pDay > 0) && (pDay <= 31) &&
                        (!String.IsNullOrEmpty(pStart)) &&
                        (!String.IsNullOrEmpty(pEnd)) &&
                        (!String.IsNullOrEmpty(pATTs)))
                {
                    // Non-numeric attendee text throws here, and the catch below drops the
                    // meeting. A negative count such as -2 is stored as 0.
                    Int32 iATTs = Int32.Parse(pATTs);
                    if (iATTs < 0)
                    {
                        iATTs = 0;

                    }
                    DayMeetingsList[pDay - 1].AddMeeting(pStart, pEnd, pOp, pFPOp, iATTs);
                }
                else
                {

                }
            }
            catch (System.Exception any)
            {
                String exceptstr = any.Message;
            }
        }
    }

    public abstract class AnalyticsRWMeetingsStruct
    {
        private String id;
        private String name;
        private List<RWMonthOfMeetings> meetingsForEachMonth;

        public String ID
        {
            get { return id; }
            set { id = value; }
        }
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        public List<RWMonthOfMeetings> MeetingsForEachMonth
        {
            get { return meetingsForEachMonth; }
            set { meetingsForEachMonth = value; }
        }
    }
    public class RWMeetings : AnalyticsRWMeetingsStruct
    {
        /// <summary>
        /// Builds pNum_Months empty months; a count of zero or less leaves the list empty.
        /// </summary>
        public RWMeetings(String pID, String pName, Int32 pNum_Months)
        {
            try
            {
                this.ID = pID;
                this.Name = pName;
                MeetingsForEachMonth = new List<RWMonthOfMeetings>();
                for (Int32 i = 0; i < pNum_Months; ++i) 
                {
                    RWMonthOfMeetings rWMonthOfMeetings = new RWMonthOfMeetings();
                    MeetingsForEachMonth.Add(rWMonthOfMeetings);
                }
            }
            catch (System.Exception any)
            {
                String exceptstr = any.Message;
            }

        }
        public void AddMeeting(int pDay, int pMonthOffset, string pStart, string pEnd, string pOp, string pFPOp, string pATTs)
        {
            // pMonthOffset is a 0-based index with no bounds check or catch here, so an offset
            // outside 0 to count-1 throws to the caller.
            MeetingsForEachMonth[pMonthOffset].AddMeeting(pDay, pStart, pEnd, pOp, pFPOp, pATTs);
        }
    }

    /// <summary>
    /// Holds a device count, a start month and year, a month count and the per-device meeting
    /// lists. Nothing here keeps Num_RWs or Num_Months in step with the list.
    /// </summary>
    public abstract class AnalyticsRWGroupMeetingsStruct
    {
        private Int32 numRWs;
        private Int32 startMonth;
        private Int32 startYear;
        private Int32 numMonths;
        private List<RWMeetings> meetingsForAllRWs;

        public Int32 Num_RWs
        {
            get { return numRWs; }
            set { numRWs = value; }
        }
        public Int32 Start_Month
        {
            get { return startMonth; }
            set { startMonth = value; }
        }
        public Int32 Start_Year
        {
            get { return startYear; }
            set { startYear = value; }
        }
        public Int32 Num_Months
        {
            get { return numMonths; }
            set { numMonths = value; }
        }
        public List<RWMeetings> MeetingsForAllRWs
        {
            get { return meetingsForAllRWs; }
            set { meetingsForAllRWs = value; }
        }
    }
}
