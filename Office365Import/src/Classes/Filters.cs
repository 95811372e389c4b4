/*
 * Carries import options as public fields: admin credentials, which item types to import, a date
 * range per type, a folder include list and hierarchy and exclusion switches.
 */
using System;
using System.Collections.Generic;

namespace Office_365_Import.Classes
{
    /// <summary>
    /// Renaming or retyping any public field changes what runtime serialization writes and reads.
    /// </summary>
    [Serializable]
    public class Filters
    {
        public bool IsO365Admin;
        public string O365AdminID = "";
        public string O365AdminPass = "";
        //Mail
        public bool MailSelected;

        //Contacts
        public bool ContactSelected;

        //Calendars
        public bool CalendarSelected;

        //Tasks
        public bool TaskSelected;

        //Journals
        public bool JournalSelected;

        public bool EmailDateFilter;
        /// <summary>
        /// Unassigned From and To values hold DateTime.MinValue.
        /// </summary>
        public DateTime EmailFrom;
        public DateTime EmailTo;

        public bool CalendarDateFilter;
        public DateTime CalFrom;
        public DateTime CalTo;

        public bool TaskDateFilter;
        public DateTime TaskFrom;
        public DateTime TaskTo;

        public bool JournalDateFilter;
        public DateTime JournalFrom;
        public DateTime JournalTo;

        public bool IsIncludeFold;
        /// <summary>
        /// There is no initializer, so the list stays null until assigned, unlike the empty
        /// credential strings.
        /// </summary>
        public List<string> IncludeFolderList;

        public bool IsMaintainFoldHierarchy;
        public bool IsExcludDelItems;
        public bool IsExcludSentItems;

        public bool IsIncrementalImport = false;
    }
}
