/*
 * Presents the PST source step of an import tool. It fills the view's observable list of grid rows
 * with PST file paths chosen by file dialog, by folder search or from a CSV, and checks the view's
 * inputs before the next step. Each add path first opens every candidate file for shared reading
 * and skips paths already in the list, so the grid holds one row per distinct path string. CSV
 * rows are added only after a live Exchange Web Services sign-in succeeds, either with the row's
 * own password or, in admin mode, by impersonating the row's mailbox with the admin credentials
 * kept on the view. The constructor must run before any other call, because it creates the list
 * that every other method reads and adds to. Each method catches its own errors and writes them to
 * the shared log instead of throwing.
 */
using log4net;
using Microsoft.Exchange.WebServices.Data;
using Office_365_Import.Classes;
using Office_365_Import.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace Office_365_Import.Presenter
{
    /// <summary>
    /// Holds no data of its own beyond the view reference; all rows, flags and admin credentials
    /// live on the SourceView it is given.
    /// </summary>
    class SourceViewPresenter
    {
        #region Decleration

        /// <summary>
        /// One static log4net logger shared by every instance; each catch block writes the message
        /// and then the stack trace as two separate entries.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("Office365Import");
        /// <summary>
        /// Prefix for every log message, set once in the constructor.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// The view whose list, grid, check box, text boxes and admin fields every method reads or
        /// changes.
        /// </summary>
        private SourceView m_objSourceView;
        /// <summary>
        /// Signature used with Dispatcher.Invoke so that ReadCSV can hand each new row to
        /// addCSVRecord on the view's thread.
        /// </summary>
        public delegate void AddCSVRecord(GridDataItem p_objRecord);

        #endregion Decleration

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SourceViewPresenter" /> class.
        /// </summary>
        /// <param name="p_objView">The p_obj view.</param>
        ///
        public SourceViewPresenter(SourceView p_objView)
        {
            CLASS_NAME = "SourceViewPresenter";
            m_objSourceView = p_objView;
            // Builds the table and the bound list at once, so AddFiles, AddFolder and ReadCSV can
            // add rows right after construction.
            InitialiseDataTable();
        }

        #endregion Constructor

        #region Method

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>boolean value</returns>
        ///
        public bool Validate()
        {
            // Starts false, so any early return or caught exception reports the input as invalid.
            bool bValidate = false;
            try
            {
                // Credentials are checked only when the admin box is ticked; the first missing
                // value raises its alert and stops further checks, so at most one alert appears
                // per call.
                if (m_objSourceView.chkIsOffice365Admin.IsChecked == true && m_objSourceView.chkIsOffice365Admin.IsChecked != null)
                {
                    if (string.IsNullOrEmpty(m_objSourceView.txtBoxAdminID.LongText))
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_O365_ADMIN_ID, Choice.OK, IconType.INFORMATION);
                        return bValidate;
                    }
                    if (string.IsNullOrEmpty(m_objSourceView.txtBoxPassword.Password))
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_O365_PASSWORD, Choice.OK, IconType.INFORMATION);
                        return bValidate;
                    }
                }
                // The file list is checked in every mode, but after the admin fields, so an admin
                // with no files added sees the empty-list alert only once both credentials are
                // filled in.
                if (m_objSourceView.m_objListOfColl.Count == 0)
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ADD_ATLEAST_ONE_PSTFILE, Choice.OK, IconType.INFORMATION);
                    return bValidate;
                }
                bValidate = true;
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> Validate(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            return bValidate;
        }

        /// <summary>
        /// Initialises the data table.
        /// </summary>
        ///
        private void InitialiseDataTable()
        {
            try
            {
                // The table gets five typed columns named from resource strings; the grid below is
                // bound to the observable list, not to this table.
                m_objSourceView.m_objFilesDataTbl = new DataTable();
                m_objSourceView.m_objFilesDataTbl.Columns.Add(ResourceFile.IS_SELECTED, typeof(bool));
                m_objSourceView.m_objFilesDataTbl.Columns.Add(ResourceFile.FILE_PATH, typeof(string));
                m_objSourceView.m_objFilesDataTbl.Columns.Add(ResourceFile.OFFICE365_USER_ID, typeof(string));
                m_objSourceView.m_objFilesDataTbl.Columns.Add(ResourceFile.PASSWORD, typeof(string));
                m_objSourceView.m_objFilesDataTbl.Columns.Add(ResourceFile.IS_AUTHENTICATED, typeof(bool));

                m_objSourceView.m_objListOfColl = new ObservableCollection<Classes.GridDataItem>();
                // Binding the grid to the collection makes each later Add show up as a new row
                // without any refresh call.
                m_objSourceView.FilesDataGridView.ItemsSource = m_objSourceView.m_objListOfColl;

            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> InitialiseDataTable(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Adds the files.
        /// </summary>
        public void AddFiles()
        {
            // Adds the PST files picked in a multi-select dialog; files that cannot be opened for
            // shared reading are skipped with an alert each, and paths already listed are skipped
            // with one alert at the end.
            GridDataItem objNewRecord = null;
            ObservableCollection<GridDataItem> objMatchingRecords = null;
            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter = "Add Files(*.pst)|*.pst";
                    dlg.Multiselect = true;

                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        bool bAlreadyAdded = false;

                        foreach (string file in dlg.FileNames)
                        {
                            try
                            {
                                // The stream is opened and closed at once, only as a test:
                                // FileShare.Read makes the open fail when another process holds
                                // the file open for writing, so such a file never enters the list.
                                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                }
                            }
                            catch (Exception)
                            {
                                // Any open error, a sharing violation or a denied access in any
                                // language, skips the file with an alert.
                                Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.CANNOT_ACCESS_FILE, Choice.OK, IconType.INFORMATION);
                                continue;
                            }

                            // Matching is plain case-sensitive string equality on the full path,
                            // so the same file chosen twice is found, while the same path written
                            // with different letter case counts as new.
                            objMatchingRecords = new ObservableCollection<GridDataItem>(from x in m_objSourceView.m_objListOfColl where x.FilePath == file select x);
                            if (objMatchingRecords.Count == 0)
                            {
                                objNewRecord = new GridDataItem();
                                objNewRecord.FilePath = file;
                                // New rows start ticked for import with no user ID or password;
                                // these are filled in later through the grid.
                                objNewRecord.IsSelected = true;
                                // Subscribing here lets the view's FilesDataGridViewRowUpdated
                                // react when the user edits this row's credentials.
                                objNewRecord.eveCredentialUpdated += new GridDataItem.CredentialUpdated(m_objSourceView.FilesDataGridViewRowUpdated);
                                m_objSourceView.m_objListOfColl.Add(objNewRecord);
                            }
                            else
                                bAlreadyAdded = true;
                        }

                        // Only one alert is shown after the loop, however many of the chosen files
                        // were already listed; the new ones are still added.
                        if (bAlreadyAdded)
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.FILE_ALREADY_ADDED, Choice.OK, IconType.INFORMATION);
                        
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> AddFiles(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            finally
            {
                if (objMatchingRecords != null)
                {
                    objMatchingRecords = null;
                }
            }
        }

        /// <summary>
        /// Adds the folder.
        /// </summary>
        public void AddFolder()
        {
            // Adds every PST file found in the chosen folder and all its subfolders, subject to
            // the same open test and duplicate check as AddFiles.
            string[] arrFilePaths = null;
            GridDataItem objNewRecord = null;
            ObservableCollection<GridDataItem> objMatchingRecords = null;
            try
            {
                using (FolderBrowserDialog FolderDlg = new FolderBrowserDialog())
                {
                    FolderDlg.ShowNewFolderButton = false;
                    if (FolderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        string strFilePath = FolderDlg.SelectedPath;
                        // The search covers all subfolders, one at a time, so a subfolder that
                        // cannot be read is skipped silently, like an unreadable file below,
                        // and the rest are still added.
                        List<string> lstFilePaths = new List<string>();
                        // An explicit stack is used instead of recursion. Subfolders are pushed in
                        // order and popped last-first, so for a root with subfolders A then B, the
                        // root's files come first, then B's subtree, then A's.
                        Stack<string> stkFolders = new Stack<string>();
                        stkFolders.Push(strFilePath);
                        while (stkFolders.Count > 0)
                        {
                            string strFolder = stkFolders.Pop();
                            try
                            {
                                // Both calls sit in the same try, so if listing a folder's
                                // subfolders fails, the files already found in that folder are
                                // kept but its subfolders are not searched.
                                lstFilePaths.AddRange(System.IO.Directory.GetFiles(strFolder, "*.pst"));
                                foreach (string strSubFolder in System.IO.Directory.GetDirectories(strFolder))
                                {
                                    stkFolders.Push(strSubFolder);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        arrFilePaths = lstFilePaths.ToArray();

                        if (arrFilePaths != null && arrFilePaths.Length > 0)
                        {
                            // Unlike AddFiles, locked files and paths already listed are skipped
                            // here without any alert, so a folder with nothing new simply adds
                            // nothing.
                            foreach (string file in arrFilePaths)
                            {
                                try
                                {
                                    using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                                    {
                                    }
                                }
                                catch (Exception)
                                {
                                    continue;
                                }

                                objMatchingRecords = new ObservableCollection<GridDataItem>(from x in m_objSourceView.m_objListOfColl where x.FilePath == file select x);
                                if (objMatchingRecords.Count == 0)
                                {
                                    objNewRecord = new GridDataItem();
                                    objNewRecord.FilePath = file;
                                    objNewRecord.IsSelected = true;
                                    objNewRecord.eveCredentialUpdated += new GridDataItem.CredentialUpdated(m_objSourceView.FilesDataGridViewRowUpdated);
                                    m_objSourceView.m_objListOfColl.Add(objNewRecord);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> AddFolder(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            finally
            {
                if (objMatchingRecords != null)
                {
                    objMatchingRecords = null;
                }
            }
        }

        /// <summary>
        /// Lets the user pick one CSV file. On success it writes the file's full path into
        /// p_strCSVFilePath and returns true. On cancel, a missing file, an unreadable file or an
        /// exception it returns false and leaves the reference unchanged.
        /// </summary>
        public bool AddCSV(ref String p_strCSVFilePath)
        {
            bool ReturnValue = false;
            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Multiselect = false;
                    dlg.FileName = "";
                    dlg.DefaultExt = ".csv";
                    dlg.Filter = "CSV Files (*.csv)|*.csv";

                    // Show open file dialog box
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        return ReturnValue;
                    }
                    if (!String.IsNullOrEmpty(dlg.FileName))
                    {
                        FileInfo csvFileInfo = new FileInfo(dlg.FileName);
                        // The file must still exist when the dialog closes; if it does not,
                        // nothing is shown and false is returned.
                        if (csvFileInfo.Exists)
                        {
                            try
                            {
                                // The file is opened for reading, as ReadCSV reads it, so a
                                // read-only file passes; any open error, a lock held by another
                                // process in any language included, rejects it with an alert.
                                using (FileStream fs = new FileStream(csvFileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                }
                            }
                            catch (Exception)
                            {
                                Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.CANNOT_ACCESS_FILE, Choice.OK, IconType.INFORMATION);
                                return ReturnValue;
                            }

                            p_strCSVFilePath = dlg.FileName;
                            ReturnValue = true;
                        }
                    }


                }
            } 
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> AddCSV(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Only dispatches. The view's m_IsO365Admin flag selects the two-column layout (path, user
        /// ID), which is checked against the admin credentials; otherwise the three-column layout
        /// with a password on every row is read. A null or empty path does nothing.
        /// </summary>
        public void ProcessCSV(String p_strCSVFilePath)
        {
            try
            {
                if (!String.IsNullOrEmpty(p_strCSVFilePath))
                {
                    if (m_objSourceView.m_IsO365Admin)
                    {
                        ReadCSV(p_strCSVFilePath, true);
                    } 
                    else
                    {
                        ReadCSV(p_strCSVFilePath);
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> ProcessCSV(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the view's dispatcher thread through the AddCSVRecord delegate, so the bound
        /// collection is changed only on the thread that owns the grid.
        /// </summary>
        private void addCSVRecord(GridDataItem p_objRecord)
        {
            try
            {
                m_objSourceView.m_objListOfColl.Add(p_objRecord);
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> ProcessCSV(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Reads the three-column CSV: a header that must read File Path, Office 365 User ID and
        /// Password, then one row per PST file. A row is added only when its file exists, opens for
        /// shared reading, is not yet listed, and its user ID and password pass
        /// AuthenticateO365Credential. A row whose file is already listed is not added again but
        /// still counts as accepted.
        /// </summary>
        private void ReadCSV(String p_strFilePath)
        {
            String line;
            char[] splitChars = { ',' };
            GridDataItem objNewRecord = null;
            ObservableCollection<GridDataItem> objMatchingRecords = null;
            int i = 0;

            try
            {
                using (StreamReader sr = new StreamReader(p_strFilePath))
                {
                    line = sr.ReadLine();

                    // RemoveEmptyEntries drops blank cells, so a row with an empty field fails the
                    // count check rather than shifting columns. Fields are split on raw commas, so
                    // quoted values that contain commas are not supported.
                    // An empty file has no header line; words then stays null and the file is
                    // refused below.
                    string[] words = line == null ? null : line.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);

                    if (words != null && words.Count() == 3)
                    {
                        // Example: the header " file path,Office 365 User Id,PASSWORD " splits
                        // into three cells that upper-case and trim to the three expected names,
                        // so it passes; the same names in any other order fail.
                        if (words[0].ToUpper().Trim() != "FILE PATH" || words[1].ToUpper().Trim() != "OFFICE 365 USER ID" || words[2].ToUpper().Trim() != "PASSWORD")
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_CSV_FILE, Choice.OK, IconType.INFORMATION);
                            return;
                        }
                    }
                    else
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_CSV_FILE, Choice.OK, IconType.INFORMATION);
                        return;
                    }

                    line = sr.ReadLine();

                    while (line != null)
                    {
                        string[] office365Details = line.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                        // Rows that split into anything other than three cells are skipped
                        // silently and do not count toward i.
                        if (office365Details != null && office365Details.Length == 3 && !string.IsNullOrEmpty(office365Details[0]) && !string.IsNullOrEmpty(office365Details[1]) && !string.IsNullOrEmpty(office365Details[2]))
                        {
                            // A path that does not exist is skipped here, before the test open; a
                            // path that exists but is held open for writing elsewhere is skipped
                            // by the catch below.
                            if (!File.Exists(office365Details[0]))
                            {
                                // Each skip must read the next line itself before continue,
                                // because the ReadLine at the end of the loop is bypassed; without
                                // it the loop would repeat the same line forever.
                                line = sr.ReadLine();
                                continue;
                            }

                            try
                            {
                                using (FileStream fs = new FileStream(office365Details[0], FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                }
                            }
                            catch (Exception)
                            {
                                line = sr.ReadLine();
                                continue;
                            }

                            // The comparison uses the trimmed path, the same form stored in
                            // FilePath below, so a row that repeats a listed path with spaces
                            // around it still counts as a duplicate.
                            objMatchingRecords = new ObservableCollection<GridDataItem>(from x in m_objSourceView.m_objListOfColl where x.FilePath == office365Details[0].Trim() select x);
                            if (objMatchingRecords.Count == 0)
                            {
                                objNewRecord = new GridDataItem();
                                objNewRecord.IsSelected = true;
                                objNewRecord.FilePath = office365Details[0].Trim();
                                objNewRecord.Office365UserID = office365Details[1].Trim();
                                objNewRecord.Password = office365Details[2].Trim();
                                // The row is built as already authenticated, with the complete
                                // icon, before the check runs; it is added only when the check
                                // passes, so every CSV row in the grid shows as authenticated.
                                objNewRecord.ImageFilePath = new BitmapImage(new Uri("pack://application:,,,/Office365Import;component/Resources/Complete.gif", UriKind.Absolute));
                                // Freezing makes the BitmapImage read-only and usable from other
                                // threads, so the UI thread can draw an image that was built on
                                // whatever thread ReadCSV runs on.
                                objNewRecord.ImageFilePath.Freeze();
                                objNewRecord.IsAuthenticated = true;
                                objNewRecord.eveCredentialUpdated += new GridDataItem.CredentialUpdated(m_objSourceView.FilesDataGridViewRowUpdated);

                                // Each row triggers a full Exchange Web Services sign-in before it
                                // is shown, so a long CSV means network calls for every row; rows
                                // that fail are dropped without an alert.
                                if (AuthenticateO365Credential(objNewRecord.Office365UserID, objNewRecord.Password))
                                {
                                    // Invoke waits until the row has been added on the view's
                                    // thread before the next line is read.
                                    m_objSourceView.Dispatcher.Invoke(new AddCSVRecord(addCSVRecord), objNewRecord);
                                    // i counts accepted rows. Example: three data rows, where one
                                    // path is already listed, one fails sign-in and one signs in,
                                    // end with i = 2 and no alert.
                                    i++;
                                }
                            }
                            else
                                i++;
                        }
                        line = sr.ReadLine();
                    }
                    // The invalid-file alert here appears only when no row was added or found
                    // already listed, even though the header was valid.
                    if (i == 0)
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_CSV_FILE, Choice.OK, IconType.INFORMATION);
                        return;
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> ReadCSV(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            finally
            {
                if (objMatchingRecords != null)
                {
                    objMatchingRecords = null;
                }
            }
        }

        /// <summary>
        /// Admin layout of ReadCSV. The header must be exactly two cells, File Path and Office 365
        /// User ID, with the same case and trimming rules, and rows carry no password. Instead,
        /// each row's user ID is checked by AuthenticateO365Impersonation with the admin ID and
        /// password stored on the view, so those must be set before this runs. Rows are skipped,
        /// counted and handed to the view as in the three-column reader.
        /// </summary>
        private void ReadCSV(String p_strFilePath, Boolean p_ISOffice365Admin)
        {
            String line;
            char[] splitChars = { ',' };
            GridDataItem objNewRecord = null;
            ObservableCollection<GridDataItem> objMatchingRecords = null;
            int i = 0;

            try
            {
                if (p_ISOffice365Admin)
                {
                    using (StreamReader sr = new StreamReader(p_strFilePath))
                    {
                        line = sr.ReadLine();

                        string[] words = line == null ? null : line.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);

                        if (words != null && words.Count() == 2)
                        {
                            if (words[0].ToUpper().Trim() != "FILE PATH" || words[1].ToUpper().Trim() != "OFFICE 365 USER ID")
                            {
                                Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_CSV_FILE, Choice.OK, IconType.INFORMATION);
                                return;
                            }
                        }
                        else
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_CSV_FILE, Choice.OK, IconType.INFORMATION);
                            return;
                        }

                        line = sr.ReadLine();

                        while (line != null)
                        {
                            string[] office365Details = line.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
                            // A row that still carries a third cell, such as a leftover password
                            // column, splits into three cells and is skipped.
                            if (office365Details != null && office365Details.Length == 2 && !string.IsNullOrEmpty(office365Details[0]) && !string.IsNullOrEmpty(office365Details[1]))
                            {
                                if (!File.Exists(office365Details[0]))
                                {
                                    line = sr.ReadLine();
                                    continue;
                                }

                                try
                                {
                                    using (FileStream fs = new FileStream(office365Details[0], FileMode.Open, FileAccess.Read, FileShare.Read))
                                    {
                                    }
                                }
                                catch (Exception)
                                {
                                    line = sr.ReadLine();
                                    continue;
                                }

                                objMatchingRecords = new ObservableCollection<GridDataItem>(from x in m_objSourceView.m_objListOfColl where x.FilePath == office365Details[0].Trim() select x);
                                if (objMatchingRecords.Count == 0)
                                {
                                    objNewRecord = new GridDataItem();
                                    objNewRecord.IsSelected = true;
                                    objNewRecord.FilePath = office365Details[0].Trim();
                                    objNewRecord.Office365UserID = office365Details[1].Trim();
                                    // Password stays unset on admin-mode rows; the row is marked
                                    // authenticated because the impersonation check below must
                                    // pass before it is added.
                                    objNewRecord.ImageFilePath = new BitmapImage(new Uri("pack://application:,,,/Office365Import;component/Resources/Complete.gif", UriKind.Absolute));
                                    objNewRecord.ImageFilePath.Freeze();
                                    objNewRecord.IsAuthenticated = true;
                                    objNewRecord.eveCredentialUpdated += new GridDataItem.CredentialUpdated(m_objSourceView.FilesDataGridViewRowUpdated);
                                    
                                    if (AuthenticateO365Impersonation(m_objSourceView.m_O365AdminID, m_objSourceView.m_O365AdminPass, objNewRecord.Office365UserID))
                                    {
                                        m_objSourceView.Dispatcher.Invoke(new AddCSVRecord(addCSVRecord), objNewRecord);
                                        i++;
                                    }
                                }
                                else
                                    i++;
                            }
                            line = sr.ReadLine();
                        }
                        if (i == 0)
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_CSV_FILE, Choice.OK, IconType.INFORMATION);
                            return;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> ReadCSV(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            finally
            {
                if (objMatchingRecords != null)
                {
                    objMatchingRecords = null;
                }
            }
        }

        /// <summary>
        /// Returns true only when the admin credentials can sign in and then open the root of
        /// p_strO365UserId's mailbox through EWS impersonation. Empty input returns false without
        /// any network call, and any failure along the way is logged and returns false.
        /// </summary>
        public bool AuthenticateO365Impersonation(String p_strO365AdminId, String p_strPassword,String p_strO365UserId)
        {
            bool ReturnValue = false;
            ExchangeService service = null;

            try
            {
                if (!string.IsNullOrEmpty(p_strO365AdminId) && !string.IsNullOrEmpty(p_strPassword) && !string.IsNullOrEmpty(p_strO365UserId))
                {
                    // Assigning this callback replaces ServicePointManager's process-wide one, so
                    // it applies to every HTTPS connection the application makes from then on, not
                    // only to this service.
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);

                    service = new ExchangeService(ExchangeVersion.Exchange2013);
                    service.TraceEnabled = false;
                    service.EnableScpLookup = false;
                    ExchangeCredentials credentials = new WebCredentials(p_strO365AdminId, p_strPassword);
                    service.Credentials = credentials;
                    // Autodiscover runs first as the admin, following only the redirection that
                    // RedirectionUrlValidationCallback accepts; if it fails, it throws and the
                    // method ends through the catch.
                    service.AutodiscoverUrl(p_strO365AdminId, RedirectionUrlValidationCallback);

                    // Setting the impersonated SMTP address before the second Autodiscover makes
                    // later calls act on that user's mailbox with the admin's credentials.
                    service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, p_strO365UserId);
                    service.AutodiscoverUrl(p_strO365UserId, RedirectionUrlValidationCallback);

                    if (service != null && service.Url != null)
                    {
                        HttpWebRequest request = WebRequest.Create(service.Url) as HttpWebRequest;
                        if (request != null)
                        {
                            request.KeepAlive = false;
                            request.SendChunked = true;
                            request.ReadWriteTimeout = System.Int32.MaxValue;
                            request.Timeout = System.Int32.MaxValue;
                            // A service timeout of Int32.MaxValue milliseconds leaves the
                            // Folder.Bind call below with no practical time limit, so a stalled
                            // server keeps the caller waiting.
                            service.Timeout = System.Int32.MaxValue;
                            service.TraceEnabled = false;
                        }
                        // Bind to the message folder root.
                        Folder.Bind(service, WellKnownFolderName.MsgFolderRoot);
                        // Reached only if Folder.Bind returned; a wrong password, a missing
                        // mailbox or missing impersonation rights make it throw first, leaving
                        // ReturnValue false.
                        ReturnValue = true;
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> AuthenticateO365Credential(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            finally
            {
                if (service != null)
                {
                    service = null;
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Signs in to EWS as the user with their own password and proves the sign-in by binding
        /// the mailbox root. Returns false for empty input or for any exception, which is logged.
        /// </summary>
        public bool AuthenticateO365Credential(String p_strO365UserId, String p_strPassword)
        {
            bool ReturnValue = false;
            ExchangeService service = null;

            try
            {
                if (!string.IsNullOrEmpty(p_strO365UserId) && !string.IsNullOrEmpty(p_strPassword))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(RemoteCertificateValidationCallback);

                    service = new ExchangeService(ExchangeVersion.Exchange2013);
                    service.TraceEnabled = false;
                    service.EnableScpLookup = false;
                    ExchangeCredentials credentials = new WebCredentials(p_strO365UserId, p_strPassword);
                    service.Credentials = credentials;
                    // Autodiscover uses the user's own address; if it cannot find a URL it throws
                    // into the catch, so Url is set whenever the bind below runs.
                    service.AutodiscoverUrl(p_strO365UserId, RedirectionUrlValidationCallback);

                    if (service != null && service.Url != null)
                    {
                        HttpWebRequest request = WebRequest.Create(service.Url) as HttpWebRequest;
                        if (request != null)
                        {
                            request.KeepAlive = false;
                            request.SendChunked = true;
                            request.ReadWriteTimeout = System.Int32.MaxValue;
                            request.Timeout = System.Int32.MaxValue;
                            service.Timeout = System.Int32.MaxValue;
                            service.TraceEnabled = false;
                        }
                        // Bind to the message folder root.
                        Folder.Bind(service, WellKnownFolderName.MsgFolderRoot);
                        // Reached only if Folder.Bind above returned; bad credentials make it
                        // throw first, leaving ReturnValue false.
                        ReturnValue = true;
                    }
                }
            }
            catch (Exception exception)
            {
                m_objLogFile.Error(this.CLASS_NAME + "-> AuthenticateO365Credential(): ", exception);
                m_objLogFile.Error("StackTrace : " + exception.StackTrace);
            }
            finally
            {
                if (service != null)
                {
                    service = null;
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// Accepts only the known autodiscover redirection URL.
        /// </summary>
        /// <param name="redirectionUrl">The redirection URL.</param>
        /// <returns>boolean value</returns>
        /// 
        private bool RedirectionUrlValidationCallback(string redirectionUrl)
        {
            // The default for the validation callback is to reject the URL.
            bool result = false;
            // Exact string match, so any other redirection target, including this address in
            // different letter case or over http, is refused and Autodiscover does not follow it.
            if (redirectionUrl == "https://autodiscover-s.outlook.com/autodiscover/autodiscover.xml")
                result = true;

            return result;
        }

        /// <summary>
        /// Remotes the certificate validation callback.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="chain">The chain.</param>
        /// <param name="sslPolicyErrors">The SSL policy errors.</param>
        /// <returns>boolean value</returns>
        /// 
        private bool RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the chain and name checks report no errors;
            // any other result fails the connection, and the sign-in methods then return false.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        #endregion Method
    }
}
