using System;
using System.Collections;
using System.Data;
using System.Text;

namespace AccessUtils
{
    /// <summary>The tables in which connectors hand the terminal's data to their callers.</summary>
    public static class AccessUtils
    {
        /// <summary>One row per attendance record.</summary>
        public static DataTable GenerateGeneralLogTable()
        {
            return CreateTable("GeneralLog", "EnrollNumber", typeof(String), "VerifyMode", typeof(Int32), "InOutMode", typeof(Int32), "WorkCode", typeof(String), "Date", typeof(DateTime), "CardNumber", typeof(String), "DoorNumber", typeof(Int32));
        }

        /// <summary>One row per fingerprint template read as text.</summary>
        public static DataTable GenerateFingerStrTable()
        {
            return CreateTable("FingerStr", "ErrorCode", typeof(Int32), "EnrollData", typeof(String), "Privilege", typeof(Int32));
        }

        /// <summary>One row per user, with the user's fingerprints in a nested table.</summary>
        public static DataTable GenerateUserInformationTable()
        {
            return CreateTable("UserInformation", "EnrollNumber", typeof(String), "Name", typeof(String), "Password", typeof(String), "Privilege", typeof(Int32), "Enabled", typeof(Boolean), "RFIDCardNumber", typeof(String), "Fingers", typeof(DataTable), "HasAccess", typeof(Boolean), "ScheduleGroup", typeof(Int32), "Faces", typeof(DataTable), "Palms", typeof(DataTable));
        }

        /// <summary>One row per finger of a user.</summary>
        public static DataTable GenerateFingerTable()
        {
            return CreateTable("Finger", "FingerIndex", typeof(Int32), "Template", typeof(String), "TemplateLength", typeof(Int32), "TemplateBytes", typeof(Byte[]));
        }

        private static DataTable CreateTable(String tableName, params object[] columns)
        {
            DataTable table = new DataTable(tableName);
            for (int i = 0; i < columns.Length; i += 2)
            {
                table.Columns.Add((String)columns[i], (Type)columns[i + 1]);
            }
            return table;
        }
    }

    /// <summary>
    /// One day's access schedule: up to three blocks, each from a start to a stop time; a block
    /// without both times is not set.
    /// </summary>
    public class DayScheduleBlock
    {
        public DateTime? StartTime1 { get; set; }
        public DateTime? StopTime1 { get; set; }
        public DateTime? StartTime2 { get; set; }
        public DateTime? StopTime2 { get; set; }
        public DateTime? StartTime3 { get; set; }
        public DateTime? StopTime3 { get; set; }

        /// <summary>
        /// The terminal's week string for block 1, 2 or 3: from Sunday to Saturday, each day's
        /// block as its start then its stop in HHmm, "00000000" where that day has no such block.
        /// weekTimeZone maps each DayOfWeek to that day's DayScheduleBlock.
        /// </summary>
        public String GetTZStringZK(Hashtable weekTimeZone, int block)
        {
            StringBuilder tzString = new StringBuilder();
            for (DayOfWeek day = DayOfWeek.Sunday; day <= DayOfWeek.Saturday; day++)
            {
                DayScheduleBlock schedule = weekTimeZone[day] as DayScheduleBlock;
                DateTime? start = null, stop = null;
                if (schedule != null && block == 1) { start = schedule.StartTime1; stop = schedule.StopTime1; }
                if (schedule != null && block == 2) { start = schedule.StartTime2; stop = schedule.StopTime2; }
                if (schedule != null && block == 3) { start = schedule.StartTime3; stop = schedule.StopTime3; }
                tzString.Append(start.HasValue && stop.HasValue ? start.Value.ToString("HHmm") + stop.Value.ToString("HHmm") : "00000000");
            }
            return tzString.ToString();
        }
    }
}
