/*
 * Lets the user pick source files, optionally log in as an Office 365 admin, attach an Office 365
 * account to each file in a grid, and pass the checked rows on. Button and grid events call into a
 * SourceViewPresenter, built with this view, which adds files, folders or CSV rows and runs the
 * credential checks. Slow work runs on BackgroundWorker threads: admin login and CSV import run
 * behind a modal Processing dialog, and per-row account checks run in the background, counted in
 * m_iRunningBGWorkerThrdCount and shown as a status image on each row. Admin login stores the ID
 * and password in m_O365AdminID and m_O365AdminPass, and later steps compare the text boxes
 * against these stored values. Next builds a DataTable of path, user ID and password for the ready
 * rows and raises eveNextClick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Office_365_Import.Classes;
using Office_365_Import.Presenter;
using log4net;
using System.Diagnostics;
using System.ComponentModel;

namespace Office_365_Import.Views
{
    /// <summary>
    /// This is UserControl to select source files.
    /// </summary>
    public partial class SourceView
    {
        /// <summary>
        /// Delegate for the Next button click event
        /// </summary>
        public delegate void NextClick(bool p_IsO365Admin, string p_AdminID, string p_Password, DataTable p_SelectedFiles);

        #region private members

        /// <summary>
        /// log file object 
        /// </summary>
        public static ILog m_objLogFile;

        /// <summary>
        /// class name for log file entry
        /// </summary>
        private string CLASS_NAME;

        /// <summary>
        /// Next button click event event
        /// </summary>
        public event NextClick eveNextClick;

        /// <summary>
        /// data table object
        /// </summary>
        public DataTable m_objFilesDataTbl;
        
        /// <summary>
        /// Presenter class reference
        /// </summary>
        private SourceViewPresenter m_objPresenter;

        #endregion

        #region public members

        /// <summary>
        /// Office 365 admin id
        /// </summary>
        public string m_O365AdminID;

        /// <summary>
        /// Office 365 admin password
        /// </summary>
        public string m_O365AdminPass;

        /// <summary>
        /// If checked the admin credentials has been login. 
        /// </summary>
        public bool m_IsO365Admin;

        /// <summary>
        /// List of collection objects
        /// </summary>
        public ObservableCollection<GridDataItem> m_objListOfColl { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Static constructor, initializes the logger.
        /// </summary>
        static SourceView()
        {
            // The logger is static, so every SourceView instance writes to the same
            // "Office365Import" logger.
            m_objLogFile = LogManager.GetLogger("Office365Import");
        }

        /// <summary>
        /// Constructor for Source view.
        /// </summary>
        public SourceView()
        {
            // The admin ID and password start as empty strings rather than null, so the text box
            // comparisons in btnNext_Click and FilesDataGridViewRowUpdated compare strings from
            // the start.
            CLASS_NAME = "SourceView";            
            this.m_O365AdminID = "";
            this.m_O365AdminPass = "";

            // The presenter is created only after InitializeComponent, so the named controls
            // already exist when the presenter receives this view.
            InitializeComponent();

            //connect presenter
            m_objPresenter = new SourceViewPresenter(this);
        }

        #endregion

        #region functions

        /// <summary>
        /// The busy dialog shared by the CSV import and admin login flows. Each flow creates a new
        /// one before starting its worker, and that worker's completion handler closes it, so only
        /// the most recent dialog is tracked.
        /// </summary>
        private Processing m_objProcessing;

        /// <summary>
        /// This function is called when the admin checkbox is checked or unchecked.
        /// </summary>
        /// <param name="sender">controller that has raise this event</param>
        /// <param name="e">routed event args instance</param>
        private void chkIsOffice365Admin_CheckChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Checking the box only enables the login controls. m_IsO365Admin stays as it was
                // until btnLogin_Click authenticates on its worker.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    txtBoxAdminID.IsEnabled = true;
                    txtBoxPassword.IsEnabled = true;
                    btnLogin.IsEnabled = true;
                    lblAdminId.IsEnabled = true;
                    lblPassword.IsEnabled = true;
                    // In admin mode the grid column at index 3 is hidden and the admin note is
                    // shown. The else branch reverses both changes.
                    FilesDataGridView.Columns[3].Visibility = Visibility.Hidden;
                    lblAdminNote.Visibility = Visibility.Visible;
                    // Rows are cleared on every mode switch because rows that were checked under
                    // one mode do not carry over to the other.
                    m_objListOfColl.Clear();
                }
                else
                {
                    // Leaving admin mode drops the login state. Re-entering admin mode therefore
                    // needs a new login before IsO365AdminLoggedIn returns true.
                    m_IsO365Admin = false;
                    txtBoxAdminID.IsEnabled = false;
                    txtBoxPassword.IsEnabled = false;
                    btnLogin.IsEnabled = false;
                    lblAdminId.IsEnabled = false;
                    lblPassword.IsEnabled = false;
                    FilesDataGridView.Columns[3].Visibility = Visibility.Visible;
                    lblAdminNote.Visibility = Visibility.Hidden;
                    m_objListOfColl.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        private void SampleCSVLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            string strFilePath = ""; 
            try
            {
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    // The sample file sits in the same folder as the running assembly. The admin
                    // mode sample and the per-user sample are separate files.
                    strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Sample_With_Imp.csv";

                }
                else
                {
                    strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Sample_Without_Imp.csv";
                }

                // If the sample file is missing, nothing happens and no alert is shown.
                // Process.Start opens the file that exists.
                if (File.Exists(strFilePath))
                {
                    Process.Start(strFilePath);
                }                
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> SampleCSVLink_RequestNavigate(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When user click on Add File(s) button.
        /// </summary>
        /// <param name="sender">controller that has raise this event</param>
        /// <param name="e">routed event args instance</param>
        private void btnAddFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // In admin mode, adding is blocked unless IsO365AdminLoggedIn passes; that method
                // shows its own alert. Outside admin mode, the files are added without any check.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    //logged in & agree to login
                    if (!IsO365AdminLoggedIn())
                    {
                        return;
                    }
                }
                m_objPresenter.AddFiles();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnAddFile_Click(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When user click on Add Folder button.
        /// </summary>
        /// <param name="sender">controller that has raise this event</param>
        /// <param name="e">routed event args instance</param>
        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This uses the same admin gate as btnAddFile_Click before the presenter adds a
                // folder.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    //logged in & agree to login   
                    if (!IsO365AdminLoggedIn())
                    {
                        return;
                    }
                }
                m_objPresenter.AddFolder();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnAddFolder_Click(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// When user click on Add CSV button.
        /// </summary>
        /// <param name="sender">controller that has raise this event</param>
        /// <param name="e">routed event args instance</param>
        private void btnAddCSV_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This uses the same admin gate as the other add buttons before the CSV file is
                // chosen.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    //logged in & agree to login   
                    if (!IsO365AdminLoggedIn())
                    {
                        return;
                    }
                }

                string l_strFileName = "";

                // AddCSV writes the chosen path into l_strFileName through the ref argument. Only
                // when it returns true is the file processed on a worker thread.
                if (m_objPresenter.AddCSV(ref l_strFileName))
                {
                    BackgroundWorker bgWorker = new BackgroundWorker();
                    bgWorker.DoWork += new DoWorkEventHandler(f_BGAddCSVWorker_DoWork);
                    bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_BGAddCSVWorker_RunWorkerCompleted);
                    m_objProcessing = new Processing();
                    // ShowDialog blocks this handler until the dialog closes. RunWorkerCompleted
                    // is posted back to this UI thread, so it cannot run before the dialog is
                    // shown, and its Close call always finds an open dialog.
                    bgWorker.RunWorkerAsync(l_strFileName);
                    m_objProcessing.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnAddCSV_Click(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void f_BGAddCSVWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // The dialog is closed even if ProcessCSV threw, because DoWork catches and logs
                // the exception and the completion handler still runs.
                if (m_objProcessing != null)
                {
                    m_objProcessing.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        private void f_BGAddCSVWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The path comes from RunWorkerAsync's argument, and ProcessCSV runs off the UI
                // thread. An exception here is logged, and the completion handler still closes the
                // dialog.
                m_objPresenter.ProcessCSV((string)e.Argument);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> f_BGAddCSVWorker_DoWork(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to check is admin is logged in or not.
        /// </summary>
        /// <returns>if logged in return true otherwise false</returns>
        private bool IsO365AdminLoggedIn()
        {
            bool l_AuthenticatedAdmin = false;
            try
            {
                

                // This returns true only when the box is checked, both fields are filled, a login
                // has succeeded, and the text boxes still hold the stored credentials. When the
                // box is unchecked, it returns false with no alert, which is why callers check the
                // box first.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    //logged in & agree to login
                    if (string.IsNullOrEmpty(txtBoxAdminID.LongText))
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_O365_ADMIN_ID, Choice.OK, IconType.INFORMATION);
                        return l_AuthenticatedAdmin;
                    }
                    else if (string.IsNullOrEmpty(txtBoxPassword.Password))
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_O365_PASSWORD, Choice.OK, IconType.INFORMATION);
                        return l_AuthenticatedAdmin;
                    }
                    else if (this.m_IsO365Admin)
                    {
                        // This branch catches a changed ID or password after a successful login.
                        // For example, if the login was made as "a" and the text box now reads
                        // "b", the LOGGEDIN_O365_ADMIN alert is shown and false is returned.
                        if (!(txtBoxAdminID.LongText != this.m_O365AdminID) && !(txtBoxPassword.Password != m_O365AdminPass))
                        {
                            l_AuthenticatedAdmin = true;
                        }
                        else
                        {
                            Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.LOGGEDIN_O365_ADMIN, Choice.OK, IconType.INFORMATION);
                            return l_AuthenticatedAdmin;
                        }
                    }
                    else
                    {
                        // Both fields are filled, but no successful login has happened yet.
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.LOGGEDIN_O365_ADMIN, Choice.OK, IconType.INFORMATION);
                        return l_AuthenticatedAdmin;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> IsO365AdminLoggedIn(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
            return l_AuthenticatedAdmin;
        }
        
        /// <summary>
        /// when next button is clicked
        /// </summary>
        /// <param name="sender">controller</param>
        /// <param name="e">event args</param>
        public void btnNext_Click(object sender, RoutedEventArgs e)
        {
            DataTable objSelectedFiles = null; 
            try
            {
                
                //if any thread is still running then do not proceed
                if (m_iRunningBGWorkerThrdCount > 0)
                {
                    // Next is refused while any per-row authentication worker is still running, so
                    // every row's IsAuthenticated flag is final before it is read.
                    return;
                }
                //get files selected
                //if no file selected the alert and return
                if (!m_objPresenter.Validate())
                {
                    // The presenter's Validate check runs before any row filtering. When it
                    // returns false, the method returns here without any further alert.
                    return;
                }

                //create a linq query to check selected files
                ObservableCollection<GridDataItem> l_objOrgList = null;
                ObservableCollection<GridDataItem> l_objTempList = null;


                // l_objOrgList holds every checked row. l_objTempList holds the checked rows that
                // are ready to import. Admin mode needs only an authenticated row with a user ID;
                // the other mode also needs a non-empty row password.
                if (m_IsO365Admin)
                {
                    //Admin have logged in but may have changed admin or password
                    if (txtBoxAdminID.LongText != m_O365AdminID || txtBoxPassword.Password != m_O365AdminPass)
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_VALID_O365_CREDENTIALS, Choice.OK, IconType.INFORMATION);
                        return;
                    }
                    l_objOrgList = new ObservableCollection<GridDataItem>(m_objListOfColl.Where(x => x.IsSelected == true).Select(x => x));
                    l_objTempList = new ObservableCollection<GridDataItem>(m_objListOfColl.Where(x => x.IsSelected == true && x.IsAuthenticated == true && x.Office365UserID != "").Select(x => x));
                }                
                else
                {
                    l_objOrgList = new ObservableCollection<GridDataItem>(m_objListOfColl.Where(x => x.IsSelected == true).Select(x => x));
                    l_objTempList = new ObservableCollection<GridDataItem>(m_objListOfColl.Where(x => x.IsSelected == true && x.IsAuthenticated == true && x.Office365UserID != "" && x.Password != "").Select(x => x));
                }

                // For example, with 3 checked rows of which 2 are ready, the Org count is 3 and
                // the Temp count is 2. That passes the first two checks and triggers the
                // ENTER_CREDENTIALS_FOR_SELECTED_FILES alert.
                if (l_objOrgList.Count == 0)
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_ATLEAST_ONE_FILE, Choice.OK, IconType.INFORMATION);
                    return;
                }

                // Checked rows exist, but none of them is ready.
                if (l_objTempList.Count == 0)
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ADD_O365_CREDENTIALS_FOR_EACH_FILE, Choice.OK, IconType.INFORMATION);
                    return;
                }
                else if (l_objOrgList.Count != l_objTempList.Count)
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_CREDENTIALS_FOR_SELECTED_FILES, Choice.OK, IconType.INFORMATION);
                    return;
                }


                #region all steps are validated
                // The table always has three columns in this order: FilePath, O365UserID and
                // Password.
                objSelectedFiles = new DataTable();
                objSelectedFiles.Columns.Add("FilePath");
                objSelectedFiles.Columns.Add("O365UserID");
                objSelectedFiles.Columns.Add("Password");

                foreach (GridDataItem objItem in l_objTempList)
                {
                    if (m_IsO365Admin)
                    {
                        // In admin mode, only the path and user ID are given, so the Password
                        // column is left unset for these rows.
                        objSelectedFiles.Rows.Add(objItem.FilePath, objItem.Office365UserID);
                    }
                    else
                    {
                        objSelectedFiles.Rows.Add(objItem.FilePath, objItem.Office365UserID, objItem.Password);
                    }
                } 
                #endregion
                //finally raise event to tell all steps are completed
                if (eveNextClick != null)
                {
                    // The subscriber receives the stored admin ID and password, not the text box
                    // values. The check at the admin branch above guarantees that the two match.
                    eveNextClick(m_IsO365Admin, m_O365AdminID, m_O365AdminPass, objSelectedFiles);
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnNext_Click(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            BackgroundWorker l_objWorkerLogin = null;

            try
            {
                // The grid is cleared on every login attempt, including attempts that fail
                // validation, because rows authenticated under earlier credentials no longer
                // apply.
                m_objListOfColl.Clear();
                if (string.IsNullOrEmpty(txtBoxAdminID.LongText))
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_O365_ADMIN_ID, Choice.OK, IconType.INFORMATION);
                    return;
                }
                else if (string.IsNullOrEmpty(txtBoxPassword.Password))
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_O365_PASSWORD, Choice.OK, IconType.INFORMATION);
                    return;
                }
                else
                {
                    // Both fields are known to be non-empty here, so this block always runs.
                    if (!string.IsNullOrEmpty(txtBoxAdminID.LongText) || !string.IsNullOrEmpty(txtBoxPassword.Password))
                    {
                        // The credentials are stored before authentication finishes.
                        // IsO365AdminLoggedIn and btnNext_Click compare against these values, and
                        // success also depends on m_IsO365Admin, which the worker sets.
                        m_O365AdminID = txtBoxAdminID.LongText;
                        this.m_O365AdminPass = txtBoxPassword.Password;

                        l_objWorkerLogin = new BackgroundWorker();
                        l_objWorkerLogin.DoWork += new DoWorkEventHandler(f_bgWorkerLogin_DoWork);
                        l_objWorkerLogin.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_bgWorkerLogin_RunWorkerCompleted);

                        BGThreadParams l_objBGThreadParams = new BGThreadParams();
                        l_objBGThreadParams.O365AdminID = this.m_O365AdminID;
                        l_objBGThreadParams.Password = this.m_O365AdminPass;
                        m_objProcessing = new Processing();
                        l_objWorkerLogin.RunWorkerAsync(l_objBGThreadParams);
                        // The modal dialog blocks the handler until
                        // f_bgWorkerLogin_RunWorkerCompleted closes it.
                        m_objProcessing.ShowDialog();                        
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> btnLogin_Click(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }
        
        private void f_bgWorkerLogin_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // This closes the login busy dialog. The login result has already been written to
                // m_IsO365Admin by the worker, so e.Result is not read here.
                m_objProcessing.Close();
                
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> f_bgWorkerLogin_RunWorkerCompleted(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void f_bgWorkerLogin_DoWork(object sender, DoWorkEventArgs e)
        {
            BGThreadParams l_objBGThreadParams = null;
            try
            {
                l_objBGThreadParams = (BGThreadParams)e.Argument;
                // m_IsO365Admin is assigned on the worker thread. A failed check leaves it false,
                // which blocks the add buttons and Next in admin mode.
                m_IsO365Admin = m_objPresenter.AuthenticateO365Credential(l_objBGThreadParams.O365AdminID, l_objBGThreadParams.Password);

                if (!m_IsO365Admin)
                {
                    Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_VALID_O365_CREDENTIALS, Choice.OK, IconType.INFORMATION);
                }

                e.Result = m_IsO365Admin;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> f_bgWorkerLogin_DoWork(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to authenticate office 365 user id and password.
        /// </summary>
        /// <param name="p_strAdminId">admin id</param>
        /// <param name="p_strPassword">admin password</param>
        /// <param name="p_strUserId"> o365 user id</param>
        /// <param name="p_IsO365Admin">admin login</param>
        /// <param name="p_intRowIndex">index of the grid row</param>
        private void AuthenticateO365UserId(string p_strAdminId, string p_strPassword, string p_strUserId, bool p_IsO365Admin, int p_intRowIndex)
        {
            BGThreadParams l_objThrdParam = null;
            try
            {
                BackgroundWorker l_objBGWorker = new BackgroundWorker();
                l_objBGWorker.DoWork += new DoWorkEventHandler(f_bgWorker_DoWork);
                l_objBGWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_bgWorker_RunWorkerCompleted);
                l_objThrdParam = new BGThreadParams();
                l_objThrdParam.O365AdminID = p_strAdminId;
                l_objThrdParam.Password = p_strPassword;
                l_objThrdParam.O365UserID = p_strUserId;
                l_objThrdParam.IsO365Admin = p_IsO365Admin;
                l_objThrdParam.intRowIndex = p_intRowIndex;
                // The row shows the progress image until the worker's completion handler replaces
                // it with the success or failure image.
                m_objListOfColl[l_objThrdParam.intRowIndex].ImageFilePath = new BitmapImage(new Uri("pack://application:,,,/Office365Import;component/Resources/Progress.gif")); 
                l_objBGWorker.RunWorkerAsync(l_objThrdParam);
                // The count is raised after the start call. Both this method and the completion
                // handler run on the UI thread, so the decrement cannot come before this
                // increment.
                m_iRunningBGWorkerThrdCount++;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> AuthenticateO365UserId(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }            
        }

        private void f_bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BGThreadResults l_objResult = null;
            try
            {
                l_objResult = (BGThreadResults)e.Result;
                // The count is decremented before the result is used, so even when reading the
                // result throws, Next is not held back by this worker.
                m_iRunningBGWorkerThrdCount--;

                if (l_objResult.IsAuthenticated)
                {
                    // The row is looked up by the index that was captured when the worker started.
                    // The status image and IsAuthenticated flag are then updated, and
                    // btnNext_Click filters on that flag.
                    m_objListOfColl[l_objResult.intRowIndex].ImageFilePath = new BitmapImage(new Uri("pack://application:,,,/Office365Import;component/Resources/Complete.gif"));
                    m_objListOfColl[l_objResult.intRowIndex].IsAuthenticated = true;
                }
                else
                {
                    m_objListOfColl[l_objResult.intRowIndex].ImageFilePath = new BitmapImage(new Uri("pack://application:,,,/Office365Import;component/Resources/cancel1.png"));
                    m_objListOfColl[l_objResult.intRowIndex].IsAuthenticated = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> f_bgWorker_RunWorkerCompleted(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void f_bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BGThreadParams l_objThrdParam = null;
            bool l_bIsAuthenticated = false;
            try
            {
                l_objThrdParam = (BGThreadParams)e.Argument;


                // In admin mode, impersonation of the row's user ID is checked with the stored
                // admin credentials read directly from the fields, so the password in the
                // parameters is not used here. Otherwise, the row's own user ID and password are
                // checked.
                if (l_objThrdParam.IsO365Admin)
                {
                    l_bIsAuthenticated = m_objPresenter.AuthenticateO365Impersonation(m_O365AdminID, m_O365AdminPass, l_objThrdParam.O365UserID);
                }
                else
                {
                    l_bIsAuthenticated = m_objPresenter.AuthenticateO365Credential(l_objThrdParam.O365UserID, l_objThrdParam.Password);
                }

                // The result carries the row index back so that the completion handler can update
                // the matching grid row.
                BGThreadResults l_objResult = new BGThreadResults();
                l_objResult.intRowIndex = l_objThrdParam.intRowIndex;
                l_objResult.IsAuthenticated = l_bIsAuthenticated;
                e.Result = l_objResult;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> f_bgWorker_DoWork(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// check / uncheck event for header checkbox
        /// </summary>
        /// <param name="sender">controller</param>
        /// <param name="e">evetn args</param>
        private void SelectAll_Checked_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The header checkbox sets IsSelected on every row to match its own state.
                if (SelectAll.IsChecked == true)
                {
                    foreach (GridDataItem DataItem in m_objListOfColl)
                    {
                        DataItem.IsSelected = true;
                    }
                }
                else
                {
                    foreach (GridDataItem DataItem in m_objListOfColl)
                    {
                        DataItem.IsSelected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> SelectAll_Checked_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void SampleCSVLink_Click_1(object sender, RoutedEventArgs e)
        {
            string strFilePath = ""; 
            try
            {
                // This does the same as SampleCSVLink_RequestNavigate: it opens the sample CSV
                // that matches the current mode, if the file exists.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Sample_With_Imp.csv";

                }
                else
                {
                    strFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Sample_Without_Imp.csv";
                }

                if (File.Exists(strFilePath))
                {
                    Process.Start(strFilePath);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> SampleCSVLink_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
            
        }

        /// <summary>
        /// This counts the per-row authentication workers in flight. AuthenticateO365UserId
        /// increments it, f_bgWorker_RunWorkerCompleted decrements it, and btnNext_Click refuses to
        /// proceed while it is above zero.
        /// </summary>
        int m_iRunningBGWorkerThrdCount = 0;

        /// <summary>
        /// row is updated
        /// </summary>
        /// <param name="p_objItem"></param>
        public void FilesDataGridViewRowUpdated(GridDataItem p_objItem)
        {
            // This stays -1 when the item is not in the collection. Indexing with -1 would then
            // throw, and the exception is caught and logged below.
            int l_intRowIndexUpdated = -1;

            try
            {
                // The index is taken from m_objListOfColl itself, which it indexes, because a
                // sorted grid lists the rows in another order.
                l_intRowIndexUpdated = m_objListOfColl.IndexOf(p_objItem);

                // Every edit to a row starts a new authentication for that row once the row has
                // enough data. In admin mode the login must still match the text boxes, and a user
                // ID alone is enough.
                if (chkIsOffice365Admin.IsChecked == true)
                {
                    if (txtBoxAdminID.LongText != m_O365AdminID || txtBoxPassword.Password != m_O365AdminPass)
                    {
                        Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.ENTER_VALID_O365_CREDENTIALS, Choice.OK, IconType.INFORMATION);
                        return;
                    }

                    //find O365 userid and password is added or not
                    if (m_objListOfColl.Count > 0)
                    {
                        if (m_objListOfColl[l_intRowIndexUpdated].Office365UserID != null &&
                                m_objListOfColl[l_intRowIndexUpdated].Office365UserID != "")
                        {
                            // The row's password is passed, but in admin mode f_bgWorker_DoWork
                            // uses the stored admin credentials for the impersonation check.
                            AuthenticateO365UserId(m_O365AdminID, m_objListOfColl[l_intRowIndexUpdated].Password, m_objListOfColl[l_intRowIndexUpdated].Office365UserID, m_IsO365Admin, l_intRowIndexUpdated);
                        }
                    }
                }
                else
                {
                    //find O365 userid and password is added or not
                    if (m_objListOfColl.Count > 0)
                    {
                        // Outside admin mode, authentication starts only when both the user ID and
                        // the password of the row are non-empty.
                        if (m_objListOfColl[l_intRowIndexUpdated].Office365UserID != null &&
                                    m_objListOfColl[l_intRowIndexUpdated].Office365UserID != "" &&
                                    m_objListOfColl[l_intRowIndexUpdated].Password != null &&
                                    m_objListOfColl[l_intRowIndexUpdated].Password != "")
                        {
                            // m_IsO365Admin is false here, so the worker checks the row's own user
                            // ID and password.
                            AuthenticateO365UserId(m_O365AdminID, m_objListOfColl[l_intRowIndexUpdated].Password, m_objListOfColl[l_intRowIndexUpdated].Office365UserID, m_IsO365Admin, l_intRowIndexUpdated);
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> FilesDataGridViewRowUpdated(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void ImpersonationLink_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // This opens a help page about applying impersonation. The catch logs any failure
                // to start the browser.
                Process.Start("http://www.support.example/exchange-server/how-to-apply-impersonation.html");
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "-> ImpersonationLink_Click_1(): ", ex);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }
        }

        private void FilesDataGridView_CellEditEnding_1(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        #endregion

    }
}
