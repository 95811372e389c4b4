/*
 * Loads a mail-store reader component at runtime, drives a two-phase scan through it, and forwards
 * what it finds through this class's own events. InitializeReader reads an encrypted XML file to
 * find the DLL and factory class of the PST reader, creates the reader through ReaderManager and
 * hooks its events. StartPstScan first runs Scan so that each reported folder reaches
 * p_objReader_eGetFolder, which applies the include-folder, deleted-items and sent-items filters
 * before adding it to m_LstFolders. It then walks that list, asks the reader for each folder's
 * items, and raises completion and percentage events. The static Helper.m_IsStop flag is polled
 * between steps, and m_IsFoldersMetaDataCompleted makes later calls such as ResumeReader skip the
 * first phase and reuse the saved list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.ReaderManager;
using log4net;
using Office_365_Import.Classes;
using System.Linq;

namespace Office_365_Import.Model
{
    /// <summary>
    /// Holds one reader at a time in m_Reader2Obj. InitializeReader must succeed before StartScan,
    /// StartPstScan and StopReader do anything, because each of them checks that field for null
    /// first.
    /// </summary>
    internal class O365ReaderManager
    {
        #region Variable Declaration

        /// <summary>
        /// These delegates type the events this class raises. Payloads are passed as object, so one
        /// signature can carry folders, items or completion records.
        /// </summary>
        public delegate void FolderCompletion(object p_obj);
        public delegate void FolderFound(object p_obj);
        public delegate void ItemFound(object p_obj);
        public delegate void UpdatePercentage(int p_iPercentage);
        /// <summary>
        /// Set to "ReaderManager" in the constructor and used only as the prefix of log messages.
        /// </summary>
        string CLASS_NAME;
        /// <summary>
        /// Static, so every instance writes to the same logger.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ReaderManager");


        /// <summary>
        /// Raised with each mail, task, journal, distribution list, contact or appointment that the
        /// reader reports, passed on unchanged. Subscribers must check the runtime type.
        /// </summary>
        public event ItemFound eveItemFound;
        /// <summary>
        /// Raised only for folders that pass every filter in p_objReader_eGetFolder, and only after
        /// the folder has been added to m_LstFolders.
        /// </summary>
        public event FolderFound eveFolderFound;
        /// <summary>
        /// Carries the folder-walk progress computed in StartPstScan. The reader's own percentage
        /// event is dropped by p_objReader_eGetPercentage.
        /// </summary>
        public event UpdatePercentage eveUpdatePercentage;
        /// <summary>
        /// Raised with a ClsFolderCompletion after a folder's items have been read, unless a stop
        /// was flagged during that read.
        /// </summary>
        public event FolderCompletion eveFolderCompletion;
        /// <summary>
        /// Declared with the FolderFound signature and raised with each folder just before its
        /// items are requested.
        /// </summary>
        public event FolderFound eveGetImportedItems;
        private IReader2 m_Reader2Obj;

        /// <summary>
        /// Filled by p_objReader_eGetFolder while the first-phase Scan runs, then walked in order
        /// by StartPstScan. A new list is created only while m_IsFoldersMetaDataCompleted is false.
        /// </summary>
        internal List<TORTEZA.SysMessagingItems.Folder> m_LstFolders;
        /// <summary>
        /// This flag and the two exclusion flags below are copied from the scan parameters'
        /// ObjectFilter during the first phase of StartPstScan, and they are read by
        /// p_objReader_eGetFolder.
        /// </summary>
        private bool m_IsIncludeFolders = false;
        /// <summary>
        /// Compared against upper-cased relative folder paths with List.Contains, which is
        /// case-sensitive. Entries therefore only match if they are stored in upper case.
        /// </summary>
        private List<string> m_IncludeFolderList;
        /// <summary>
        /// Set by callers. Only its length is used, to cut the leading "\\" plus file-name part off
        /// a rebuilt folder path.
        /// </summary>
        public String m_strSourcePSTFileName = "";
        private bool m_IsExcludDelItems = false;
        private bool m_IsExcludSentItems = false;
        /// <summary>
        /// Set to true once the first phase has finished, and never reset in this class. Every
        /// later StartPstScan call therefore reuses the folder list and filter settings from the
        /// first call.
        /// </summary>
        private bool m_IsFoldersMetaDataCompleted = false;

        #endregion

        public O365ReaderManager()
        {
            CLASS_NAME = "ReaderManager";
        }

        #region Public Interface


        /// <summary>
        /// Returns true only when a reader object was created and its events were hooked. Any
        /// exception is logged and gives false. Calling it again replaces m_Reader2Obj, and
        /// p_ObjArr is passed unchanged to GetReader.
        /// </summary>
        internal bool InitializeReader(Object[] p_ObjArr)
        {
            string METHOD_NAME = "InitializeReader";

            string reader_dll_path = "";
            string reader_factory_class_nm = "";
            string reader_dll_nm = "";

            bool ret = false;

            ReaderManager readerMng = null;

            try
            {
                readerMng = new ReaderManager();

                // If the XML file is missing or has no matching node, both names come back empty.
                GetClassNameFromReaderXMLFile(out reader_factory_class_nm, out reader_dll_nm);

                // The reader DLL is expected in the same directory as the running assembly.
                reader_dll_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\" + reader_dll_nm;

                // The cast throws InvalidCastException if the created object does not implement
                // IReader2. The catch below then logs it and the method returns false.
                m_Reader2Obj = ((TORTEZA.Reader.Reader2.IReader2)(readerMng.GetReader(reader_dll_path, reader_factory_class_nm, p_ObjArr)));


                if (m_Reader2Obj != null)
                {
                    // Events are attached before the method returns true, so the handlers are
                    // already in place when a scan starts.
                    RegisterReaderEvents(m_Reader2Obj);
                    ret = true;
                }

            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// This function is used to start the reader for scanning using the given parameters
        /// </summary>
        /// <param name="p_objScanParams"></param>
        internal void StartScan(ScanParams p_objScanParams)
        {
            string METHOD_NAME = "StartScan";
            try
            {

                // With no reader this does nothing. Unlike StartPstScan, it runs a single Scan
                // with no folder walk, no filter setup and no stop check.
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj.Scan(p_objScanParams);
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Phase one, which runs only the first time, collects filtered folders through Scan. Phase
        /// two requests the items of each collected folder and reports progress. Results arrive
        /// through the reader's events while the reader calls run.
        /// </summary>
        internal void StartPstScan(ScanParams p_objScanParams)
        {
            string METHOD_NAME = "StartPstScan";
            try
            {

                if (m_Reader2Obj != null)
                {
                    // A stop that was already flagged ends the call before any reader work is
                    // done.
                    if (Helper.m_IsStop) return;

                    if (!m_IsFoldersMetaDataCompleted)//get folder details
                    {
                        m_IsIncludeFolders = p_objScanParams.m_objGetParams.ObjectFilter.bIsIncludeFolder;

                        m_IsExcludDelItems = p_objScanParams.m_objGetParams.ObjectFilter.bExcludeDelItem;

                        m_IsExcludSentItems = p_objScanParams.m_objGetParams.ObjectFilter.bExcludeSentItem;

                        // The include list is copied only when the include flag is on. Otherwise
                        // the field keeps whatever value it had before.
                        if (m_IsIncludeFolders)
                        {
                            m_IncludeFolderList = p_objScanParams.m_objGetParams.ObjectFilter.IncludeFoldList;
                        }

                        // The list is created before Scan, because p_objReader_eGetFolder appends
                        // to it during that call.
                        m_LstFolders = new List<TORTEZA.SysMessagingItems.Folder>();

                        // The loop below reads m_LstFolders as soon as Scan returns, so only
                        // folders reported by then are walked.
                        m_Reader2Obj.Scan(p_objScanParams);
                    }
                    if (Helper.m_IsStop) return;
                    // This point is reached only if no stop was flagged, so a stopped first phase
                    // is run again on the next call.
                    m_IsFoldersMetaDataCompleted = true;
                    // Counts only the folders actually processed, while the percentage divides by
                    // the size of the whole list. For example, with 4 folders of which one is a
                    // Search folder, the reported values are 25, 50 and 75.
                    Int32 iFolderCnt = 0;

                    foreach (TORTEZA.SysMessagingItems.Folder folderDetails in m_LstFolders)
                    {
                        if (Helper.m_IsStop) break;
                        // Search, System, UnknownFolder and Archive folders are skipped. They get
                        // no item request and no events, and they are not counted.
                        if (folderDetails.m_FolderType != TORTEZA.SysMessagingItems.FolderType.Search
                            && folderDetails.m_FolderType != TORTEZA.SysMessagingItems.FolderType.System
                            && folderDetails.m_FolderType != TORTEZA.SysMessagingItems.FolderType.UnknownFolder
                            && folderDetails.m_FolderType != TORTEZA.SysMessagingItems.FolderType.Archive)
                        {
                            if (this.eveGetImportedItems != null)
                                eveGetImportedItems(folderDetails);

                            // Called before every GetFolderItems, so each folder's read starts
                            // after a reader reset.
                            m_Reader2Obj.Reset();

                            iFolderCnt++;

                            // The items of this folder are delivered through the item handlers,
                            // and on to eveItemFound, during this call.
                            m_Reader2Obj.GetFolderItems(p_objScanParams.m_objGetParams, folderDetails.m_objFolderID);
                            // If a stop is flagged during the read, this folder gets no completion
                            // or percentage event, and the loop breaks on its next pass.
                            if (!Helper.m_IsStop)
                            {
                                ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();

                                objFolderCompletion.m_objFolderID = folderDetails.m_objFolderID;
                                // Counts of zero or below become 0 before the cast to UInt32. For
                                // example, -1 gives 0 rather than a wrapped value.
                                objFolderCompletion.m_uiFolderItemsCnt = (UInt32)(folderDetails.FolderItemCount <= 0 ? 0 : folderDetails.FolderItemCount);

                                if (eveFolderCompletion != null)
                                    eveFolderCompletion(objFolderCompletion);

                                // Float division keeps the fraction. For example, 3 of 4 gives
                                // 0.75 * 100 = 75. An empty list never reaches this line, because
                                // the loop body does not run.
                                Int32 iPer = (Int32)((float)iFolderCnt / m_LstFolders.Count * 100);

                                // The last folder reports 99, so this method never reports 100.
                                if (iPer == 100)
                                    iPer = 99;

                                if (eveUpdatePercentage != null)
                                    eveUpdatePercentage(iPer);
                            }
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

        }


        /// <summary>
        /// This function sets the given out parameters to an empty error message and error code 0
        /// </summary>
        /// <param name="ErrorMsg"></param>
        /// <param name="ErrorCode"></param>
        internal void GetLastErrorCode(out string ErrorMsg, out int ErrorCode)
        {
            // The outputs are always an empty message and 0. The try block is empty, so the catch
            // cannot run.
            string METHOD_NAME = "GetLastErrorCode";
            ErrorMsg = "";
            ErrorCode = 0;
            try
            {
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function will stop the reader.
        /// </summary>
        internal void StopReader()
        {
            // This only calls StopProcess on the reader. It does not set Helper.m_IsStop, which is
            // the flag StartPstScan checks.
            string METHOD_NAME = "StopReader";
            try
            {
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj.StopProcess();
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        internal void ResumeReader(ScanParams p_objParams)
        {
            // Resets the reader and runs StartPstScan again. Once the first phase has finished,
            // this walks every saved folder from the start, with the count back at zero. If no
            // StartPstScan has run yet, both phases run.
            string METHOD_NAME = "ResumeReader";
            try
            {
                m_Reader2Obj.Reset();
                StartPstScan(p_objParams);
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function will release the reader instance
        /// </summary>
        internal void ReleaseReader()
        {
            // This only drops the reference. Handlers already attached to that reader object are
            // not removed here, and nothing is disposed.
            string METHOD_NAME = "ReleaseReader";
            try
            {
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj = null;
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// This function will register the reader events
        /// </summary>
        /// <param name="p_objReader"></param>
        private void RegisterReaderEvents(IReader2 p_objReader,int no)
        {
            string METHOD_NAME = "RegisterReaderEvents";
            try
            {


                p_objReader.eGetMailbox -= new MailboxFound(this.p_objReader_eGetMailbox);
                p_objReader.eGetMailbox += new MailboxFound(this.p_objReader_eGetMailbox);

                p_objReader.eGetFolder -= new TORTEZA.Reader.FolderFound(this.p_objReader_eGetFolder);
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(this.p_objReader_eGetFolder);

                p_objReader.eGetMail -= new MailFound(this.p_objReader_eGetMail);
                p_objReader.eGetMail += new MailFound(this.p_objReader_eGetMail);

                p_objReader.eventTaskFound -= new TaskFound(this.p_objReader_eventTaskFound);
                p_objReader.eventTaskFound += new TaskFound(this.p_objReader_eventTaskFound);

                p_objReader.eventJournalFound -= new JournalFound(this.p_objReader_eventJournalFound);
                p_objReader.eventJournalFound += new JournalFound(this.p_objReader_eventJournalFound);



                p_objReader.eventDistListFound -= new DistributionListFound(this.p_objReader_eventDistListFound);
                p_objReader.eventDistListFound += new DistributionListFound(this.p_objReader_eventDistListFound);

                p_objReader.eventContactFound -= new ContactFound(this.p_objReader_eventContactFound);
                p_objReader.eventContactFound += new ContactFound(this.p_objReader_eventContactFound);

                p_objReader.eventCalendarFound -= new CalendarFound(this.p_objReader_eventCalendarFound);
                p_objReader.eventCalendarFound += new CalendarFound(this.p_objReader_eventCalendarFound);

                p_objReader.eGetPercentage -= new TORTEZA.Reader.UpdatePercentage(this.p_objReader_eGetPercentage);
                p_objReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(this.p_objReader_eGetPercentage);



            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        private void RegisterReaderEvents(IReader2 p_objReader)
        {
            try
            {
                // Delegates built from the same method and target compare equal, so each -=
                // removes an earlier subscription. Each handler is therefore attached at most
                // once, even if this runs again on the same reader.
                p_objReader.eGetMailbox -= new MailboxFound(this.p_objReader_eGetMailbox);
                p_objReader.eGetMailbox += new MailboxFound(this.p_objReader_eGetMailbox);

                p_objReader.eGetFolder -= new TORTEZA.Reader.FolderFound(this.p_objReader_eGetFolder);
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(this.p_objReader_eGetFolder);

                p_objReader.eGetMail -= new MailFound(this.p_objReader_eGetMail);
                p_objReader.eGetMail += new MailFound(this.p_objReader_eGetMail);

                p_objReader.eventTaskFound -= new TaskFound(this.p_objReader_eventTaskFound);
                p_objReader.eventTaskFound += new TaskFound(this.p_objReader_eventTaskFound);

                p_objReader.eventJournalFound -= new JournalFound(this.p_objReader_eventJournalFound);
                p_objReader.eventJournalFound += new JournalFound(this.p_objReader_eventJournalFound);

                p_objReader.eventDistListFound -= new DistributionListFound(this.p_objReader_eventDistListFound);
                p_objReader.eventDistListFound += new DistributionListFound(this.p_objReader_eventDistListFound);

                p_objReader.eventContactFound -= new ContactFound(this.p_objReader_eventContactFound);
                p_objReader.eventContactFound += new ContactFound(this.p_objReader_eventContactFound);

                p_objReader.eventCalendarFound -= new CalendarFound(this.p_objReader_eventCalendarFound);
                p_objReader.eventCalendarFound += new CalendarFound(this.p_objReader_eventCalendarFound);

                p_objReader.eGetPercentage -= new TORTEZA.Reader.UpdatePercentage(this.p_objReader_eGetPercentage);
                p_objReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(this.p_objReader_eGetPercentage);

                // The folder-items completion event is hooked only in this overload, which is the
                // one InitializeReader calls.
                p_objReader.eFolderItemsCompletion -= new FolderItemsCompletion(this.p_objReader_eFolderItemsCompletion);
                p_objReader.eFolderItemsCompletion += new FolderItemsCompletion(this.p_objReader_eFolderItemsCompletion);
            }
            catch (System.Exception ex)
            {
                // Unlike the other methods, this one passes the exception object itself to the
                // logger.
                m_objLogFile.Error(this.CLASS_NAME + "->RegisterReaderEvents: ", ex);
            }
        }
        #region Event Handlers

        /// <summary>
        /// This function will forward the event notifying that the calendar entry has been found
        /// </summary>
        /// <param name="p_objCalendar"></param>
        private void p_objReader_eveCalendarEntry(Object p_objCalendar)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objCalendar);
            }
        }


        /// <summary>
        /// This function handles the mailbox found event; nothing is forwarded
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_objReader_eGetMailbox(Object p_obj)
        {
        }

        /// <summary>
        /// This function handles the folder items completion event; nothing is forwarded
        /// </summary>
        /// <param name="p_ClsFolderCompletion"></param>
        private void p_objReader_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
        }


        /// <summary>
        /// This function handles the reader's percentage event; nothing is forwarded
        /// </summary>
        /// <param name="p_iPercentage"></param>
        private void p_objReader_eGetPercentage(Int32 p_iPercentage)
        {
        }


        /// <summary>
        /// This function will forward the event notifying that the calendar entry has been found
        /// </summary>
        /// <param name="p_objAppointment"></param>
        private void p_objReader_eventCalendarFound(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment)
        {
            // Appointments are forwarded as they are. The contact, distribution-list, journal and
            // task handlers below do the same, without catching subscriber exceptions.
            if (eveItemFound != null)
            {
                eveItemFound(p_objAppointment);
            }
        }

        /// <summary>
        /// This function will forward the event notifying that the contact has been found
        /// </summary>
        /// <param name="p_objContact"></param>
        private void p_objReader_eventContactFound(TORTEZA.SysMessagingItems.ContactItem p_objContact)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objContact);
            }
        }

        /// <summary>
        /// This function will forward the event notifying that the distribution list has been found
        /// </summary>
        /// <param name="p_objDistList"></param>
        private void p_objReader_eventDistListFound(TORTEZA.SysMessagingItems.DistListItem p_objDistList)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objDistList);
            }
        }

        /// <summary>
        /// This function will forward the event notifying that the journal has been found
        /// </summary>
        /// <param name="p_objJournal"></param>
        private void p_objReader_eventJournalFound(TORTEZA.SysMessagingItems.JournalItem p_objJournal)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objJournal);
            }
        }

        /// <summary>
        /// This function will forward the event notifying that the task has been found
        /// </summary>
        /// <param name="p_objTask"></param>
        private void p_objReader_eventTaskFound(TORTEZA.SysMessagingItems.TaskItem p_objTask)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objTask);
            }
        }

        /// <summary>
        /// This function will forward the event notifying that the email has been found
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_objReader_eGetMail(Object p_obj)
        {
            try
            {
                // Exceptions thrown by eveItemFound subscribers for mail items are swallowed here.
                // For the other item types they propagate back into the reader.
                if (eveItemFound != null)
                {
                    eveItemFound(p_obj);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This function will forward the event notifying that the folder has been found
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_objReader_eGetFolder(Object p_obj)
        {
            string METHOD_NAME = "p_objReader_eGetFolder";
            string strrefText = "";
            string strchkText = "";
            char[] chrSeparator = { '\\' };
            string strFolderPath = "";
            TORTEZA.SysMessagingItems.Folder objFolder = null;

            try
            {
                // An object that is not a Folder makes this cast throw. The exception is logged
                // and the folder is not added.
                objFolder = (TORTEZA.SysMessagingItems.Folder)p_obj;

                // Splitting drops empty entries, so a path such as "\\A\B\" gives the two segments
                // A and B.
                String[] arrFolderPath = objFolder.m_folderPath.Split(chrSeparator, StringSplitOptions.RemoveEmptyEntries);


                // Returning because if arrFolderPath count is 2 then it is IPM_ROOT folder so-
                // no need to process further
                if (arrFolderPath.Length <= 2)
                    return;

                // Rebuilds the folder path from its segments, compares it with the include list,
                // and returns early when it is not listed. A folder that returns here is never
                // added, so its items are never requested.
                if (m_IsIncludeFolders)
                {
                    strFolderPath = "\\\\";
                    for (int iCount = 0; iCount < arrFolderPath.Length; iCount++)
                    {
                        // Only at the ACTUAL_PST_ROOT and TOP_MOST_USER_FOLDER positions is a
                        // segment left out, and only when it equals one of the three ResourceFile
                        // root names. Segments at every other position are always kept.
                        if (iCount == (int)FolderCount.ACTUAL_PST_ROOT || iCount == (int)FolderCount.TOP_MOST_USER_FOLDER)
                        {
                            if (arrFolderPath[iCount] != ResourceFile.IPMROOT
                                && arrFolderPath[iCount] != ResourceFile.TOP_OF_PERSONAL_FOLDERS
                                && arrFolderPath[iCount] != ResourceFile.TOP_OF_OUTLOOK_DATA_FILE)
                            {
                                strFolderPath = strFolderPath + arrFolderPath[iCount] + "\\";
                            }
                        }
                        else
                        {
                            strFolderPath = strFolderPath + arrFolderPath[iCount] + "\\";
                        }
                    }




                    strchkText = strFolderPath;
                    // With more than three segments, the front is cut by the length of "\\" plus
                    // m_strSourcePSTFileName, and the text there is not compared. For example,
                    // with the name "a.pst" and "\\a.pst\Inbox\Sub\", 7 characters are cut and
                    // trimming leaves "Inbox\Sub". A path shorter than the cut makes Substring
                    // throw, which is caught below.
                    if (arrFolderPath.Length > 3)
                    {
                        strrefText = "\\\\" + m_strSourcePSTFileName;
                        strchkText = strchkText.Substring(strrefText.Length).Trim(new Char[] { '\\' });
                    }
                    else
                    {
                        strchkText = strchkText.Trim(new Char[] { '\\' });
                    }

                    // The path is upper-cased before the case-sensitive lookup.
                    if (!m_IncludeFolderList.Contains(strchkText.ToUpper()))
                        return;
                }

                // Rebuilds the path from the fourth segment onward. For example, segments x, y, z,
                // Deleted Items give "\\Deleted Items\", which is excluded. The subfolder "Deleted
                // Items\Sub" gives "\\Deleted Items\Sub\" and is kept. The comparison is
                // case-sensitive.
                if (m_IsExcludDelItems)
                {
                    // Return deleted item folder - no need to process further
                    strrefText = "\\\\Deleted Items\\";
                    String[] FolderPath = objFolder.m_folderPath.Split(chrSeparator, StringSplitOptions.RemoveEmptyEntries);
                    strFolderPath = "\\\\";

                    foreach (string str in FolderPath.Skip(3))
                    {
                        strFolderPath = strFolderPath + str + "\\";
                    }

                    if (strFolderPath == strrefText)
                        return;
                }
                // Uses the same rebuild and exact, case-sensitive match as the deleted-items
                // check, so only the top-level Sent Items folder is excluded.
                if (m_IsExcludSentItems)
                {
                    // Return Sent item folder - no need to process further
                    strrefText = "\\\\Sent Items\\";
                    String[] FolderPath = objFolder.m_folderPath.Split(chrSeparator, StringSplitOptions.RemoveEmptyEntries);
                    strFolderPath = "\\\\";

                    foreach (string str in FolderPath.Skip(3))
                    {
                        strFolderPath = strFolderPath + str + "\\";
                    }

                    if (strFolderPath == strrefText)
                        return;
                }

                // Folders are kept in the order the reader reports them, and the items walk in
                // StartPstScan follows that order.
                m_LstFolders.Add(objFolder);

                if (eveFolderFound != null)
                {
                    eveFolderFound(p_obj);
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        #endregion

        #region Get Reader Component Methods

        /// <summary>
        /// This function will give the factory class name and dll name of the reader.
        /// </summary>
        /// <param name="p_FactoryClassName"></param>
        /// <param name="p_DllName"></param>
        private void GetClassNameFromReaderXMLFile(out string p_FactoryClassName, out string p_DllName)
        {
            // Both outputs stay empty unless a matching node is found. Read or parse errors are
            // logged rather than thrown, so InitializeReader sees empty names.
            string METHOD_NAME = "GetClassNameFromReaderXMLFile";
            p_FactoryClassName = "";
            p_DllName = "";
            TORTEZA.MailExaminerCommon.FileProtection objfileProtection = null;
            XmlDocument objXMLDoc = null;

            try
            {
                string strApplicationLocation = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // The path is the assembly directory, then "XML", then
                // MessageClass.ReaderXmlFilePath.
                string strReaderXMLPath = strApplicationLocation + "\\XML\\" + MessageClass.ReaderXmlFilePath;

                if (File.Exists(strReaderXMLPath))
                {
                    objfileProtection = new TORTEZA.MailExaminerCommon.FileProtection();
                    // The file is decrypted by FileProtection before parsing. A null or empty
                    // result leaves both outputs empty.
                    string strInnerText = objfileProtection.DecryptXMLFile(strReaderXMLPath);

                    if (!string.IsNullOrEmpty(strInnerText))
                    {
                        objXMLDoc = new XmlDocument();

                        objXMLDoc.LoadXml(strInnerText);
                        // GetElementsByTagName returns the matching elements in document order, so
                        // "first" in the loop below means first in the file.
                        XmlNodeList objXmlNodeList = objXMLDoc.GetElementsByTagName(MessageClass.ReaderXMLTagName);
                        foreach (XmlNode objXmlDocNode in objXmlNodeList)
                        {
                            // The first node with the reader tag name that has Name, Dll and
                            // ClassName attributes, and whose Name matches ReaderNames.PSTReader
                            // ignoring case, is used; later nodes are ignored.
                            if (objXmlDocNode != null && objXmlDocNode.Name.ToLower() == MessageClass.ReaderXMLTagName.ToLower()
                                && objXmlDocNode.Attributes[RdrWriXMlAttributes.Name] != null
                                && objXmlDocNode.Attributes[RdrWriXMlAttributes.Dll] != null
                                && objXmlDocNode.Attributes[RdrWriXMlAttributes.ClassName] != null
                                && objXmlDocNode.Attributes[RdrWriXMlAttributes.Name].Value.ToLower() == ReaderNames.PSTReader.ToLower())
                            {
                                p_FactoryClassName = objXmlDocNode.Attributes[RdrWriXMlAttributes.ClassName].Value;
                                p_DllName = objXmlDocNode.Attributes[RdrWriXMlAttributes.Dll].Value;
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        #endregion

        #endregion //Private Functions


    }
}
