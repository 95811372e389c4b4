/*
 * Collects the import filter settings for a WPF step: which item kinds to import, optional date
 * ranges for mail, calendars and tasks, an include-folder list, and the folder-hierarchy and
 * incremental flags. The checkbox handlers cascade enabled state: a kind's box enables its filter
 * box, and the filter box enables the button that opens a DateFilter dialog. The chosen ranges and
 * flags are kept in public fields on the view. Import checks connectivity, asks the presenter
 * built around this view to fill a Filters object, and raises eveNextClick only when that
 * succeeds; Previous raises evePreviousClick.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Exchange.WebServices.Data;
using Office_365_Import.Classes;
using Office_365_Import.Presenter;


namespace Office_365_Import.Views
{
    /// <summary>
    /// Interaction logic for FiltersView.xaml
    /// </summary>
    public partial class FiltersView : UserControl
    {
        /// <summary>
        /// Shared logger; each handler with a catch writes the exception and its stack trace here,
        /// prefixed with CLASS_NAME.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("Office365Import");

        /// <summary>
        /// Set in the constructor and used only as the prefix for log messages.
        /// </summary>
        string CLASS_NAME;

        #region Variables
        /// <summary>
        /// Raised by the Import button with the presenter-filled Filters, and only when
        /// GetFilterSettings returns true.
        /// </summary>
        public delegate void NextClick(Filters p_objFilters);
        public event NextClick eveNextClick;
        public delegate void PreviousClick();
        public event PreviousClick evePreviousClick;
        /// <summary>
        /// m_IsMailFilter becomes true only after the mail date dialog confirms a selection, and
        /// the two dates are meaningful only then; a dismissed dialog resets them to
        /// DateTime.MinValue.
        /// </summary>
        public bool m_IsMailFilter = false;
        public DateTime m_MailFromDate;
        public DateTime m_MailToDate;
        /// <summary>
        /// Same contract as the mail flag and dates, for calendars.
        /// </summary>
        public bool m_IsCalFilter = false;
        public DateTime m_CalFromDate;
        public DateTime m_CalToDate;
        /// <summary>
        /// Same contract as the mail flag and dates, for tasks.
        /// </summary>
        public bool m_IsTaskFilter = false;
        public DateTime m_TaskFromDate;
        public DateTime m_TaskToDate;
        /// <summary>
        /// These three flags mirror their checkboxes and are written only by those checkboxes'
        /// handlers.
        /// </summary>
        public bool m_IsMaintainFoldHierarchy = false;
        public bool m_IsIncrementalImport = false;
        public bool m_IsIncludeFolders = false;
        /// <summary>
        /// This same instance becomes the grid's ItemsSource in the constructor, so the grid
        /// displays these IncludeFolders objects.
        /// </summary>
        public List<IncludeFolders> m_ListofIncludFolders = new List<IncludeFolders>();
        /// <summary>
        /// Created last in the constructor, with a reference to this view.
        /// </summary>
        private FiltersViewPresenter m_objPresenter; 
        #endregion

        public FiltersView()
        {
            CLASS_NAME = "FiltersView"; 
            // InitializeComponent creates the named controls, so it must run before the grid
            // binding and the presenter. Handlers wired in XAML can fire while markup loads, which
            // is why most of them check IsInitialized first.
            InitializeComponent();
            DataGridIncludeFoldList.ItemsSource = m_ListofIncludFolders;
            m_objPresenter = new FiltersViewPresenter(this);
        }

        /// <summary>
        /// Branches on the current IsChecked value, so the same method handles both checking and
        /// unchecking the mail box.
        /// </summary>
        private void chkBoxMails_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsInitialized)
                {
                    if (chkBoxMails.IsChecked == true)
                    {
                        chkBoxMailFilter.IsEnabled = true;
                    }
                    else
                    {
                        // Unchecking the child box, not only disabling it, keeps a mail date
                        // filter from staying selected while mail is excluded.
                        if (chkBoxMailFilter.IsChecked == true)
                        {
                            chkBoxMailFilter.IsChecked = false;
                        }
                        chkBoxMailFilter.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> chkBoxMails_Checked_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Enables the mail date button. On uncheck it clears m_IsMailFilter but leaves the stored
        /// dates, so reopening the dialog no longer preloads them.
        /// </summary>
        private void chkBoxMailFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                if (chkBoxMailFilter.IsChecked == true)
                {
                    btnMailfilter.IsEnabled = true;
                }
                else
                {
                    m_IsMailFilter = false;
                    btnMailfilter.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Same cascade as the mail box: it enables or clears and disables the calendar filter box.
        /// </summary>
        private void chkBoxCalendars_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsInitialized)
                {
                    if (chkBoxCalendars.IsChecked == true)
                    {
                        chkBoxCalFilter.IsEnabled = true;
                    }
                    else
                    {
                        if (chkBoxCalFilter.IsChecked == true)
                        {
                            chkBoxCalFilter.IsChecked = false;
                        }
                        chkBoxCalFilter.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> chkBoxMails_Checked_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the mail filter box, for the calendar date button and m_IsCalFilter.
        /// </summary>
        private void chkBoxCalFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                if (chkBoxCalFilter.IsChecked == true)
                {
                    btnCalFilter.IsEnabled = true;
                }
                else
                {
                    m_IsCalFilter = false;
                    btnCalFilter.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Same cascade as the mail box, for the task filter box.
        /// </summary>
        private void chkBoxTasks_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsInitialized)
                {
                    if (chkBoxTasks.IsChecked == true)
                    {
                        chkBoxTaskFilter.IsEnabled = true;
                    }
                    else
                    {
                        if (chkBoxTaskFilter.IsChecked == true)
                        {
                            chkBoxTaskFilter.IsChecked = false;
                        }
                        chkBoxTaskFilter.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> chkBoxMails_Checked_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the mail filter box, for the task date button and m_IsTaskFilter.
        /// </summary>
        private void chkBoxTaskFilter_Checked_1(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                if (chkBoxTaskFilter.IsChecked == true)
                {
                    btnTaskFilter.IsEnabled = true;
                }
                else
                {
                    m_IsTaskFilter = false;
                    btnTaskFilter.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Enables the include-folder grid and sets m_IsIncludeFolders together, so the flag
        /// matches the grid's usable state.
        /// </summary>
        private void chkBoxIncludeFold_Checked_1(object sender, RoutedEventArgs e)
        {
            if (this.IsInitialized)
            {
                if (chkBoxIncludeFold.IsChecked == true)
                {
                    this.DataGridIncludeFoldList.IsEnabled = true;
                    m_IsIncludeFolders = true;
                }
                else
                {
                    this.DataGridIncludeFoldList.IsEnabled = false;
                    this.m_IsIncludeFolders = false;
                }
            }
        }

        /// <summary>
        /// Has no IsInitialized guard; it copies the checkbox state straight into the flag.
        /// </summary>
        private void chkBoxMaintainFoldHierarchy_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chkBoxMaintainFoldHierarchy.IsChecked == true)
                {
                    this.m_IsMaintainFoldHierarchy = true;
                }
                else
                {
                    this.m_IsMaintainFoldHierarchy = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnImport_Click_1(object sender, RoutedEventArgs e)
        {

            try
            {
                // Stops with an alert before any filter is built when no connection is reported.
                if (!Helper.InternetConnection())
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.NETWORK_NOT_AVAILABLE,
                              Choice.OK, IconType.INFORMATION);
                    return;
                }
                // A new Filters is built on each click, so no values carry over from an earlier
                // attempt.
                Filters filters = new Filters();
                // The presenter fills filters through the ref argument. A false result means no
                // event is raised and the user stays on this view.
                if (m_objPresenter.GetFilterSettings(ref filters))
                {
                    if (eveNextClick != null)
                    {
                        eveNextClick(filters);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnImport_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void btnPrevious_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The null check skips raising the event when no handler is attached.
                if (evePreviousClick != null)
                {
                    evePreviousClick();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnPrevious_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void btnMailfilter_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The mail dialog is built with a true argument, while calendars and tasks use the
                // parameterless constructor.
                DateFilter filter = new DateFilter(true);
                // Preloads the pickers only when a mail range is already confirmed, so reopening
                // the dialog shows the previous range.
                if (this.m_IsMailFilter == true)
                {
                    filter.dtPickerFrom.Value = this.m_MailFromDate;
                    filter.dtPickerTo.Value = this.m_MailToDate;
                }
                // ShowDialog blocks until the dialog closes. After that, m_IsDateFilterSelected
                // tells a confirmed range from a dismissed one.
                filter.ShowDialog();
                if (filter.m_IsDateFilterSelected)
                {
                    this.m_IsMailFilter = true;
                    // .Date drops the time of day, so a pick of 3:45 PM is stored as midnight of
                    // that same day.
                    this.m_MailFromDate = filter.dtPickerFrom.Value.Date;
                    this.m_MailToDate = filter.dtPickerTo.Value.Date;
                }
                else
                {
                    // A dismissed dialog turns the filter off completely: the box is unchecked and
                    // the flag and both dates are reset.
                    this.chkBoxMailFilter.IsChecked = false;
                    this.m_IsMailFilter = false;
                    this.m_MailFromDate = DateTime.MinValue;
                    this.m_MailToDate = DateTime.MinValue;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnMailfilter_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same flow as the mail date button, for the calendar range fields.
        /// </summary>
        private void btnCalFilter_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                DateFilter filter = new DateFilter();
                if (this.m_IsCalFilter == true)
                {
                    filter.dtPickerFrom.Value = this.m_CalFromDate;
                    filter.dtPickerTo.Value = this.m_CalToDate;
                }
                filter.ShowDialog();
                if (filter.m_IsDateFilterSelected)
                {
                    this.m_IsCalFilter = true;
                    this.m_CalFromDate = filter.dtPickerFrom.Value.Date;
                    this.m_CalToDate = filter.dtPickerTo.Value.Date;
                }
                else
                {
                    this.chkBoxCalFilter.IsChecked = false;
                    this.m_IsCalFilter = false;
                    this.m_CalFromDate = DateTime.MinValue;
                    this.m_CalToDate = DateTime.MinValue;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnCalFilter_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same flow as the mail date button, for the task range fields.
        /// </summary>
        private void btnTaskFilter_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                DateFilter filter = new DateFilter();
                if (this.m_IsTaskFilter == true)
                {
                    filter.dtPickerFrom.Value = this.m_TaskFromDate;
                    filter.dtPickerTo.Value = this.m_TaskToDate;
                }
                filter.ShowDialog();
                if (filter.m_IsDateFilterSelected)
                {
                    this.m_IsTaskFilter = true;
                    this.m_TaskFromDate = filter.dtPickerFrom.Value.Date;
                    this.m_TaskToDate = filter.dtPickerTo.Value.Date;
                }
                else
                {
                    this.chkBoxTaskFilter.IsChecked = false;
                    this.m_IsTaskFilter = false;
                    this.m_TaskFromDate = DateTime.MinValue;
                    this.m_TaskToDate = DateTime.MinValue;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnTaskFilter_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies the incremental-import checkbox state into m_IsIncrementalImport on both check
        /// and uncheck.
        /// </summary>
        private void chkBoxIncrementalImport_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chkBoxIncrementalImport.IsChecked == true)
                {
                    this.m_IsIncrementalImport = true;
                }
                else
                {
                    this.m_IsIncrementalImport = false;
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
