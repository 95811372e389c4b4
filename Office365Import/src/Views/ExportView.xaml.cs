/*
 * A WPF user control that lists the files being imported, with per-file counts of mails,
 * calendars, tasks and contacts, and lets the user pause, resume, stop, close, continue or save a
 * CSV report. The constructors bind an ObservableCollection to the grid and can add one row per
 * DataTable row. Pause, resume and stop raise their public events on BackgroundWorker threads. For
 * pause and stop, completion handlers then swap the buttons on the UI thread. Close and continue
 * raise their events directly on the UI thread. Each handler catches and logs its own exceptions
 * through log4net instead of letting them propagate.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using Office_365_Import.Classes;

namespace Office_365_Import.Views
{
    /// <summary>
    /// Interaction logic for ExportView.xaml
    /// </summary>
    public partial class ExportView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// One static logger, fetched by name, is shared by every instance of this view.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("Office365Import");
        private string CLASS_NAME = "ExportView";
        public DataTable m_objDataTable;
        /// <summary>
        /// Assigned in initializeDataGridView and used as the grid's ItemsSource. Records added
        /// here appear in the grid, and exportToCSV writes a report line for each of them.
        /// </summary>
        public ObservableCollection<ExportViewRecord> m_objExportViewDataGrid;
        /// <summary>
        /// A parameterless delegate shared by all five events, so subscribers learn only which
        /// action was requested, not which file it concerns.
        /// </summary>
        public delegate void StopProcess();
        /// <summary>
        /// Raised from f_objPauseBgWorker_DoWork on a worker thread, so a subscriber that touches
        /// WPF elements has to go through their Dispatcher.
        /// </summary>
        public event StopProcess evePauseProcess;
        /// <summary>
        /// Raised from f_objResumeBgWorker_DoWork, also on a worker thread.
        /// </summary>
        public event StopProcess eveResumeProcess;
        /// <summary>
        /// Raised on the UI thread from btnOK_Click_1 when the user answers Yes, after
        /// Helper.m_IsStop has been set to false.
        /// </summary>
        public event StopProcess eveContinueImporting;
        /// <summary>
        /// Raised on the UI thread by the close button after a Yes answer, and by the OK button
        /// after a No answer.
        /// </summary>
        public event StopProcess eveCloseApplication;
        /// <summary>
        /// Raised from f_objStopBgWorker_DoWork on a worker thread once the user has confirmed the
        /// stop warning.
        /// </summary>
        public event StopProcess eveStopProcess;
        /// <summary>
        /// Leaves the grid bound but empty; rows can still be added through the public
        /// m_objExportViewDataGrid.
        /// </summary>
        public ExportView()
        {
            InitializeComponent();
            initializeDataGridView();
        }

        /// <summary>
        /// The order matters: InitializeComponent creates ReportLocation and ExportViewDataGrid,
        /// and initializeDataGridView creates the collection that fillDataGridView adds to.
        /// </summary>
        public ExportView(DataTable p_objDataTable)
        {
            InitializeComponent();
            initializeDataGridView();
            fillDataGridView(p_objDataTable);
        }

        /// <summary>
        /// Fill the ListView with data
        /// </summary>
        /// <param name="p_objExportDataTable">Contains file name and path</param>
        private void fillDataGridView(DataTable p_objExportDataTable)
        {
            ExportViewRecord objExportViewRecord = null;

            try
            {
                // Each row must have a FilePath column. If the column is missing, the indexer
                // throws at the first row, the loop ends in the catch below, and the grid stays
                // empty. A null table is logged the same way.
                foreach (DataRow objRow in p_objExportDataTable.Rows)
                {
                    objExportViewRecord = new ExportViewRecord();

                    // ToString turns a DBNull cell into an empty string, so such a row shows an
                    // empty path and name.
                    objExportViewRecord.FilePath = objRow["FilePath"].ToString();
                    // Keeps only the last path segment, for example a FilePath of C:\mail\a.pst
                    // gives a FileName of a.pst.
                    objExportViewRecord.FileName = Path.GetFileName(objExportViewRecord.FilePath);
                    // Every new row starts with all four counts and the progress value at zero.
                    objExportViewRecord.Mails = 0; 
                    objExportViewRecord.Calendars = 0;
                    objExportViewRecord.Tasks = 0;
                    objExportViewRecord.Contacts = 0;
                    objExportViewRecord.ProgressValue = 0;

                    m_objExportViewDataGrid.Add(objExportViewRecord);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> " + "fillDataGridView(): " , ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Initialize DataGridView items source
        /// </summary>
        private void initializeDataGridView()
        {
            string strReportDirectory = "";

            try
            {
                // The report folder sits beside the running assembly: an assembly in C:\App gives
                // C:\App\ followed by IMPORT_REPORT_FOLDER_NAME.
                strReportDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                            @"\" + ResourceFile.IMPORT_REPORT_FOLDER_NAME;

                // ReportLocationLink_Click_1 reads this text back to decide which folder to open.
                ReportLocation.Text = strReportDirectory;

                m_objExportViewDataGrid = new ObservableCollection<ExportViewRecord>();
                // Because the source is an ObservableCollection, later Add calls refresh the grid
                // without assigning ItemsSource again.
                ExportViewDataGrid.ItemsSource = m_objExportViewDataGrid;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> " + "initializeDataGridView(): " , ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Show Popup Message
        /// </summary>
        public void ShowPopupMessage(string p_strMessage)
        {
            try
            {
                // A null or empty message shows no alert at all.
                if (!string.IsNullOrEmpty(p_strMessage))
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE,
                         p_strMessage,
                         Choice.OK,
                         IconType.INFORMATION);
                }
            }
            catch (Exception exce)
            {
                m_objLogFile.Error(CLASS_NAME + "->ShowPopupMessage: " + exce.Message);
                m_objLogFile.Error("StackTrace: " + exce.StackTrace);
            }
        }

        /// <summary>
        /// Invoke while Pause button clicked
        /// Run backgroundworker for pausing the export process
        /// </summary>
        private void btnPause_Click_1(object sender, RoutedEventArgs e)
        {
            BackgroundWorker objBgWorker = null;

            try
            {
                // Without a pause subscriber the click does nothing and the button stays enabled.
                if (evePauseProcess != null)
                {
                    // Disabled at once so a second click cannot start another pause worker while
                    // the first is running; btnResume_Click_1 enables it again.
                    btnPause.IsEnabled = false;

                    objBgWorker = new BackgroundWorker();

                    objBgWorker.DoWork += new DoWorkEventHandler(f_objPauseBgWorker_DoWork);
                    objBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                        f_objPauseBgWorker_RunWorkerCompleted);

                    // DoWork runs on a thread-pool thread. The completed handler runs back on the
                    // UI thread, where button properties may be changed.
                    objBgWorker.RunWorkerAsync();
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnPause_Click_1: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Triggers after pause process has been completed
        /// </summary>
        private void f_objPauseBgWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs only after the pause event has returned. Because DoWork logs every
                // exception itself, the swap to Resume also happens when the pause subscriber
                // fails.
                btnPause.Visibility = Visibility.Hidden;
                btnResume.Visibility = Visibility.Visible;
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objPauseBgWorker_RunWorkerCompleted: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke callback event handler for Pausing the export process
        /// </summary>
        private void f_objPauseBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Checked again on the worker thread. If the subscriber is gone by now, nothing is
                // raised, but the completed handler still swaps the buttons.
                if (evePauseProcess != null)
                {
                    evePauseProcess();
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objPauseBgWorker_DoWork: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke while Resume button clicked
        /// Run backgroundworker for continuing the export process
        /// </summary>
        private void btnResume_Click_1(object sender, RoutedEventArgs e)
        {
            BackgroundWorker objBgWorker = null;

            try
            {
                if (eveResumeProcess != null)
                {
                    // Unlike pause, resume swaps the buttons before the event runs and has no
                    // completed handler, so the UI does not wait for the resume subscriber.
                    btnResume.Visibility = Visibility.Hidden;
                    btnPause.Visibility = Visibility.Visible;
                    btnPause.IsEnabled = true; 

                    objBgWorker = new BackgroundWorker();

                    objBgWorker.DoWork += new DoWorkEventHandler(f_objResumeBgWorker_DoWork);
                    objBgWorker.RunWorkerAsync();
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnResume_Click_1: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke callback event handler for Resuming the export process
        /// </summary>
        private void f_objResumeBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (eveResumeProcess != null)
                {
                    // Exceptions from the subscriber are logged here and never reach the UI
                    // thread.
                    eveResumeProcess();
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objResumeBgWorker_DoWork: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke while Close X button is clicked
        /// Shows the application close warning
        /// </summary>
        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Yes closes the application through the subscriber, if one exists; No changes
                // nothing.
                if (Helper.ShowAlert(ResourceFile.APP_TITLE,
                        ResourceFile.APPLICATION_CLOSE_WARNING, Choice.YESNO, IconType.QUESTION) == DialogResult.Yes)
                {
                    if (eveCloseApplication != null)
                    {
                        eveCloseApplication();
                    }
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnClose_Click_1: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke while OK button is clicked
        /// Continues the import process or closes the application
        /// </summary>
        private void btnOK_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Helper.ShowAlert(ResourceFile.APP_TITLE,
                        ResourceFile.IS_CONTINUE_IMPORTING, Choice.YESNO, IconType.QUESTION) == DialogResult.Yes)
                {
                    // The shared Helper flag is cleared before raising continue, so it is already
                    // false when continue subscribers run.
                    Helper.m_IsStop = false;

                    if (eveContinueImporting != null)
                    {
                        eveContinueImporting();
                    } 
                }
                else
                {
                    // Answering No to continue closes the application through the same event as
                    // the close button.
                    if(eveCloseApplication != null)
                    { 
                        eveCloseApplication();
                    }
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnOK_Click_1 : " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Performs action on Save Report button click
        /// </summary>
        private void btnSaveReport_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                using (SaveFileDialog saveDialog = new SaveFileDialog())
                {
                    // Only .csv files are offered in the save dialog. The chosen name is passed to
                    // exportToCSV unchanged.
                    saveDialog.Filter = "CSV files .csv|*.csv";

                    if (saveDialog.ShowDialog() == DialogResult.OK)
                    {
                        // exportToCSV logs its own exceptions and returns false, so the success
                        // alert appears only when the report was written.
                        if (exportToCSV(saveDialog.FileName))
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE,
                            ResourceFile.EXPORT_REPORT_SAVED_SUCCESSFULLY,
                            Choice.OK, IconType.INFORMATION);
                        }
                        else
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE,
                            ResourceFile.CANNOT_ACCESS_FILE,
                            Choice.OK, IconType.INFORMATION);
                        }
                    }
                }
            }
            catch (Exception excep) 
            {
                m_objLogFile.Error(CLASS_NAME + "->btnSaveReport_Click_1 : " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Exports the report to CSV
        /// </summary>
        /// <param name="p_strCSVFilePath">Path to save Report</param>
        /// <returns>true when the whole report was written</returns>
        private bool exportToCSV(string p_strCSVFilePath)
        {
            ArrayList arlHeaderName = null;
            // The header always starts with the file-path label, matching the quoted path that
            // opens each data line.
            String strHeaderName = ResourceFile.FILE_PATH + ",";
            String strReportData = "";
            bool blnSaved = false;

            try
            {
                // StreamWriter overwrites an existing file at the chosen path. Any write failure
                // is logged here and never rethrown; the result tells the caller.
                using (StreamWriter objStreamWriter = new StreamWriter(p_strCSVFilePath))
                {
                    arlHeaderName = new ArrayList();

                    // Columns are read in collection order, so the header follows the grid's
                    // defined column order.
                    foreach (DataGridColumn objCol in ExportViewDataGrid.Columns)
                    {      
                        // Only the four count columns reach the header after the file path;
                        // Status is appended after the loop, so each row has a value per header.
                        if (objCol.Header.ToString() != "Progress" && objCol.Header.ToString() != "File Name")
                        {
                            strHeaderName = strHeaderName + objCol.Header + ",";
                            arlHeaderName.Add(objCol.Header);
                        }
                    }

                    // Both the header and every data line end with a separator, so each line has
                    // one empty trailing field.
                    strHeaderName = strHeaderName + "Status,";
                    objStreamWriter.WriteLine(strHeaderName);

                    foreach (ExportViewRecord objExportReport in m_objExportViewDataGrid)
                    {
                        // The path is quoted, so a comma in it stays in its field, and each value
                        // is followed by ", ". A file with 3 mails and nothing else gives
                        // "C:\a.pst", 3, 0, 0, 0, Stopped, .
                        strReportData = "\"" + objExportReport.FilePath + "\", ";
                        strReportData = strReportData + objExportReport.Mails.ToString() + ", ";
                        strReportData = strReportData + objExportReport.Calendars.ToString() + ", ";
                        strReportData = strReportData + objExportReport.Tasks.ToString() + ", ";
                        strReportData = strReportData + objExportReport.Contacts.ToString() + ", ";

                        // A record that is not marked completed is reported as stopped, whatever
                        // its counts are.
                        if (objExportReport.IsCompleted)
                        {
                            strReportData = strReportData + ResourceFile.COMPLETED + ", ";
                        }
                        else
                        {
                            strReportData = strReportData + ResourceFile.STOPPED + ", ";
                        }

                        objStreamWriter.WriteLine(strReportData);
                        // Flushing after each line puts earlier lines on disk even if a later
                        // write fails, although the method then still returns false.
                        objStreamWriter.Flush();
                    }
                }
                // Set only after the using block has disposed the writer, so a failure while
                // closing the file also returns false.
                blnSaved = true;
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->exportToCSV: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
            return blnSaved;
        }

        /// <summary>
        /// Invoke while Stop button is clicked
        /// Stops the import process and allows user to save exported report
        /// </summary>
        private void btnStop_Click_1(object sender, RoutedEventArgs e)
        {
            BackgroundWorker objBgWorker = null;

            try
            {
                // A No answer leaves every button as it was. Yes continues to the stop sequence.
                if (Helper.ShowAlert(ResourceFile.APP_TITLE,
                        ResourceFile.IMPORT_STOP_WARNING, Choice.YESNO, IconType.QUESTION) == DialogResult.No)
                {
                    return;
                }

                // All three controls are disabled, so pause and resume cannot be clicked while the
                // stop event runs on the worker.
                btnPause.IsEnabled = false;
                btnStop.IsEnabled = false;
                btnResume.IsEnabled = false;

                objBgWorker = new BackgroundWorker();

                objBgWorker.DoWork += new DoWorkEventHandler(f_objStopBgWorker_DoWork);
                objBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                    f_objStopBgWorker_RunWorkerCompleted);

                objBgWorker.RunWorkerAsync();
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objPauseBgWorker_DoWork: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Triggers after stop process has been completed
        /// </summary>
        private void f_objStopBgWorker_RunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            try
            {
                // After a stop, Pause, Resume and Stop are hidden, leaving OK and Save Report as
                // the only visible actions.
                btnStop.Visibility = Visibility.Hidden;
                btnPause.Visibility = Visibility.Hidden;
                btnResume.Visibility = Visibility.Hidden;
                btnOK.IsEnabled = true;

                btnOK.Visibility = Visibility.Visible;
                btnSaveReport.Visibility = Visibility.Visible;
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objStopBgWorker_RunWorkerCompleted: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke callback event handler for stopping the export process
        /// </summary>
        private void f_objStopBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // If there is no stop subscriber, nothing is raised, yet the completed handler
                // still shows OK and Save Report.
                if (eveStopProcess != null)
                {
                    eveStopProcess();
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objStopBgWorker_DoWork: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }

        /// <summary>
        /// Invoke while clicked on the hyperlink for Report Location
        /// </summary>
        private void ReportLocationLink_Click_1(object sender, RoutedEventArgs e)
        {
            string strReportDirectory = "";

            try
            {
                strReportDirectory = ReportLocation.Text;

                // A missing folder is skipped silently. An existing folder is passed to
                // Process.Start, which opens it with the shell's default handler.
                if (Directory.Exists(strReportDirectory))
                {
                    System.Diagnostics.Process.Start(strReportDirectory);
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + "->ReportLocationLink_Click_1: " + excep.Message);
                m_objLogFile.Error("StackTrace: " + excep.StackTrace);
            }
        }
    }
}
