using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class AppointmentID : ItemID
    {
        public string strCalendarID;
    }

    /// <summary>
    /// A calendar entry, written out by the reader as an ICS file at ICSPath.
    /// </summary>
    [Serializable]
    public class AppointmentItem : GenericMessageItem
    {
        public AppointmentID Appointment_ID { get; set; }
        public string ICSPath { get; set; }
    }
}
