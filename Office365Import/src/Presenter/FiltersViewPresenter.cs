/*
 * Copies the choices on a FiltersView into a Filters object passed in by the caller, checking them
 * on the way. GetFilterSettings reads the category check boxes, then the mail, calendar and task
 * date filters, then the include-folder list and the remaining option flags. It stops with an
 * information alert at the first rule that fails. It returns true only when every check passes.
 * Several flags are only ever set to true here, so the values they held in p_objFilters before the
 * call survive when their box is unchecked.
 */
namespace Office_365_Import.Presenter
{
    #region Namespace Declarations

    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Windows;
    using System.Text;
    using log4net;
    using Office_365_Import.Views;
    using Office_365_Import.Classes;
    using System.Linq;

    #endregion Namespace Declarations

    class FiltersViewPresenter
    {
        #region Declarations

        public static ILog m_objLogFile = LogManager.GetLogger("Office365Import");
        string CLASS_NAME;
        /// <summary>
        /// The view whose check boxes and public fields are read. It must be non-null, since every
        /// read goes through it.
        /// </summary>
        FiltersView m_objFiltersView;

        #endregion Declarations

        #region Constructors

        public FiltersViewPresenter(FiltersView p_objFiltersView)
        {
            CLASS_NAME = "FiltersViewPresenter";
            m_objFiltersView = p_objFiltersView;
        }
        #endregion Constructors

        #region Functions

        /// <summary>
        /// Function to retrive Filter Setting from Filter View
        /// </summary>
        /// <param name="p_objFilters"></param>
        /// <returns></returns>
        public bool GetFilterSettings(ref Filters p_objFilters)
        {
            // Stays false on every early return and on any exception. In those cases p_objFilters
            // may already be partly filled in.
            bool status = false;
            try
            {
                // IsChecked is a nullable bool, so an indeterminate (null) box counts as
                // unchecked.
                if (m_objFiltersView.chkBoxMails.IsChecked.HasValue && m_objFiltersView.chkBoxMails.IsChecked.Value)
                    p_objFilters.MailSelected = true;
                else
                    p_objFilters.MailSelected = false;

                if (m_objFiltersView.chkBoxCalendars.IsChecked.HasValue && m_objFiltersView.chkBoxCalendars.IsChecked.Value)
                    p_objFilters.CalendarSelected = true;
                else
                    p_objFilters.CalendarSelected = false;

                if (m_objFiltersView.chkBoxTasks.IsChecked.HasValue && m_objFiltersView.chkBoxTasks.IsChecked.Value)
                    p_objFilters.TaskSelected = true;
                else
                    p_objFilters.TaskSelected = false;

                if (m_objFiltersView.chkBoxContacts.IsChecked.HasValue && m_objFiltersView.chkBoxContacts.IsChecked.Value)
                    p_objFilters.ContactSelected = true;
                else
                    p_objFilters.ContactSelected = false;

                // At least one of the four categories must be chosen. If none is, the user is
                // alerted and false is returned before any date or folder filters are read.
                if (!p_objFilters.MailSelected && !p_objFilters.CalendarSelected && !p_objFilters.TaskSelected && !p_objFilters.ContactSelected)
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_ATLEAST_ONE_CATEGORY, Choice.OK, IconType.INFORMATION);
                    return status;
                }

