/*
 * Holds the state of one mailbox-file row: a selection flag, the file path, Office 365
 * credentials, an image and an authentication flag. The notifying setters store the new value and
 * then call OnPropertyChanged. For the two credential properties, OnPropertyChanged also raises
 * eveCredentialUpdated and passes the row itself, so one listener can read both the user ID and
 * the password. Any exception thrown by a listener is swallowed there.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Office_365_Import.Classes;

namespace Office_365_Import.Classes
{
    /// <summary>
    /// One grid row per mailbox file. Changing the user ID or password raises PropertyChanged and
    /// then eveCredentialUpdated.
    /// </summary>
    public class GridDataItem : INotifyPropertyChanged
    {
        private string password;
        private string o365Userid;
        private bool isselected;

        /// <summary>
        /// The changed item is passed in, so one handler can serve every row without capturing it.
        /// </summary>
        public delegate void CredentialUpdated(GridDataItem p_objItem);
        public event CredentialUpdated eveCredentialUpdated;

        public GridDataItem()
        {
            // Starting at empty rather than null means a first assignment of "" raises no event.
            password = "";
            o365Userid = "";
        }

        public bool IsSelected
        {
            get { return isselected; }
            set
            {
                if (isselected != value)
                {
                    // The field is stored before notifying, so handlers that read the property see
                    // the new value.
                    isselected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public string FilePath { get; set; }

        public string Office365UserID
        {
            get { return o365Userid; }
            set
            {
                // Assigning the same value raises neither PropertyChanged nor
                // eveCredentialUpdated.
                if (o365Userid != value)
                {
                    o365Userid = value;
                    OnPropertyChanged("Office365UserID");
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        private BitmapImage img;
        public BitmapImage ImageFilePath
        {
            get { return img; }

            set
            {
                if (img != value)
                {
                    img = value;
                    OnPropertyChanged("ImageFilePath");
                }
            }
        }

        private bool m_bIsAuthenticated;
        /// <summary>
        /// Setting this raises no PropertyChanged, so bound views are not told when it changes.
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return m_bIsAuthenticated;
            }
            set
            {
                m_bIsAuthenticated = value;
            }
        }

        //PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // An exception from any handler is discarded and the assignment is kept. If a
            // PropertyChanged handler throws, eveCredentialUpdated is skipped for that change.
            try
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }

                // Raised whether or not PropertyChanged has a subscriber.
                if(name == "Office365UserID" || name == "Password")
                {
                    // Reached only when the names passed by the two credential setters match these
                    // literals, so changing either string stops this event for that property.
                    if (eveCredentialUpdated != null)
                        eveCredentialUpdated(this);
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
