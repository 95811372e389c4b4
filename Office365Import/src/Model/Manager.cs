/*
 * Moves the items of one source mailbox file into a target mailbox by pairing a reader manager,
 * which scans the source and raises events, with a writer manager that adds folders and items to
 * the target. StartMigration drives a run: it starts a writer thread, opens the reader and the
 * folder report, opens the writer and then starts the scan. The reader's folder events fill a
 * shared folder dictionary and the folder report. Its item events push each item into a two-slot
 * buffer, and the writer thread drains that buffer, writing items and counting them. Stop, resume,
 * export failure and drive-full handlers share static flags on Helper, which all of these threads
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer;
using CreateParams = TORTEZA.Writer.CreateParams;
using System.Reflection;
using System.IO;
using TORTEZA.SysMessagingItems;
using Office_365_Import.Classes;
using log4net;
using System.Threading;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;

namespace Office_365_Import.Model
{
    /// <summary>
    /// Holds the state of one run, so a new run needs a new instance: counters, reports, the buffer
    /// and the writer thread's flags are set up once and are not cleared between runs, apart from
    /// the few resets noted below.
    /// </summary>
    class Manager
    {
        #region Private Variables

        /// <summary>
        /// Set from the runtime type name and used as the prefix of every log message written here.
        /// </summary>
        string CLASS_NAME;
        /// <summary>
        /// One logger named "Manager" is shared by every instance, because the field is static.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("Manager");
        /// <summary>
        /// Run settings taken from the argument of StartMigration: source path, filters,
        /// credentials, report folder and hierarchy choice. Most handlers read this field, so they
        /// expect StartMigration to have set it first.
        /// </summary>
        ExportThreadParams m_objThreadData;
        /// <summary>
        /// Both managers are built in the constructors, which subscribe to their events at the same
        /// time, so each Manager listens to exactly its own pair.
        /// </summary>
        O365ReaderManager m_objReaderMgr;
        O365WriterManager m_objWriterMgr;
        /// <summary>
        /// Maps a folder ID string to its Folder, with the path already rewritten by
        /// m_objReaderMgr_eveFolderFound. The reader's event thread writes it and the writer thread
        /// reads it, so it is a concurrent dictionary; the first folder seen for an ID wins.
        /// </summary>
        ConcurrentDictionary<String, Folder> m_objFolderDictionary;
        /// <summary>
        /// When true, m_objReaderMgr_eveItemFound stops the reader after 25 buffered items, and
        /// InitializeReader passes the flag on to the reader.
        /// </summary>
        bool m_IsDemoVersion;
        /// <summary>
        /// Running totals per item kind, raised through eUpdateCount after each successful write.
        /// Distribution lists are added to the contact count, not to a count of their own.
        /// </summary>
        int m_iMailCnt;
        int m_iCalCnt;
        int m_iContactCnt;
        int m_iJournalCnt;
        int m_iTaskCnt;
        /// <summary>
        /// Per-folder counters: successes on the writer thread and failures in the export-failure
        /// handler. Both go back to zero on each folder-completion event.
        /// </summary>
        int m_iFolderExportCount;
        int m_iFoldFailCount;        
        /// <summary>
        /// Source file path, set in InitializeReader; it also serves as the key the UI events use
        /// to find the row they update.
        /// </summary>
        string m_CurrentFilePath;
        /// <summary>
        /// File name part of the source path, such as "box.pst" for a path ending in that name. It
        /// becomes the first segment trimmed off folder paths and the start of every report file
        /// name.
        /// </summary>
        String m_strMailboxName;
        /// <summary>
        /// Set in InitializeWriter to the impersonated account or to the admin user, and written
        /// into each folder report row.
        /// </summary>
        String m_strDestO365UserId;
        /// <summary>
        /// Report folder plus mailbox name plus a time stamp, without any extension. Both report
        /// files are named from it.
        /// </summary>
        String m_strFoldRepFilePath;
        /// <summary>
        /// CSV of failed items, created on the first failure by AddFailCount and closed in the
        /// finally block of StartMigration.
        /// </summary>
        StreamWriter m_objExportReport;        
        /// <summary>
        /// Created unset; StartMigration waits on it after a stop.
        /// f_ResumeBGWorker_RunWorkerCompleted and raiseExportCompleted set it.
        /// </summary>
        ManualResetEvent m_objCompletedEvent ;
        Source m_SourceType;
        Target m_TargetType;
        /// <summary>
        /// Sum of the Size values of every item written, used by GetFileSize to report the migrated
        /// volume.
        /// </summary>
        long m_lngExportedBytes;
        /// <summary>
        /// Bounded to two items. The reader's item event blocks on Add while two items are still
        /// pending, which holds the scan back to the writer's pace.
        /// </summary>
        BlockingCollection<object> m_objBlockingColl;
        /// <summary>
        /// Created by the writer thread when it starts. Add and the stop request set it to wake the
        /// writer thread when the buffer was empty.
        /// </summary>
        ManualResetEvent m_objWriterTrdResetEvent;
        FoldExportReport m_objFoldExportReport;
        /// <summary>
        /// Tells the writer thread to leave its loop, which it does only once the buffer is also
        /// empty. It is set at the end of StartMigration and in its finally block.
        /// </summary>
        bool m_IsStopWriterThread;
        /// <summary>
        /// Set by the writer thread on exit, whether it ends normally or through an exception.
        /// StartMigration polls it before releasing the reader.
        /// </summary>
        bool m_IsWriterThreadCompleted;
        /// <summary>
        /// Items buffered since the last reset, used only in demo mode. It goes back to zero on
        /// each imported-items event and when the limit stops the reader.
        /// </summary>
        int m_iDemoItemCount;
        /// <summary>
        /// Built once and reused by ResumeReader, so a resume scans with the same settings as the
        /// first start.
        /// </summary>
        ScanParams m_objScanParams;
        /// <summary>
        /// Set when the writer manager gives back a writer. A resume then skips creating the writer
        /// again.
        /// </summary>
        bool m_IsWriterObjCreated;
        #endregion

        #region Delegates
        /// <summary>
        /// Signatures of the events below. Each one carries the source file path or user ID so a
        /// listener can tell which run raised it.
        /// </summary>
        public delegate void ExportCompleted(String p_FilePath);
        public delegate void StopExplicitly(String p_UserID);
        public delegate void UpdateCountDelegate(int p_Count, String p_ItemColName, String p_FilePath);
        public delegate void UpdateFileRecord(String p_strFilePath, float p_SizeInMB);
        public delegate void UpdatePercentageDel(int p_Percentage, String p_FilePath);
        public delegate void UpdateStatusDel(String p_FilePath, String p_Status);
        #endregion

        #region Events
        /// <summary>
        /// Raised with a running total and a column key such as "FinalRepMails".
        /// </summary>
        public event UpdateCountDelegate eUpdateCount;
        /// <summary>
        /// Forwards the reader's progress percentage together with the current file path.
        /// </summary>
        public event UpdatePercentageDel eUpdatePercentage;
        /// <summary>
        /// Carries status texts from ResourceFile, such as in progress, stopped or network not
        /// available.
        /// </summary>
        public event UpdateStatusDel eUpdateStatus;
        public event ExportCompleted eExportCompleted;
        public event StopExplicitly eReaderStopped;
        /// <summary>
        /// Raised once at the end of StartMigration with the migrated size in MB, as worked out by
        /// GetFileSize.
        /// </summary>
        public event UpdateFileRecord eUpdateFileRecord;
        #endregion

        #region Public Methods


        #region Constructor
        /// <summary>
        /// 
        /// </summary>
        public Manager()
        {
            // Leaves source and target at their default enum values and demo mode off. Callers
            // that need a PST source or an Office 365 target must use the other constructor.
            this.CLASS_NAME = this.GetType().Name;
            this.m_objFolderDictionary = new ConcurrentDictionary<String, Folder>();
            this.m_CurrentFilePath = "";
            this.m_strMailboxName = "";
            this.m_strDestO365UserId = "";
            this.m_strFoldRepFilePath = "";
            this.m_objCompletedEvent  = new ManualResetEvent(false);
            this.m_objReaderMgr = new O365ReaderManager();
            this.RegisterReaderMgrEvents();
            this.m_objWriterMgr = new O365WriterManager();
            this.RegisterWriterMgrEvents();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_SourceType"></param>
        /// <param name="p_TargetType"></param>
        public Manager(Source p_SourceType, Target p_TargetType, bool p_IsDemoVersion)
        {
            // The same setup as the parameterless constructor, with source, target and demo mode
            // added. InitializeReader, InitializeWriter and initialiseScanParams act only for the
            // source and target values they test, so these choices decide what a run does.
            this.CLASS_NAME = this.GetType().Name;
            this.m_objFolderDictionary = new ConcurrentDictionary<String, Folder>();
            this.m_CurrentFilePath = "";
            this.m_strMailboxName = "";
            this.m_strDestO365UserId = "";
            this.m_strFoldRepFilePath = "";
            this.m_objCompletedEvent  = new ManualResetEvent(false);
            this.m_objReaderMgr = new O365ReaderManager();
            this.RegisterReaderMgrEvents();
            this.m_objWriterMgr = new O365WriterManager();
            this.RegisterWriterMgrEvents();
            this.m_SourceType = p_SourceType;
            this.m_TargetType = p_TargetType;
            this.m_IsDemoVersion = p_IsDemoVersion;
        }
        #endregion

        #region Resume Reader
        /// <summary>
        /// 
        /// </summary>
        public void ResumeReader()
        {
            String strMethodName = "ResumeReader";
            try
            {
                // Turns the network warning back on, because the export-failure handler clears it
                // after the user has seen it once.
                if (!Helper.m_IsShowNetDisConnectionWarning)
                {
                    Helper.m_IsShowNetDisConnectionWarning = true;
                }

                if (this.eUpdateStatus != null)
                {
                    this.eUpdateStatus.Invoke(this.m_CurrentFilePath, ResourceFile.INPROGRESS);
                }
                // The stop flag must be cleared before the worker starts. While it is set the
                // writer thread throws away every item it takes, and the completion handler would
                // not release StartMigration.
                Helper.m_IsStop = false;

                // The work runs on a BackgroundWorker so the caller returns at once. The
                // completion handler then decides whether the waiting StartMigration may go on.
                System.ComponentModel.BackgroundWorker objExportBGWorker = new BackgroundWorker();
                objExportBGWorker.DoWork += new DoWorkEventHandler(this.f_ResumeBGWorker_DoWork);
                objExportBGWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.f_ResumeBGWorker_RunWorkerCompleted);
                objExportBGWorker.RunWorkerAsync();
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f_ResumeBGWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            String strMethodName = "f_ResumeBGWorker_RunWorkerCompleted";
            try
            {
                // Only a resume that ends without a new stop sets the event. That releases
                // StartMigration from its wait so it can drain the buffer and finish the run.
                if (!Helper.m_IsStop)
                {
                    this.m_objCompletedEvent.Set();
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f_ResumeBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String strMethodName = "f_ResumeBGWorker_DoWork";
            try
            {
                // Initialize Write object i.e Writer 
                if (!m_IsWriterObjCreated)
                {
                    // A stop that came before the writer was created, such as no network at the
                    // start, leaves m_IsWriterObjCreated false. The writer is then created here.
                    if (!this.InitializeWriter())
                    {
                        m_objLogFile.Error(" Writer object null.");
                        return;
                    }
                }

                // Builds the buffer and a writer thread only when no buffer exists yet. After a
                // stop, StartMigration's writer thread is still running, because StartMigration is
                // waiting on the completed event.
                if (this.m_objBlockingColl == null)
                {
                    //BlockingCollection buffer size
                    this.m_objBlockingColl = new BlockingCollection<object>(2);
                    Thread objInstanceCaller = new Thread(new ThreadStart(this.ProcessWriterThread));
                    objInstanceCaller.Start();
                }

                // Scan parameters are missing when the run stopped before the scan started.
                // Otherwise the resume reuses the ones from StartMigration.
                if (this.m_objScanParams == null)
                {
                    this.initialiseScanParams();                    
                }

                // Runs on the worker thread. Item and folder events raised during the resume reach
                // the same handlers and the same buffer as the first scan.
                this.m_objReaderMgr.ResumeReader(this.m_objScanParams);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        #endregion
        #region Stop Reader
        /// <summary>
        /// 
        /// </summary>
        public void StopReader(bool p_IsSaveReport)
        {
            String strMethodName = "StopReader";
            try
            {
                // With no reader manager nothing is stopped, no status is raised and no report is
                // saved.
                if (this.m_objReaderMgr != null)
                {
                    this.m_objReaderMgr.StopReader();
                    // The flag is set right after the reader stops. From then on the writer thread
                    // discards what it takes, so the loop below only empties the buffer; it does
                    // not write it.
                    Helper.m_IsStop = true;

                    if (this.m_objBlockingColl != null)
                    {
                        // Polls every two seconds until the buffer is empty. The caller blocks for
                        // that time, which is why the export-failure handler calls this from its
                        // own thread.
                        ManualResetEvent objWaitTimeRstEvt = new ManualResetEvent(false);

                        while (m_objBlockingColl.Count > 0)
                        {
                            objWaitTimeRstEvt.Reset();
                            objWaitTimeRstEvt.WaitOne(2000);
                        }
                    }
                    
                    if (this.eUpdateStatus != null)
                    {
                        this.eUpdateStatus.Invoke(this.m_CurrentFilePath, ResourceFile.STOPPED);
                    }

                    // Callers that save the folder report here will see StartMigration save it
                    // again at its end, through its finally block.
                    if (p_IsSaveReport)
                    {
                        if (m_objFoldExportReport != null)
                        {
                            m_objFoldExportReport.SaveFolderReport();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        #region StopBGWorkerDoWork
        /// <summary>
        /// Processing DoWork event on BackgroundWorker thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void f_StopBGWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            String strMethodName = "f_StopBGWorker_DoWork";
            try
            {
                this.m_objReaderMgr.StopReader();
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + " : " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }        
        #endregion

        #endregion
                
        #endregion

        #region Private Methods

        #region EventHandlers

        #region Reader Event handlers

        /// <summary>
        /// 
        /// </summary>
        private void RegisterReaderMgrEvents()
        {
            try
            {
                // Every reader event lands on one of the handlers below. The item handler feeds
                // the buffer, while the folder handlers fill the dictionary and the folder report.
                this.m_objReaderMgr.eveItemFound += new O365ReaderManager.ItemFound(m_objReaderMgr_eveItemFound);
                this.m_objReaderMgr.eveUpdatePercentage += new O365ReaderManager.UpdatePercentage(m_objReaderMgr_eveUpdatePercentage);
                this.m_objReaderMgr.eveFolderFound += new O365ReaderManager.FolderFound(m_objReaderMgr_eveFolderFound);
                this.m_objReaderMgr.eveFolderCompletion += new O365ReaderManager.FolderCompletion(m_objReaderMgr_eveFolderCompletion);
                // The imported-items event uses the FolderFound delegate type, so its handler also
                // receives the Folder as a plain object.
                this.m_objReaderMgr.eveGetImportedItems += new O365ReaderManager.FolderFound(m_objReaderMgr_eveGetImportedItems);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_obj"></param>
        private void m_objReaderMgr_eveGetImportedItems(object p_obj)
        {
            try
            {
                // Resets the demo limit each time the reader raises this event.
                if (this.m_IsDemoVersion)
                {
                    this.m_iDemoItemCount = 0;
                }

                Folder result = (Folder)p_obj;
                // Adds the folder's ID to the folder report. This needs createFolderReport to have
                // run; otherwise the call throws and the catch below logs it.
                m_objFoldExportReport.AddFolderEntry(result.m_objFolderID.m_strFolderID);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "-> m_objReaderMgr_eveGetImportedItems : " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_obj"></param>
        private void m_objReaderMgr_eveFolderCompletion(object p_obj)
        {
          string strMethodName = "m_objReaderMgr_eveFolderCompletion";
          FolderID objFoldID = null;
          Folder objFold = null;

            ClsFolderCompletion completion = p_obj as ClsFolderCompletion;
            try
            {
                // Looks the folder up by the ID carried in the completion object. The report is
                // then updated with the item count that the reader gives for that folder, passed
                // in the first count position.
                objFoldID = (FolderID)completion.m_objFolderID;
                if (this.m_objFolderDictionary.ContainsKey(objFoldID.m_strFolderID))
                {
                    objFold = m_objFolderDictionary[objFoldID.m_strFolderID];
                }

                //Update folder count in populate report
                m_objFoldExportReport.UpdateCount(objFold.m_objFolderID.m_strFolderID, completion.m_uiFolderItemsCnt, 0, 0, "", ItemType.MAIL);

                // Both per-folder counters start again at zero for the next folder.
                this.m_iFoldFailCount = 0;
                this.m_iFolderExportCount = 0;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + strMethodName + " : " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_strFolderPath"></param>
        /// <param name="p_Subject"></param>
        /// <param name="p_Reason"></param>
        private void AddFailCount(string p_strFolderPath, String p_Subject, String p_Reason)
         {
            try
            {
                // Opens the failure CSV on the first failed item, next to the folder report, under
                // the same base name with "_Report.csv" added. It writes the header line once,
                // when the file is created.
                if (m_objExportReport == null)
                {
                    //Creating the new report
                    m_objExportReport = new StreamWriter(this.m_strFoldRepFilePath + "_Report.csv");
                    //Statring the report with the following text
                    m_objExportReport.WriteLine("Folder Path, Subject, Reason");
                    m_objExportReport.Flush();
                }
                // Commas in the subject and the path turn into underscores so each row keeps three
                // columns; a subject "Hi, all" becomes "Hi_ all". The reason text is not changed.
                p_Subject = p_Subject.Replace(",", "_");
                p_strFolderPath = p_strFolderPath.Replace(",", "_");
                // Each row is flushed at once, so the file holds every failure so far even if the
                // run stops before the writer is closed.
                m_objExportReport.WriteLine( p_strFolderPath + "," + p_Subject + ","  + p_Reason);
                m_objExportReport.Flush();
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + " AddFailCount: ", exp);
            }
        }
        #endregion

        #region Writer EventHandlers
        /// <summary>
        /// 
        /// </summary>
        private void RegisterWriterMgrEvents()
        {
            try
            {
                // Only drive-full and per-item failures come back from the writer manager;
                // successes are counted by the writer thread from the return value of AddItem.
                this.m_objWriterMgr.eveExportDriveFull += new O365WriterManager.ExportDriveFull(m_objWriterMgr_eveExportDriveFull);
                this.m_objWriterMgr.eveExportFailure += new O365WriterManager.ExportFailure(m_objWriterMgr_eveExportFailure);
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_objItemInfo"></param>
        void m_objWriterMgr_eveExportFailure(ItemInfo p_objItemInfo)
        {
            String strMethodName = "m_objWriterMgr_eveExportFailure";
            String strSourceFolderPath = "";
            String strFolderID = "";
            try
            {
                // Counts the failure for the current folder; the folder-completion event resets
                // this count.
                m_iFoldFailCount++;
                
                if( !String.IsNullOrEmpty(p_objItemInfo.ExportedEntryID))
                {
                    // The folder ID is the part of the exported entry ID before the first
                    // underscore, so "F1_M9" gives "F1". Without an underscore IndexOf gives -1,
                    // Substring throws and the catch below only logs, so that failure gets no
                    // report row.
                    strFolderID = p_objItemInfo.ExportedEntryID.Substring( 0, p_objItemInfo.ExportedEntryID.IndexOf('_') );
                    if (!String.IsNullOrEmpty(strFolderID))
                    {
                        if( m_objFolderDictionary.ContainsKey(strFolderID))
                        {
                            strSourceFolderPath = m_objFolderDictionary[strFolderID].m_folderPath;
                        }
                    }
                }
                
                // Falls back to the path carried by the item when its folder ID is not in the
                // dictionary.
                if( String.IsNullOrEmpty(strSourceFolderPath))
                {
                    strSourceFolderPath = p_objItemInfo.FolderPath;
                }
                
                // A failure with no path or no subject is counted in m_iFoldFailCount but added to
                // neither report.
                if (!String.IsNullOrEmpty(strSourceFolderPath) && p_objItemInfo.Subject != null)
                {
                    AddFailCount(strSourceFolderPath, p_objItemInfo.Subject, "Writing Failed");
                    // Passes 1 in the third count position, where the success path in
                    // ProcessWriterThread passes 0 and puts its 1 in the second.
                    m_objFoldExportReport.UpdateCount(strFolderID, 0, 0, 1, "", ItemType.MAIL);
                }
                
                // After each failure the connection is checked. Only the first failure seen while
                // the warning flag is on shows the alert; ResumeReader turns the flag back on.
                if (!Helper.InternetConnection())
                {
                    if (Classes.Helper.m_IsShowNetDisConnectionWarning)
                    {
                        if (Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.NET_DISCONNECTED_WARNING, Choice.OK, IconType.QUESTION) == DialogResult.OK)
                        {
                            // Clearing the flag first stops further failures from raising more
                            // alerts while the stop runs.
                            Helper.m_IsShowNetDisConnectionWarning = false;
                            // StopReader polls the buffer until it is empty, so it runs on its own
                            // thread and this handler returns without waiting for it.
                            Thread objStopThread = new Thread(new ThreadStart(this.netDisconnectedStopReader));
                            objStopThread.Start();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void netDisconnectedStopReader()
        {
            String strMethodName = "netDisconnectedStopReader";
            try
            {
                // Saves the folder report as part of stopping, then overwrites the stopped status
                // with the network status so the user sees why the run stopped.
                this.StopReader(true);
                if (this.eUpdateStatus != null)
                {
                    this.eUpdateStatus.Invoke(this.m_CurrentFilePath, ResourceFile.NETWORK_NOT_AVAILABLE);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private void m_objWriterMgr_eveExportDriveFull()
        {
            String strMethodName = "m_objWriterMgr_eveExportDriveFull";
            try
            {
                // Stops the reader and sets the stop flag, but does not wait for the buffer or
                // raise a status. Items still buffered are discarded by the writer thread.
                if (this.m_objReaderMgr != null)
                {
                    this.m_objReaderMgr.StopReader();
                    Helper.m_IsStop = true;
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_obj"></param>
        private void m_objReaderMgr_eveFolderFound(object p_obj)
        { 
            String strMethodName = "m_objReaderMgr_eveFolderFound";
            Folder objFolder = null;
            String strEachFolderName = "";
            char[] chrArr = { '\\' };
            String[] strArr = null;
            try
            {
                objFolder = (Folder)p_obj;

                // Rebuilds the path from its non-empty backslash-separated parts. At the two
                // positions named by FolderCount, a part equal to one of the three ResourceFile
                // root names is dropped; every other part is kept with a trailing backslash.
                strArr = objFolder.m_folderPath.Split( chrArr, StringSplitOptions.RemoveEmptyEntries);
                // The verbatim literal holds two backslashes, so each rebuilt path starts with
                // "\\".
                strEachFolderName = @"\\";
                for (int iLoop = 0; iLoop < strArr.Length; iLoop++)
                {
                    if (iLoop == (int)FolderCount.TOP_MOST_USER_FOLDER || iLoop == (int)FolderCount.ACTUAL_PST_ROOT)
                    {
                        if (strArr[iLoop] != ResourceFile.IPMROOT && strArr[iLoop] != ResourceFile.TOP_OF_PERSONAL_FOLDERS
                            && strArr[iLoop] != ResourceFile.TOP_OF_OUTLOOK_DATA_FILE)
                        {
                            strEachFolderName = strEachFolderName + strArr[iLoop] + @"\";
                        }
                    }
                    else
                    {
                        strEachFolderName = strEachFolderName + strArr[iLoop] + @"\";
                    }
                }

                // From here on the folder carries the rebuilt path, which ends in a backslash.
                objFolder.m_folderPath = strEachFolderName;

                // Without hierarchy, the leading "\\" plus mailbox name is cut off. For mailbox
                // "a.pst" and path "\\a.pst\Inbox\", cutting 7 characters leaves "\Inbox\", and
                // the added backslash makes it "\\Inbox\". This trim expects the path to start
                // with that exact prefix.
                if (!m_objThreadData.m_ISMaintainFolderHierarchy)
                {
                    strArr = objFolder.m_folderPath.Split(chrArr, StringSplitOptions.RemoveEmptyEntries);
                    if (strArr.Length > ((int)FolderCount.TOP_MOST_USER_FOLDER - 1))
                    {
                        String rootFolderPath = @"\\" + this.m_strMailboxName;
                        objFolder.m_folderPath = @"\" + objFolder.m_folderPath.Substring(rootFolderPath.Length);
                    }
                }

                // Only the first folder for an ID is stored, and only then is the trailing
                // backslash trimmed. For a repeated ID, the report row and AddFolder below get
                // this object's path with the backslash still on it.
                if (!m_objFolderDictionary.ContainsKey(objFolder.m_objFolderID.m_strFolderID))
                {
                    objFolder.m_folderPath = objFolder.m_folderPath.TrimEnd('\\');
                    m_objFolderDictionary.TryAdd(objFolder.m_objFolderID.m_strFolderID, objFolder);
                }

                //Folder report
                long lngFoldCnt = (objFolder.FolderItemCount <= 0) ? 0 : objFolder.FolderItemCount;
                // Writes one report row per folder: ID, path, destination user and item count. A
                // zero or negative count from the reader is written as 0, and the last two counts
                // start at 0.
                m_objFoldExportReport.AddRow(objFolder.m_objFolderID.m_strFolderID, objFolder.m_folderPath, m_strDestO365UserId, lngFoldCnt, 0, 0);
                
                // Before the writer exists, such as during a resume that has not created it yet,
                // the folder goes only into the dictionary and the report.
                if (m_objWriterMgr.m_WriterObj != null)
                {
                    m_objWriterMgr.m_WriterObj.AddFolder(objFolder);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace : " + exp.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_iPercentage"></param>
        private void m_objReaderMgr_eveUpdatePercentage(int p_iPercentage)
        {
            try
            {
                // Listener exceptions are swallowed here without logging, so a faulty progress
                // handler cannot interrupt the reader.
                if (this.eUpdatePercentage != null)
                {
                    this.eUpdatePercentage(p_iPercentage, this.m_CurrentFilePath);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_Count"></param>
        /// <param name="p_ItemColName"></param>
        /// <param name="p_FilePath"></param>
        private void UpdateCount(int p_Count, String p_ItemColName, String p_FilePath)
        {
            String strMethodName = "UpdateCount";
            try
            {
                // Called from the writer thread, so listeners receive it on that thread, not on
                // the UI thread.
                if (this.eUpdateCount != null)
                {
                    this.eUpdateCount(p_Count, p_ItemColName, p_FilePath);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
        }
        /// <summary>
        /// Invokes the delegate to update the progress bar
        /// </summary>
        /// <param name="p_strFilePath">Path of the source file</param>
        /// <param name="p_Size">Exported size to be displayed</param>
        private void updateFinalProgressbar(String p_strFilePath, float p_Size)
        {
            String strMethodName = "updateFinalProgressbar";
            try
            {
                // Raised with the megabyte figure from GetFileSize at the end of StartMigration.
                if (this.eUpdateFileRecord != null)
                {
                    this.eUpdateFileRecord(p_strFilePath, p_Size);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Calls ReaderStopped delegate
        /// </summary>
        /// <param name="p_UserID">User Id</param>
        private void ReaderStopped(String p_UserID)
        {
            String strMethodName = "ReaderStopped";
            try
            {
                // Raises eReaderStopped with the given user ID.
                if (this.eReaderStopped != null)
                {
                    this.eReaderStopped(p_UserID);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
        }

        private void m_objReaderMgr_eveItemFound( object p_obj )
        {
            String strMethodName = "m_objReaderMgr_eveItemFound";
            try
            {
                // In demo mode the first 25 items are buffered. The 26th call finds the count at
                // 25, stops the reader, resets the count and returns without buffering that item.
                if (m_IsDemoVersion)
                {
                    //If Version is Demo then Exexution will stop explicitly after reading 25 messages
                    if (m_iDemoItemCount == 25)
                    {
                        this.m_objReaderMgr.StopReader();
                        this.m_iDemoItemCount = 0;
                        return;
                    }
                    else
                    {
                        m_iDemoItemCount++;
                    }
                }

                //BlockingCollection consumes item from MailFound delegate call
                this.m_objBlockingColl.Add(p_obj);                        
                // Add has already blocked while two items were pending. Setting the event wakes
                // the writer thread if it was sleeping on an empty buffer.
                m_objWriterTrdResetEvent.Set();
                return;       
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
        }

        #region Migration begin

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_objThread"></param>
        public void StartMigration(object p_objThread)
        {
            String strMethodName = "StartMigration";            
            float flFileSize = 0;
            try
            {
                // Shows the network warning again for this run, even if an earlier run cleared it.
                Helper.m_IsShowNetDisConnectionWarning = true;
                // The thread argument must be an ExportThreadParams; any other type throws here
                // and the run ends in the catch and finally blocks.
                this.m_objThreadData = (ExportThreadParams)p_objThread;

                //BlockingCollection buffer size is 2
                this.m_objBlockingColl = new BlockingCollection<object>(2);

                //Start writer Wriret thread which pull queue from the collection
                Thread objInstanceCaller = new Thread(new ThreadStart(this.ProcessWriterThread));
                // The writer thread starts before the reader, so it is already waiting when the
                // first item arrives.
                objInstanceCaller.Start();

                // The destination user is the impersonated account when impersonation is on, and
                // otherwise the admin user name. InitializeWriter makes the same choice for
                // m_strDestO365UserId.
                String destUserId = "";
                if (m_objThreadData.m_ISOffice365UserImpersonation)
                {
                    destUserId = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                }
                else
                {
                    destUserId = m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName;
                }

                //Initialize Reader and get the report of few(folders and time taken) while intialization
                if (!this.InitializeReader())
                {
                    // A failed reader setup ends the run here. The finally block still tells the
                    // writer thread to stop.
                    return;
                }

                // The report has to exist before the scan starts, because the folder handlers
                // write to it without checking for null.
                if (!this.createFolderReport(destUserId))
                {
                    return;
                }
                
                //Check Internet Connection 
                if (!Helper.InternetConnection())
                {
                    // With no network the writer and the scan are skipped, and the stop flag
                    // leaves the run waiting below until a resume finishes.
                    Helper.m_IsStop = true;
                    if (this.eUpdateStatus != null)
                    {
                        this.eUpdateStatus.Invoke(this.m_CurrentFilePath, ResourceFile.NETWORK_NOT_AVAILABLE);
                    }
                }


                // Initialize Write object i.e Writer 
                if (!Helper.m_IsStop)
                {
                    // The writer is created only when the run is not stopped. If it is skipped
                    // here, a later resume creates it in f_ResumeBGWorker_DoWork.
                    if (!this.InitializeWriter())
                    {
                        m_objLogFile.Error(" Writer object null.");
                        return;
                    }
                }
                
                if (this.m_objReaderMgr != null && !Helper.m_IsStop)
                {
                    if (this.eUpdateStatus != null)
                    {
                        this.eUpdateStatus.Invoke(this.m_CurrentFilePath, ResourceFile.INPROGRESS);
                    }
                    
                    // Scan parameters are built just before the scan and kept in m_objScanParams
                    // for later resumes.
                    this.initialiseScanParams();
                    // The reader gets the mailbox file name, the same name that the folder handler
                    // trims from paths.
                    this.m_objReaderMgr.m_strSourcePSTFileName = this.m_strMailboxName;
                    this.m_objReaderMgr.StartPstScan(m_objScanParams);
                }

                
                // Once the scan call returns with a stop in effect, the run blocks until a resume
                // finishes without a new stop, or raiseExportCompleted sets the event. Reset first
                // clears any earlier Set, so an old signal cannot release it.
                if (Helper.m_IsStop)
                {                    
                    this.m_objCompletedEvent.Reset();
                    this.m_objCompletedEvent.WaitOne();
                }
                
                // Polls every two seconds until the writer thread has taken every buffered item.
                ManualResetEvent objWaitTimeRstEvt = new ManualResetEvent(false);
                while (m_objBlockingColl.Count > 0)
                {
                    objWaitTimeRstEvt.Reset();
                    objWaitTimeRstEvt.WaitOne(2000);
                }

                // The stop flag is set before the wake-up call. If the writer thread was sleeping
                // on an empty buffer, it then sees the flag and leaves the loop.
                m_IsStopWriterThread = true;
                m_objWriterTrdResetEvent.Set();
                // Waits for the writer thread's finally block, so no write is still running when
                // the reader is released.
                while (!this.m_IsWriterThreadCompleted)
                {
                    objWaitTimeRstEvt.Reset();
                    objWaitTimeRstEvt.WaitOne(2000);
                }

                // The reader is released only after the writer has finished, because items carry
                // temporary files that the writer thread reads and deletes.
                this.m_objReaderMgr.ReleaseReader();
                // The size is worked out from the exported byte total, not from the file at this
                // path.
                flFileSize = GetFileSize(this.m_CurrentFilePath);
                updateFinalProgressbar(this.m_CurrentFilePath, flFileSize);
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
            finally
            {
                // Closes the failure CSV if a failure opened it during this run.
                if (this.m_objExportReport != null)
                {
                    m_objExportReport.Close();
                }

                // Saves the folder report once and drops the reference, so later failure or folder
                // events cannot write to a report that has already been saved.
                if (m_objFoldExportReport != null)
                {
                    m_objFoldExportReport.SaveFolderReport();
                    m_objFoldExportReport = null;
                }

                // The early returns end the writer thread too; it is a foreground thread and
                // would otherwise wait for good and keep the process alive.
                m_IsStopWriterThread = true;
                // The event is null only if the writer thread has not yet created it.
                if (m_objWriterTrdResetEvent != null)
                {
                    m_objWriterTrdResetEvent.Set();
                }
            }
        }

        #region InitialiseScanParams

        /// <summary>
        /// 
        /// </summary>
        private void initialiseScanParams()
        {
            string strMethodName = "initialiseScanParams";
            try
            {
                // The object is stored before it is filled. A resume reuses whatever this method
                // left in m_objScanParams.
                ScanParams objScanParams = new ScanParams();
                this.m_objScanParams = objScanParams;
                objScanParams.m_objGetParams = new GetParams();
                objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                // Only a PST source gets a mode, a scan type, filters and an item list. Any other
                // source gets an object with just an empty attachment filter.
                if (this.m_SourceType == Source.PST)
                {
                    objScanParams.m_objMode = Mode.SOURCE;

                    #region Case Filters

                    objScanParams.m_objScanType = ScanType.FRESHSCAN;
                    objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                    // Attachments are not excluded as a whole.
                    objScanParams.m_objGetParams.AttachFilter.ExcludeAll = false;


                    // Reader-side filters come from GetFilterOption: date ranges, included
                    // folders, the item-kind list and the deleted and sent exclusions.
                    objScanParams.m_objGetParams.ObjectFilter = GetFilterOption(m_objThreadData.FilterOptions);

                    //Object Check Filter List Options
                    CheckItemType ObjWriterCkItemType = new CheckItemType();
                    // This second item-kind list is stored on the scan parameters. Unlike the one
                    // in GetFilterOption, it leaves the journal flag at its default.
                    ObjWriterCkItemType.bCkhMail = m_objThreadData.FilterOptions.MailSelected;
                    ObjWriterCkItemType.bCkhCalendar = m_objThreadData.FilterOptions.CalendarSelected;
                    ObjWriterCkItemType.bCkhContact = m_objThreadData.FilterOptions.ContactSelected;
                    ObjWriterCkItemType.bCkhTask = m_objThreadData.FilterOptions.TaskSelected;
                    // Distribution lists follow the contact selection.
                    ObjWriterCkItemType.bCkhDistList = m_objThreadData.FilterOptions.ContactSelected;
                    objScanParams.m_ObjScanObjectList = ObjWriterCkItemType;
                    #endregion
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        private void ProcessWriterThread()
        {
            String strMethodName = "ProcessWriterThread";
            Object objItem = null;
            GenericMessageItem objGenericMsgItem = null;
            String strItemType = "";
            Folder objMergeFolder = null;
            // One CreateParams is reused for every item; only its message item is replaced before
            // each AddItem call.
            CreateParams createParams = new CreateParams();
            
            try
            {
                this.m_objWriterTrdResetEvent = new ManualResetEvent(false);
                // The loop keeps going after a stop request until the buffer is empty, so items
                // added before the request are still handled.
                while( !this.m_IsStopWriterThread || m_objBlockingColl.Count > 0 )
                {
                    // When the buffer is empty the thread sleeps on the event; every Add in the
                    // item-found handler and the stop request in StartMigration set it. The event
                    // is reset only after waking, and the loop then looks at the buffer and the
                    // stop flag again, so a Set made after the check above is never lost.
                    if (m_objBlockingColl.Count <= 0)
                    {
                        this.m_objWriterTrdResetEvent.WaitOne();
                        this.m_objWriterTrdResetEvent.Reset();
                    }
                    else
                    {
                        // TryTake does not block, because the empty case was handled above; a
                        // false return just goes round the loop again.
                        if (m_objBlockingColl.TryTake(out objItem))
                        {
                            // While the stop flag is set, taken items are dropped without being
                            // written or counted, and their temporary files are left in place.
                            if (objItem != null && !Helper.m_IsStop)
                            {
                              // A fault in one item is logged and the loop goes on with the next,
                              // so the buffer keeps draining and the reader is never left blocked.
                              try
                              {
                                // An item whose folder is not in the dictionary gets no folder,
                                // rather than the one of the item before it.
                                objMergeFolder = null;
                                objGenericMsgItem = (GenericMessageItem)objItem;
                                // Dispatches on the upper-cased full runtime type name, so only
                                // these exact types match. Note items and any other type are taken
                                // from the buffer and ignored.
                                strItemType = objGenericMsgItem.GetType().ToString().ToUpperInvariant();

                                switch (strItemType)
                                {
                                    case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                                        {
                                            Mail objIMail = (Mail)objGenericMsgItem;
                                            if (m_objFolderDictionary.ContainsKey(objIMail.m_objMailID.m_objFolderID.m_strFolderID))
                                            {
                                                objMergeFolder = m_objFolderDictionary[objIMail.m_objMailID.m_objFolderID.m_strFolderID];
                                            }

                                            // The folder chosen from the dictionary and this item
                                            // together are what AddItem gets for this mail.
                                            createParams.objGenericMsgItem = objIMail;

                                            {
                                                // An item already listed in the report for its
                                                // folder is not written again. Its EML file is
                                                // deleted and the loop goes to the next item.
                                                if (m_objFoldExportReport.IsItemImported(objMergeFolder.m_objFolderID.m_strFolderID, objIMail.m_objMailID.m_strMailID))
                                                {
                                                    try
                                                    {
                                                        // Errors while deleting temporary files are ignored,
                                                        // so a locked file does not abort the item.
                                                        if (File.Exists(objIMail.m_strEMLFilePath))
                                                        {
                                                            File.Delete(objIMail.m_strEMLFilePath);
                                                        }
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    // Continue jumps back to the while loop and skips
                                                    // the delete code after the write attempt.
                                                    continue;
                                                }

                                                // The counters and the report change only when
                                                // AddItem returns true. A false return is followed
                                                // by the export-failure event from the writer
                                                // manager, which handles the failure side.
                                                if (m_objWriterMgr.m_WriterObj.AddItem(objMergeFolder, createParams))
                                                {
                                                    m_iMailCnt++;
                                                    m_iFolderExportCount++;
                                                    // Adds the item's Size to the byte total that
                                                    // GetFileSize turns into megabytes.
                                                    m_lngExportedBytes += objIMail.Size;
                                                    // Raises a running total, so the listener gets the
                                                    // new count each time, not a delta.
                                                    this.UpdateCount(m_iMailCnt, "FinalRepMails", this.m_CurrentFilePath);
                                                    m_objFoldExportReport.UpdateCount(objMergeFolder.m_objFolderID.m_strFolderID, 0, 1, 0, objIMail.m_objMailID.m_strMailID, ItemType.MAIL);
                                                }

                                                // The EML file is deleted after the write attempt,
                                                // whatever its result.
                                                try
                                                {
                                                    if (File.Exists(objIMail.m_strEMLFilePath))
                                                    {
                                                        File.Delete(objIMail.m_strEMLFilePath);
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }
                                            break;
                                        }

                                    case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                                        {
                                            ContactItem objIContact = (ContactItem)objGenericMsgItem;

                                            if (m_objFolderDictionary.ContainsKey(objIContact.Contact_ID.m_objFolderID.m_strFolderID))
                                            {
                                                objMergeFolder = m_objFolderDictionary[objIContact.Contact_ID.m_objFolderID.m_strFolderID];
                                            }

                                            createParams.objGenericMsgItem = objIContact;
                                            {
                                                // Contacts, tasks, journals and distribution lists
                                                // use the same skip check but do not delete any
                                                // file.
                                                if (!m_objFoldExportReport.IsItemImported(objMergeFolder.m_objFolderID.m_strFolderID, objIContact.Contact_ID.strContactID))
                                                {
                                                    if (m_objWriterMgr.m_WriterObj.AddItem(objMergeFolder, createParams))
                                                    {
                                                        m_iContactCnt++;
                                                        m_iFolderExportCount++;
                                                        m_lngExportedBytes += objIContact.Size;
                                                        this.UpdateCount(m_iContactCnt, "FinalRepContacts", this.m_CurrentFilePath);
                                                        m_objFoldExportReport.UpdateCount(objMergeFolder.m_objFolderID.m_strFolderID, 0, 1, 0, objIContact.Contact_ID.strContactID, ItemType.CONTACT);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                    case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                                        {
                                            AppointmentItem objIAppointment = (AppointmentItem)objGenericMsgItem;
                                            
                                            if (m_objFolderDictionary.ContainsKey(objIAppointment.Appointment_ID.m_objFolderID.m_strFolderID))
                                            {
                                                objMergeFolder = m_objFolderDictionary[objIAppointment.Appointment_ID.m_objFolderID.m_strFolderID];
                                            }

                                            createParams.objGenericMsgItem = objIAppointment;
                                            {

                                                // For appointments, the ICS file is deleted after a
                                                // write attempt but kept when the item is skipped as
                                                // already imported.
                                                if (!m_objFoldExportReport.IsItemImported(objMergeFolder.m_objFolderID.m_strFolderID, objIAppointment.Appointment_ID.strCalendarID))
                                                {
                                                    if (m_objWriterMgr.m_WriterObj.AddItem(objMergeFolder, createParams))
                                                    {
                                                        m_iCalCnt++;
                                                        m_iFolderExportCount++;
                                                        m_lngExportedBytes += objIAppointment.Size;
                                                        this.UpdateCount(m_iCalCnt, "FinalRepCalendars", this.m_CurrentFilePath);
                                                        m_objFoldExportReport.UpdateCount( objMergeFolder.m_objFolderID.m_strFolderID, 0, 1, 0, objIAppointment.Appointment_ID.strCalendarID, ItemType.CALENDAR);
                                                    }
                                                    // The delete here is not inside its own try, so an
                                                    // error while deleting goes to the per-item catch
                                                    // and is logged.
                                                    if (System.IO.File.Exists(objIAppointment.ICSPath))
                                                    {
                                                        System.IO.File.Delete(objIAppointment.ICSPath);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                    case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                                        {
                                            TaskItem objITask = (TaskItem)objGenericMsgItem;

                                            if (m_objFolderDictionary.ContainsKey(objITask.Task_ID.m_objFolderID.m_strFolderID))
                                            {
                                                objMergeFolder = m_objFolderDictionary[objITask.Task_ID.m_objFolderID.m_strFolderID];
                                            }

                                            createParams.objGenericMsgItem = objITask;
                                            {
                                                if (!m_objFoldExportReport.IsItemImported(objMergeFolder.m_objFolderID.m_strFolderID, objITask.Task_ID.strTaskID))
                                                {
                                                    if (m_objWriterMgr.m_WriterObj.AddItem(objMergeFolder, createParams))
                                                    {
                                                        m_iTaskCnt++;
                                                        m_iFolderExportCount++;
                                                        m_lngExportedBytes += objITask.Size;
                                                        this.UpdateCount(m_iTaskCnt, "FinalRepTasks", this.m_CurrentFilePath);
                                                        m_objFoldExportReport.UpdateCount( objMergeFolder.m_objFolderID.m_strFolderID, 0, 1, 0, objITask.Task_ID.strTaskID, ItemType.TASK);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                    case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                                        {
                                            JournalItem objIJournal = (JournalItem)objGenericMsgItem;

                                            if (m_objFolderDictionary.ContainsKey(objIJournal.Journal_ID.m_objFolderID.m_strFolderID))
                                            {
                                                objMergeFolder = m_objFolderDictionary[objIJournal.Journal_ID.m_objFolderID.m_strFolderID];
                                            }

                                            createParams.objGenericMsgItem = objIJournal;
                                            {
                                                if (!m_objFoldExportReport.IsItemImported(objMergeFolder.m_objFolderID.m_strFolderID, objIJournal.Journal_ID.strJournalID))
                                                {
                                                    if (m_objWriterMgr.m_WriterObj.AddItem(objMergeFolder, createParams))
                                                    {
                                                        m_iJournalCnt++;
                                                        m_iFolderExportCount++;
                                                        m_lngExportedBytes += objIJournal.Size;
                                                        this.UpdateCount(m_iJournalCnt, "FinalRepJournals", this.m_CurrentFilePath);
                                                        // Journal items are recorded in the folder report as
                                                        // ItemType.MAIL.
                                                        m_objFoldExportReport.UpdateCount( objMergeFolder.m_objFolderID.m_strFolderID, 0, 1, 0, objIJournal.Journal_ID.strJournalID, ItemType.MAIL);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                    case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                                        {
                                            DistListItem objIDistList = (DistListItem)objGenericMsgItem;

                                            if (m_objFolderDictionary.ContainsKey(objIDistList.DistList_ID.m_objFolderID.m_strFolderID))
                                            {
                                                objMergeFolder = m_objFolderDictionary[objIDistList.DistList_ID.m_objFolderID.m_strFolderID];
                                            }

                                            createParams.objGenericMsgItem = objIDistList;
                                            {
                                                if (!m_objFoldExportReport.IsItemImported(objMergeFolder.m_objFolderID.m_strFolderID, objIDistList.DistList_ID.strDistributionListID))
                                                {
                                                    if (m_objWriterMgr.m_WriterObj.AddItem(objMergeFolder, createParams))
                                                    {
                                                        // Distribution lists are counted as contacts and
                                                        // raised under "FinalRepContacts".
                                                        m_iContactCnt++;
                                                        m_iFolderExportCount++;
                                                        m_lngExportedBytes += objIDistList.Size;
                                                        this.UpdateCount(m_iContactCnt, "FinalRepContacts", this.m_CurrentFilePath);
                                                        m_objFoldExportReport.UpdateCount( objMergeFolder.m_objFolderID.m_strFolderID, 0, 1, 0, objIDistList.DistList_ID.strDistributionListID, ItemType.CONTACT);
                                                    }
                                                }
                                            }
                                            break;
                                        }

                                    // Note items are taken from the buffer and left unwritten.
                                    case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                                        {
                                            break;
                                        }
                                }
                              }
                              catch (Exception exp)
                              {
                                  m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                                  m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
                              }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
            finally
            {
                // Set however the loop ends, so the wait loop in StartMigration cannot spin on a
                // thread that has already died.
                this.m_IsWriterThreadCompleted = true;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool InitializeReader()
        {
            String strMethodName = "InitiazeReader";
            bool blResult = false;
            CreateParam o365Param = null;
            try
            {
                Object[] oReaderargs = new Object[2];
                // Only a PST source builds the reader parameters, and only then is the file path
                // or mailbox name set.
                if (this.m_SourceType == Source.PST)
                {
                    //Open PST
                    o365Param = new CreateParam();
                    this.m_CurrentFilePath = m_objThreadData.SourceFilePath;
                    // Path.GetFileName keeps the extension, so "box.pst" is the name used for
                    // trimming paths and naming reports.
                    this.m_strMailboxName = Path.GetFileName(this.m_CurrentFilePath);

                    o365Param.m_strSourcePath = this.m_CurrentFilePath;
                    o365Param.m_strFileType = "UNICODE";
                }

                // Temporary item files go into a folder next to the executing assembly, created
                // here if missing.
                o365Param.m_strDestinationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ResourceFile.TEMP_FOLDER_NAME;
                o365Param.m_IsDemoVersion = this.m_IsDemoVersion;

                if (!Directory.Exists(o365Param.m_strDestinationPath))
                {
                    Directory.CreateDirectory(o365Param.m_strDestinationPath);
                }

                oReaderargs[0] = o365Param;
                // The second reader argument is a fixed identifier string passed as it stands.
                oReaderargs[1] = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

                // Returns false when the reader manager does not open the source. StartMigration
                // then ends the run.
                if (!this.m_objReaderMgr.InitializeReader(oReaderargs))
                {
                    return blResult;
                }

                blResult = true;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
            return blResult;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool InitializeWriter()
        {
            String strMethodName = "";
            bool blResult = false;
            try
            {
                Object[] oArgs = new Object[1];
                SysWriterCommon.CreateWriterParams writerParams = new SysWriterCommon.CreateWriterParams();

                // Only an Office 365 target fills the argument. For any other target the writer
                // manager is asked with a null argument.
                if (this.m_TargetType == Target.OFFICE365)
                {
                    SysWriterCommon.CreateMailboxWriterParams o365MailboxParams = new SysWriterCommon.CreateMailboxWriterParams();

                    o365MailboxParams.userInfo = new SysWriterCommon.GenericUserInfo();
                    o365MailboxParams.tempPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + ResourceFile.TEMP_FOLDER_NAME;

                    // Both branches pass the admin user name and password. Impersonation adds the
                    // account name to act as, and that account becomes the destination ID shown in
                    // the folder report.
                    if( this.m_objThreadData.m_ISOffice365UserImpersonation)
                    {
                        //Impersonation Details
                        SysWriterCommon.ExchangeUserCredentials destCred = new SysWriterCommon.ExchangeUserCredentials();
                        destCred.UserAdmin = new SysWriterCommon.Credentials(m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName,
                                                                            m_objThreadData.m_objExchUsrCredentials.UserAdmin.Password);
                        destCred.SamAccountName = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        m_strDestO365UserId = m_objThreadData.m_objExchUsrCredentials.SamAccountName;
                        
                        o365MailboxParams.userInfo = destCred;
                        o365MailboxParams.ISOffice365UserImpersonation = true;
                    }
                    else
                    {
                        //No Impersonation Details
                        SysWriterCommon.ExchangeUserCredentials destCred = new SysWriterCommon.ExchangeUserCredentials();
                        destCred.UserAdmin = new SysWriterCommon.Credentials(m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName,
                                                                            m_objThreadData.m_objExchUsrCredentials.UserAdmin.Password);
                        // Without impersonation the admin user is the destination itself.
                        m_strDestO365UserId = m_objThreadData.m_objExchUsrCredentials.UserAdmin.UserName;
                        
                        o365MailboxParams.userInfo = destCred;
                        o365MailboxParams.ISOffice365UserImpersonation = false;
                    }

                    oArgs[0] = o365MailboxParams;
                }


                // The writer type is picked by the target enum's name as a string.
                if (!this.m_objWriterMgr.GetWriter(oArgs, this.m_TargetType.ToString(), ""))
                {
                    return blResult;
                }
                
                blResult = true;
                // Marks the writer as created so a resume does not build a second one.
                this.m_IsWriterObjCreated = true;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
            return blResult;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_objFilterOptions"></param>
        /// <returns></returns>
        public FilterOption GetFilterOption(Filters p_objFilterOptions)
        {
            FilterOption objFilterObj = new FilterOption();
            try
            {
                // A null filter set gives back a FilterOption with its defaults, with nothing
                // copied.
                if (p_objFilterOptions != null)
                {
                    objFilterObj.bIsEmailFilter = p_objFilterOptions.EmailDateFilter;
                    objFilterObj.bIsCalFilter = p_objFilterOptions.CalendarDateFilter;
                    objFilterObj.bIsTaskFilter = p_objFilterOptions.TaskDateFilter;
                    objFilterObj.ObjDateMailFrom = p_objFilterOptions.EmailFrom;
                    objFilterObj.ObjDateMailTo = p_objFilterOptions.EmailTo;
                    objFilterObj.ObjDateCalFrom = p_objFilterOptions.CalFrom;
                    objFilterObj.ObjDateCalTo = p_objFilterOptions.CalTo;
                    objFilterObj.ObjDateTaskFrom = p_objFilterOptions.TaskFrom;
                    objFilterObj.ObjDateTaskTo = p_objFilterOptions.TaskTo;
                    //Journal
                    objFilterObj.bIsJournalFilter = p_objFilterOptions.JournalDateFilter;
                    objFilterObj.ObjJournalFrom = p_objFilterOptions.JournalFrom;
                    objFilterObj.ObjJournalTo = p_objFilterOptions.JournalTo;

                    objFilterObj.bIsIncludeFolder = p_objFilterOptions.IsIncludeFold;
                    objFilterObj.IncludeFoldList = p_objFilterOptions.IncludeFolderList;

                    CheckItemType ObjReaderChkItemType = new CheckItemType();
                    ObjReaderChkItemType.bCkhMail = p_objFilterOptions.MailSelected;
                    ObjReaderChkItemType.bCkhCalendar = p_objFilterOptions.CalendarSelected;
                    ObjReaderChkItemType.bCkhContact = p_objFilterOptions.ContactSelected;
                    ObjReaderChkItemType.bCkhJournal = p_objFilterOptions.JournalSelected;
                    ObjReaderChkItemType.bCkhTask = p_objFilterOptions.TaskSelected;
                    // Distribution lists follow the contact selection, as in initialiseScanParams.
                    ObjReaderChkItemType.bCkhDistList = p_objFilterOptions.ContactSelected;

                    objFilterObj.ObjChkItemType = ObjReaderChkItemType;

                    objFilterObj.bExcludeDelItem = p_objFilterOptions.IsExcludDelItems;
                    objFilterObj.bExcludeSentItem = p_objFilterOptions.IsExcludSentItems;

                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->GetFilterOption: ", exp);
            }
            return objFilterObj;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private bool InternetConnection()
        {
            try
            {
                // Resolves a fixed public host name through DNS. Any result counts as connected,
                // and any exception, such as a lookup failure, counts as not connected.
                if (Dns.GetHostEntry("www.google.com") != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Calls the export completed event
        /// </summary>
        /// <param name="p_Status"></param>
        private void raiseExportCompleted(String p_Status)
        {
            String strMethodName = "RaiseExportCompleted";
            try
            {
                // The status is raised first. Setting the event then releases a StartMigration
                // waiting after a stop, before eExportCompleted is raised.
                if (this.eUpdateStatus != null)
                {
                    this.eUpdateStatus.Invoke(this.m_CurrentFilePath, p_Status);
                }

                this.m_objCompletedEvent.Set();
                if (this.eExportCompleted != null)
                {
                    this.eExportCompleted(this.m_CurrentFilePath);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + "->" + strMethodName + ": " + exp.Message);
                m_objLogFile.Error("Stack Trace: " + exp.StackTrace);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        private float GetFileSize(string p_strFilePath)
        {
            // 1048576 is 1024 × 1024 bytes, one megabyte.
            long lngBaseSize = 1048576; // For making M
            long lnMBytes = 0;
            float flKBytes = 0;
            float flSize = 0;

            try
            {
                // Whole megabytes of the exported bytes. The remainder is then turned into whole
                // kilobytes by integer division, before the value becomes a float.
                lnMBytes = this.m_lngExportedBytes / lngBaseSize;
                flKBytes = ((this.m_lngExportedBytes % lngBaseSize) / 1024);
                // For 3,670,016 bytes: 3 MB plus 524,288 bytes, which is 512 KB, so the result is
                // 3 + 512/1024 = 3.5, rounded to 2 places. For 5,000 bytes: 0 MB and 4 KB, giving
                // 4/1024 = 0.0039 at 4 places, so small totals do not show as 0.
                if (lnMBytes != 0)
                {
                    flSize = (float)Math.Round((((double)lnMBytes) + (((double)flKBytes) / 1024)), 2);
                }
                else
                {
                    flSize = (float)Math.Round((((double)lnMBytes) + (((double)flKBytes) / 1024)), 4);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetFileSize(): ", exp);
            }
            return flSize;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_ErrorCode"></param>
        /// <returns></returns>
        private string GetErrorMsg(int p_ErrorCode)
        {
            string strErrorCode = "";
            try
            {
                // Maps an error code to a status word: network and web errors give "Network Not
                // Available"; login and pause have their own texts; and OTHERS, NO_ERROR and any
                // code not listed give "Completed".
                switch (p_ErrorCode)
                {
                    case (int)ExceptionTypes.NETWORK_NOT_AVAILABLE:
                    case (int)ExceptionTypes.WEB_EXCEPTION:
                        {
                            strErrorCode = "Network Not Available";
                            break;
                        }
                    case (int)ExceptionTypes.OTHERS:
                    case (int)ExceptionTypes.NO_ERROR:
                        {
                            strErrorCode = "Completed";
                            break;
                        }
                    case (int)ExceptionTypes.LOGIN_FAILED:
                        {
                            strErrorCode = "Login Failed";
                            break;
                        }
                    case (int)ExceptionTypes.PAUSE:
                        {
                            strErrorCode = "Pause";
                            break;
                        }
                    default:
                        {
                            strErrorCode = "Completed";
                            break;
                        }
                }
            }
            catch (Exception)
            { }

            return strErrorCode;
        }
        /// <summary>
        /// 
        /// </summary>
        private void ResetCounter()
        {
            // Clears the item and folder counters but leaves the exported byte total and the demo
            // count as they are.
            this.m_iMailCnt = 0;
            this.m_iCalCnt = 0;
            this.m_iContactCnt = 0;
            this.m_iJournalCnt = 0;
            this.m_iTaskCnt = 0;
            m_iFolderExportCount = 0;
            m_iFoldFailCount = 0;            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="p_strDestID"></param>
        private bool createFolderReport(String p_strDestID)
        {
            String strReportPath = "";
            String FolderExpPath = "";
            bool blResult = false;

            try
            {
                // Reports go to the chosen destination folder, or to a folder next to the
                // executing assembly when none is given; the folder is created if missing.
                if (!String.IsNullOrEmpty(m_objThreadData.DestFolderPath))
                {
                    FolderExpPath = m_objThreadData.DestFolderPath;
                }
                else //If no destination folder is given, then take the Default folder path
                {
                    FolderExpPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" +ResourceFile.IMPORT_REPORT_FOLDER_NAME;
                }

                if (!Directory.Exists(FolderExpPath))
                {
                    Directory.CreateDirectory(FolderExpPath);
                }

                //Folder export report
                strReportPath = FolderExpPath + @"\" + this.m_strMailboxName;

                // Adds a time stamp to the base name in the form
                // day-month-year_hour-minute-second, with no zero padding. Runs on the same
                // mailbox a second or more apart get different report files.
                this.m_strFoldRepFilePath = strReportPath + "_" + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year
                                                + "_" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second;
                        
                strReportPath = this.m_strFoldRepFilePath;

                //For csv file
                strReportPath += ".csv";
                // The folder report is a CSV named from the time-stamped base. It gets the source
                // path, the destination user, the assembly folder and the incremental-import
                // choice.
                m_objFoldExportReport = new FoldExportReport(strReportPath, this.m_CurrentFilePath, p_strDestID, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                     m_objThreadData.FilterOptions.IsIncrementalImport );

                //To create Fail report
                m_objExportReport = null;
                blResult = true;
            }
            catch (Exception exp)
            {
                m_objLogFile.Error(this.CLASS_NAME + " CreateFoderReport: ", exp);
            }
            return blResult;
        }

        #endregion

        #endregion

        #endregion
    }
}