                // A ticked date-filter box with no date filter set on the view (m_IsMailFilter
                // false) is rejected with an alert. When the box is unchecked, EmailDateFilter and
                // its dates are left as they were.
                if (m_objFiltersView.chkBoxMailFilter.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxMailFilter.IsChecked.Value)
                    {
                        if (!m_objFiltersView.m_IsMailFilter)
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_MAIL_FILTER, Choice.OK, IconType.INFORMATION);
                            return status;
                        }
                        p_objFilters.EmailDateFilter = m_objFiltersView.m_IsMailFilter;
                        // The from date is set to 00:00:00 and the to date to 23:59:59 of the
                        // chosen days, so a range from the 1st to the 3rd covers all three days,
                        // an item at midnight on the 1st included.
                        p_objFilters.EmailFrom = DateTime.Parse(m_objFiltersView.m_MailFromDate.Date.ToShortDateString().Trim() + " 00:00:00");
                        p_objFilters.EmailTo = DateTime.Parse(m_objFiltersView.m_MailToDate.Date.ToShortDateString().Trim() + " 23:59:59");
                    }
                }


                if (m_objFiltersView.chkBoxCalFilter.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxCalFilter.IsChecked.Value)
                    {
                        if (!m_objFiltersView.m_IsCalFilter)
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_CAL_FILTER, Choice.OK, IconType.INFORMATION);
                            return status;
                        }
                        p_objFilters.CalendarDateFilter = m_objFiltersView.m_IsCalFilter;
                        // ToShortDateString and DateTime.Parse both use the current culture, so
                        // the date text round-trips before the time of day is appended.
                        p_objFilters.CalFrom = DateTime.Parse(m_objFiltersView.m_CalFromDate.Date.ToShortDateString().Trim() + " 00:00:00");
                        p_objFilters.CalTo = DateTime.Parse(m_objFiltersView.m_CalToDate.Date.ToShortDateString().Trim() + " 23:59:59");
                    }
                }

                if (m_objFiltersView.chkBoxTaskFilter.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxTaskFilter.IsChecked.Value)
                    {
                        if (!m_objFiltersView.m_IsTaskFilter)
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_TASK_FILTER, Choice.OK, IconType.INFORMATION);
                            return status;
                        }
                        p_objFilters.TaskDateFilter = m_objFiltersView.m_IsTaskFilter;
                        p_objFilters.TaskFrom = DateTime.Parse(m_objFiltersView.m_TaskFromDate.Date.ToShortDateString().Trim() + " 00:00:00");
                        p_objFilters.TaskTo = DateTime.Parse(m_objFiltersView.m_TaskToDate.Date.ToShortDateString().Trim() + " 23:59:59");
                    }
                }

                if (m_objFiltersView.chkBoxIncludeFold.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxIncludeFold.IsChecked.Value)
                    {
                        // IsIncludeFold is taken from the view's m_IsIncludeFolders field, not
                        // from the check box itself. The folder list is rebuilt on each call.
                        p_objFilters.IsIncludeFold = m_objFiltersView.m_IsIncludeFolders;
                        p_objFilters.IncludeFolderList = new List<string>();
                        foreach (IncludeFolders includeFolder in m_objFiltersView.m_ListofIncludFolders)
                        {
                            // Entries with an empty path are skipped. If every entry is empty, the
                            // list ends up empty and the alert below fires.
                            if (!string.IsNullOrEmpty(includeFolder.FolderPath))
                            {
                                StringBuilder strMailFolder = new StringBuilder(includeFolder.FolderPath);
                                foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
                                {
                                    // Backslash is kept because it separates folder levels. Every
                                    // other invalid file-name character becomes '_'. For example,
                                    // "Inbox\Project: A" becomes "Inbox\Project_ A".
                                    if (invalidFileNameChar != '\\')
                                    {
                                        strMailFolder = strMailFolder.Replace(invalidFileNameChar, '_');
                                    }
                                }
                                // Apostrophes become backticks and commas become semicolons. The
                                // Contains tests look at the original path, but neither character
                                // is touched by the earlier replacements.
                                if (includeFolder.FolderPath.Contains("'"))
                                {
                                    strMailFolder = strMailFolder.Replace("'", "`");
                                }
                                if (includeFolder.FolderPath.Contains(","))
                                {
                                    strMailFolder = strMailFolder.Replace(",", ";");
                                }
                                // Paths are stored in upper case. For example, "Inbox\Project_ A"
                                // is stored as "INBOX\PROJECT_ A".
                                p_objFilters.IncludeFolderList.Add(strMailFolder.ToString().ToUpper());
                            }
                        }

                        if(p_objFilters.IncludeFolderList.Count == 0)
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ADD_INCLUDE_FOLDER_LIST, Choice.OK, IconType.INFORMATION);
                            return status;
                        }
                    }
                }
                if (m_objFiltersView.chkBoxMaintainFoldHierarchy.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxMaintainFoldHierarchy.IsChecked.Value)
                    {
                        // This flag and the two exclude flags below are only ever set to true
                        // here, never reset to false.
                        p_objFilters.IsMaintainFoldHierarchy = true;
                    }
                }

                if (m_objFiltersView.chkBoxExcludDelItems.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxExcludDelItems.IsChecked.Value)
                    {
                        p_objFilters.IsExcludDelItems = true;
                    }
                }

                if (m_objFiltersView.chkBoxExcludSentItems.IsChecked.HasValue)
                {
                    if (m_objFiltersView.chkBoxExcludSentItems.IsChecked.Value)
                    {
                        p_objFilters.IsExcludSentItems = true;
                    }
                }
                // An exception while reading the incremental-import box is logged here and does
                // not stop the method. Status still becomes true.
                try
                {
                    if (m_objFiltersView.chkBoxIncrementalImport.IsChecked.HasValue && m_objFiltersView.chkBoxIncrementalImport.IsChecked.Value)
                    {
                        p_objFilters.IsIncrementalImport = true;
                    }
                    else
                    {
                        p_objFilters.IsIncrementalImport = false;
                    }
                    
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error(CLASS_NAME + "-> " + "GetFilterSettings(): ", ex);
                    m_objLogFile.Error("StackTrace : " + ex.StackTrace);
                }

                // Reached only when every check above has passed.
                status = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> " + "GetFilterSettings(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }

            return status;
        }

        #endregion Functions
    }
}
