/*
 * Holds per-file counts of mails, calendars, tasks and contacts plus a progress value, and raises
 * PropertyChanged when any of those five numbers changes. IsCompleted, FilePath and FileName are
 * plain auto-properties with no notification, so listeners are not told when they change.
 */
using System.ComponentModel;

namespace Office_365_Import.Classes
{
    public class ExportViewRecord : INotifyPropertyChanged
    {
        /// <summary>
        /// These fields start at zero, so setting a property to 0 on a new record raises no event.
        /// </summary>
        int f_mails;
        int f_cal;
        int f_tasks;
        int f_contacts;
        int f_progress;

        public bool IsCompleted { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }

        public int Mails
        {
            get { return f_mails; }
            set
            {
                // The equality check suppresses repeat events: setting Mails to 5 twice notifies
                // only once.
                if (f_mails != value)
                {
                    f_mails = value;
                    // The string must match the property name exactly, or listeners watching Mails
                    // will not see the change.
                    OnPropertyChanged("Mails");
                }
            }
        }

        public int Calendars
        {
            get { return f_cal; }
            set
            {
                if (f_cal != value)
                {
                    f_cal = value;
                    OnPropertyChanged("Calendars");
                }
            }
        }
        public int Tasks
        {
            get { return f_tasks; }
            set
            {
                if (f_tasks != value)
                {
                    f_tasks = value;
                    OnPropertyChanged("Tasks");
                }
            }
        }

        public int Contacts
        {
            get { return f_contacts; }
            set
            {
                if (f_contacts != value)
                {
                    f_contacts = value;
                    OnPropertyChanged("Contacts");
                }
            }
        }

        public int ProgressValue
        {
            get { return f_progress; }
            set
            {
                if (f_progress != value)
                {
                    f_progress = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate to a local keeps a subscriber removed after the null check from
            // making the call throw.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
