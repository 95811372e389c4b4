/*
 * Runs a per-file import of PST sources into Office 365 and mirrors its progress in the export
 * view. Export unpacks the filter options and a table of files, builds one Manager per row with
 * credentials picked by the admin flag, and starts its migration. Each Manager event handler goes
 * through the export view's Dispatcher before it touches controls or grid records, and it finds
 * the record by file path. The Pause, Resume and Stop buttons reach the Manager held in the shared
 * field. The run counts as finished only when every grid record's IsCompleted flag is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using log4net;
using Office_365_Import.Classes;
using System.Windows.Threading;
using Office_365_Import.Model;

namespace Office_365_Import.Presenter
{
    class MainFormPresenter
    {
        #region Delegate Used For Invoking

        /// <summary>
        /// Parameterless signature used to pass the button-state methods (enableCloseButton,
        /// disablePauseButton) to Dispatcher.Invoke.
        /// </summary>
        public delegate void EnableButton();
        public delegate void ShowPopupMessage(string p_strMessage);

        /// <summary>
        /// Shared by updateCount and updatePercentage; for updatePercentage the int is the
        /// percentage and the column-name argument is passed as an empty string.
        /// </summary>
        private delegate void UpdateCount(int p_Count, string p_ItemColName, string p_FilePath);
        private delegate void UpdateStatus(string p_strStatus);
        #endregion

        #region [Data Members]

        /// <summary>
        /// Static, so every presenter instance writes to the same named logger.
        /// </summary>
        public static readonly ILog m_objLogFile = LogManager.GetLogger("Office365Import");
        /// <summary>
        /// Set in the constructor and used as the prefix of every log message this class writes.
        /// </summary>
        string CLASS_NAME = "";
        MainForm m_objMainForm;

        /// <summary>
        /// Reassigned for every row in Export, so once the loop has moved on it refers to the last
        /// file's Manager, and the pause, resume and stop handlers act on that instance. It stays
        /// null until Export reaches its first row.
        /// </summary>
        Manager m_objAppManager;
        #endregion

        public MainFormPresenter(MainForm p_objView)
        {
            CLASS_NAME = "MainFormPresenter";
            m_objMainForm = p_objView;
        }

        /// <summary>
        /// The single object argument must be an object[] holding a Filters at index 0 and a
        /// DataTable at index 1; any other shape throws a cast exception, which the catch below
        /// logs.
        /// </summary>
        public void Export(object p_objArr)
        {
            Office_365_Import.Classes.Filters objFilterOptions = null;
            DataTable dtRecords = null;
            object[] ObjectParams = null;
            ExportThreadParams objExportThreadParams = null;

            try
            {
                ObjectParams = (object[])p_objArr;
                objFilterOptions = (Office_365_Import.Classes.Filters)ObjectParams[0];
                dtRecords = (DataTable)ObjectParams[1];

                // The demo notice appears before any file starts, but the loop still runs; the
                // Manager receives the same demo flag.
                if (m_objMainForm.m_IsDemoVersion)
                    m_objMainForm.m_objExportView.Dispatcher.Invoke(
                        new ShowPopupMessage(showPopupMsg), ResourceFile.DEMO_VERSION_LIMITATION);

                //Register the Export view events once, so that they are not registered multiple times.
                registerExpViewEvents();

                // Each row must supply FilePath and O365UserID columns, plus Password when the
                // admin flag is off. A missing column throws, and because the catch sits outside
                // the loop, the remaining rows are skipped.
                foreach (DataRow drRecord in dtRecords.Rows)
                {                    
                    // A fresh Manager with its own four subscriptions is made for each row; the
                    // handlers tell files apart by the path each event carries.
                    m_objAppManager = new Manager(
                                    Office_365_Import.Classes.Source.PST,
                                    Office_365_Import.Classes.Target.OFFICE365,
                                    m_objMainForm.m_IsDemoVersion);

                    m_objAppManager.eUpdateCount += new Manager.UpdateCountDelegate(m_objAppManager_eUpdateCount);
                    m_objAppManager.eUpdatePercentage += new Manager.UpdatePercentageDel(m_objAppManager_eUpdatePercentage);
                    m_objAppManager.eUpdateStatus += new Manager.UpdateStatusDel(m_objAppManager_eUpdateStatus);
                    m_objAppManager.eUpdateFileRecord += new Manager.UpdateFileRecord(m_objAppManager_eUpdateFileRecord);

                    objExportThreadParams = new ExportThreadParams();
                    objExportThreadParams.FilterOptions = objFilterOptions;
                    objExportThreadParams.SourceFilePath = drRecord["FilePath"].ToString();
                    objExportThreadParams.m_ISMaintainFolderHierarchy = objFilterOptions.IsMaintainFoldHierarchy;
                    objExportThreadParams.m_objExchUsrCredentials = new TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials();

                    // Without the admin flag, the row's own user ID and password sign in. With the
                    // flag, the admin ID and password from the filter options sign in, the row's
                    // user ID becomes the SamAccountName, and impersonation is switched on, so the
                    // Password column is not read.
                    if (!objFilterOptions.IsO365Admin)
                    {
                        objExportThreadParams.m_objExchUsrCredentials.UserAdmin =
                            new TORTEZA.Writer.SysWriterCommon.Credentials(drRecord["O365UserID"].ToString(), drRecord["Password"].ToString());
                    }
                    else
                    {
                        objExportThreadParams.m_ISOffice365UserImpersonation = true;
                        objExportThreadParams.m_objExchUsrCredentials.UserAdmin =
                            new TORTEZA.Writer.SysWriterCommon.Credentials(objFilterOptions.O365AdminID, objFilterOptions.O365AdminPass);
                        objExportThreadParams.m_objExchUsrCredentials.SamAccountName = drRecord["O365UserID"].ToString();
                    }

                    m_objAppManager.StartMigration(objExportThreadParams);
                }

                // The completion UI appears only if no stop was flagged and every grid record is
                // complete. For example, with three rows and one record still unfinished, the
                // status and buttons stay as they are.
                if (!Helper.m_IsStop && isAllFilesImportCompleted())
                {
                    m_objMainForm.m_IsExportingCompleted = true;
                    // Buttons change first, then the status label reads completed, and the success
                    // popup comes last.
                    m_objMainForm.m_objExportView.Dispatcher.Invoke(new EnableButton(enableCloseButton));
                    m_objMainForm.m_objExportView.Dispatcher.Invoke(new UpdateStatus(updateStatus), ResourceFile.COMPLETED);
                    m_objMainForm.m_objExportView.Dispatcher.Invoke(new ShowPopupMessage(showPopupMsg),
                        ResourceFile.IMPORT_COMPLETED_SUCCESSFULLY);
                }
            }
            catch (Exception ex)
            {
                // Any failure in Export is only logged; the user sees no message from this path.
                m_objLogFile.Error(CLASS_NAME + "-> Export(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Final layout after a finished run: Pause and Stop are disabled and hidden, while OK and
        /// Save Report are shown.
        /// </summary>
        private void enableCloseButton()
        {
            try
            {
                m_objMainForm.m_objExportView.btnPause.IsEnabled = false;
                m_objMainForm.m_objExportView.btnPause.Visibility = Visibility.Hidden;
                m_objMainForm.m_objExportView.btnSaveReport.Visibility = Visibility.Visible;
                m_objMainForm.m_objExportView.btnOK.IsEnabled = true;
                m_objMainForm.m_objExportView.btnOK.Visibility = Visibility.Visible;
                m_objMainForm.m_objExportView.btnStop.IsEnabled = false;
                m_objMainForm.m_objExportView.btnStop.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> enableCloseButton(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true for an empty grid. If enumeration throws, the error is logged and the
        /// result is true unless an incomplete record was already found.
        /// </summary>
        private bool isAllFilesImportCompleted()
        {
            bool IsAllDone = true;

            try
            {
                foreach (ExportViewRecord ovrecord in m_objMainForm.m_objExportView.m_objExportViewDataGrid)
                {
                    if (!ovrecord.IsCompleted)
                    {
                        IsAllDone = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> isAllFilesCompleted(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }

            return IsAllDone;
        }

        /// <summary>
        /// Raised when a file finishes. Progress is first pushed to 100 through updatePercentage,
        /// which does nothing if the record is already at 100. The record's IsCompleted flag is
        /// then set, and isAllFilesImportCompleted reads that flag.
        /// </summary>
        private void m_objAppManager_eUpdateFileRecord(string p_strFilePath, float p_SizeInMB)
        {
            try
            {
                //To close marquee mode.
                m_objMainForm.m_objExportView.Dispatcher.Invoke(
                                    new UpdateCount(updatePercentage), 100, "", p_strFilePath);

                // This loop runs through the Dispatcher too, like the progress update just above
                // it, so the UI-bound records are only touched on the UI thread.
                m_objMainForm.m_objExportView.Dispatcher.Invoke(new Action(() =>
                {
                    // Only the first record with a matching path is marked, so duplicate paths
                    // leave the later records incomplete.
                    foreach (ExportViewRecord exportViewRecord in m_objMainForm.m_objExportView.m_objExportViewDataGrid)
                    {
                        if (exportViewRecord.FilePath == p_strFilePath)
                        {
                            exportViewRecord.ProgressValue = 100;
                            exportViewRecord.IsCompleted = true;
                            break;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objAppManager_eUpdateFileRecord(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void m_objAppManager_eUpdateStatus(string p_FilePath, string p_Status)
        {
            try
            {

                // A network-loss status also disables Pause and Stop and offers OK before the
                // status text is shown; any other status only updates the label.
                if (p_Status == ResourceFile.NETWORK_NOT_AVAILABLE)
                {
                    m_objMainForm.m_objExportView.Dispatcher.Invoke(new EnableButton(disablePauseButton));

                }

                m_objMainForm.m_objExportView.Dispatcher.Invoke(
                                    new UpdateStatus(updateStatus), p_Status);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objAppManager_eUpdateStatus(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike enableCloseButton, this leaves Pause visible though disabled and does not reveal
        /// Save Report.
        /// </summary>
        private void disablePauseButton()
        {
            try
            {
                m_objMainForm.m_objExportView.btnPause.IsEnabled = false;
                m_objMainForm.m_objExportView.btnStop.IsEnabled = false;
                m_objMainForm.m_objExportView.btnStop.Visibility = Visibility.Hidden;
                m_objMainForm.m_objExportView.btnOK.IsEnabled = true;
                m_objMainForm.m_objExportView.btnOK.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objAppManager_eUpdateStatus(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void updateStatus(string p_strStatus)
        {
            try
            {
                // Sets a WPF control, so it must run on the view's UI thread; every caller reaches
                // it through Dispatcher.Invoke.
                this.m_objMainForm.m_objExportView.lblMessage.Content = p_strStatus;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> updateStatus(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void m_objAppManager_eUpdatePercentage(int p_Percentage, string p_FilePath)
        {
            try
            {
                // Passes an empty column name because updatePercentage matches only on file path.
                m_objMainForm.m_objExportView.Dispatcher.Invoke(
                                    new UpdateCount(updatePercentage), p_Percentage, "", p_FilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objAppManager_eUpdatePercentage(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void m_objAppManager_eUpdateCount(int p_Count, string p_ItemColName, string p_FilePath)
        {
            try
            {
                // p_ItemColName names the counter column that updateCount writes for the file at
                // p_FilePath.
                m_objMainForm.m_objExportView.Dispatcher.Invoke(
                                    new UpdateCount(updateCount), p_Count, p_ItemColName, p_FilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objAppManager_eUpdateCount(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        #region Update controls in Thread safe manner

        /// <summary>
        /// Progress only moves forward: a value not greater than the current one is ignored.
        /// </summary>
        private void updatePercentage(int p_Percentage, string p_ItemColName, string p_FilePath)
        {
            try
            {
                foreach (ExportViewRecord exportViewRecord in m_objMainForm.m_objExportView.m_objExportViewDataGrid)
                {
                    // Progress never moves backward. For a record at 40, an event of 35 is ignored
                    // and 60 is stored. Only the first matching record is changed, and the grid is
                    // refreshed only when a value actually changes.
                    if (exportViewRecord.FilePath == p_FilePath && exportViewRecord.ProgressValue < p_Percentage)
                    {
                        exportViewRecord.ProgressValue = p_Percentage;
                        m_objMainForm.m_objExportView.ExportViewDataGrid.Items.Refresh();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> updatePercentage(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }


        private void updateCount(int p_Count, string p_ItemColName, string p_FilePath)
        {
            try
            {
                foreach (ExportViewRecord exportViewRecord in m_objMainForm.m_objExportView.m_objExportViewDataGrid)
                {
                    if (exportViewRecord.FilePath == p_FilePath)
                    {
                        // Maps the report column name to a record counter; any unrecognised name,
                        // including an empty one, is written to Mails.
                        switch (p_ItemColName)
                        {
                            case "FinalRepMails":
                                exportViewRecord.Mails = p_Count;
                                break;

                            case "FinalRepCalendars":
                                exportViewRecord.Calendars = p_Count;
                                break;

                            case "FinalRepTasks":
                                exportViewRecord.Tasks = p_Count;
                                break;

                            case "FinalRepContacts":
                                exportViewRecord.Contacts = p_Count;
                                break;

                            default:
                                exportViewRecord.Mails = p_Count;
                                break;
                        }
                        // Refresh runs for every matched record, even when the count is unchanged,
                        // because the counters are set straight on the record objects.
                        m_objMainForm.m_objExportView.ExportViewDataGrid.Items.Refresh();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> updateCount(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        #endregion

        private void showPopupMsg(string p_strMessage)
        {
            string methodName = "ShowPopupMessage";

            try
            {
                // Null or empty messages are dropped, so no empty popup can appear.
                if (!string.IsNullOrEmpty(p_strMessage))
                {
                    m_objMainForm.m_objExportView.ShowPopupMessage(p_strMessage);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " -> " + methodName + " : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Register the Export view events
        /// </summary>
        private void registerExpViewEvents()
        {
           try
            {
                 // Removing each handler before adding it keeps at most one subscription per event
                 // when Export runs again on this presenter. Delegates with the same target and
                 // method compare equal, and removing one that is not subscribed does nothing.
                 m_objMainForm.m_objExportView.evePauseProcess -= new Views.ExportView.StopProcess(m_objExportView_evePauseProcess);
                m_objMainForm.m_objExportView.evePauseProcess += new Views.ExportView.StopProcess(m_objExportView_evePauseProcess);

                m_objMainForm.m_objExportView.eveResumeProcess -= new Views.ExportView.StopProcess(m_objExportView_eveResumeProcess);
                m_objMainForm.m_objExportView.eveResumeProcess += new Views.ExportView.StopProcess(m_objExportView_eveResumeProcess);

                m_objMainForm.m_objExportView.eveStopProcess -= new Views.ExportView.StopProcess(m_objExportView_eveStopProcess);
                m_objMainForm.m_objExportView.eveStopProcess += new Views.ExportView.StopProcess(m_objExportView_eveStopProcess);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Resumes the Manager currently in the shared field; any exception, including one from a
        /// null Manager before Export has started a file, is silently ignored.
        /// </summary>
        private void m_objExportView_eveResumeProcess()
        {
            try
            {
                m_objAppManager.ResumeReader();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stop and pause both call StopReader, with true here and false in the pause handler; stop
        /// also marks the main form's export as completed before the label reads stopped.
        /// </summary>
        private void m_objExportView_eveStopProcess()
        {
            try
            {
                m_objAppManager.StopReader(true);
                m_objMainForm.m_IsExportingCompleted = true;
                m_objMainForm.m_objExportView.Dispatcher.Invoke(
                                                      new UpdateStatus(updateStatus), ResourceFile.STOPPED);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objExportView_eveStopProcess(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Pauses the current Manager and shows the paused status; failures are swallowed without
        /// logging, unlike in the stop handler.
        /// </summary>
        private void m_objExportView_evePauseProcess()
        {
            try
            {
                m_objAppManager.StopReader(false);
                m_objMainForm.m_objExportView.Dispatcher.Invoke(
                                                    new UpdateStatus(updateStatus), ResourceFile.PAUSED);
            }
            catch (Exception)
            {
            }
        }
    }
}
