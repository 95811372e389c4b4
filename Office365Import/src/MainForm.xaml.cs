/*
 * Walks the user through three steps in one window by swapping Content between the source, filters
 * and export views. The source step's Next hands over the admin flag, the credentials and the
 * selected files, which are kept in fields. The filters step's Next copies the credentials into
 * the Filters object, shows a new ExportView and starts the presenter's Export on a background
 * thread. The source step must therefore finish before the filters step: until then these fields
 * hold false or null.
 */
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Windows;
using Office_365_Import.Classes;
using Office_365_Import.Presenter;
using Office_365_Import.Views;

namespace Office_365_Import
{
    /// <summary>
    /// The main window. It shows one step at a time: the source files, then the filters, then the
    /// import's progress, which its presenter runs on a background thread.
    /// </summary>
    public partial class MainForm : Window
    {
        /// <summary>
        /// There is no licence: the program always runs as the demo version.
        /// </summary>
        public bool m_IsDemoVersion = true;
        /// <summary>
        /// A new view is made for each export, and the closing handler compares Content with it to
        /// tell whether the import step is showing.
        /// </summary>
        public ExportView m_objExportView;
        /// <summary>
        /// This is reset to false when an export starts, and while it is false, closing from the
        /// export view asks for confirmation.
        /// </summary>
        public bool m_IsExportingCompleted;

        private MainFormPresenter m_objPresenter;
        private SourceView m_objSourceView;
        private FiltersView m_objFiltersView;
        /// <summary>
        /// These are held only from the source step's Next until the filters step's Next copies
        /// them into Filters.
        /// </summary>
        private bool m_IsO365Admin;
        private string m_O365AdminID;
        private string m_O365AdminPass;
        /// <summary>
        /// The same DataTable instance goes both to the ExportView and to the export thread.
        /// </summary>
        private DataTable m_objSelectedFiles;

        public MainForm()
        {
            InitializeComponent();
            Title = ResourceFile.APP_TITLE_WITH_VERSION;
            m_objPresenter = new MainFormPresenter(this);
            m_objSourceView = new SourceView();
            m_objSourceView.eveNextClick += new SourceView.NextClick(sourceView_eveNextClick);
            m_objFiltersView = new FiltersView();
            // Previous returns to the existing source view, and the stored fields stay as they are
            // until its Next overwrites them.
            m_objFiltersView.evePreviousClick += new FiltersView.PreviousClick(showSourceView);
            m_objFiltersView.eveNextClick += new FiltersView.NextClick(filtersView_eveNextClick);
            showSourceView();
        }

        private void showSourceView()
        {
            Content = m_objSourceView;
        }

        private void sourceView_eveNextClick(bool p_IsO365Admin, string p_AdminID, string p_Password, DataTable p_SelectedFiles)
        {
            m_IsO365Admin = p_IsO365Admin;
            m_O365AdminID = p_AdminID;
            m_O365AdminPass = p_Password;
            m_objSelectedFiles = p_SelectedFiles;
            Content = m_objFiltersView;
        }

        private void filtersView_eveNextClick(Filters p_objFilters)
        {
            // The filters view does not supply the credentials, so they are copied in here, before
            // the thread receives the object.
            p_objFilters.IsO365Admin = m_IsO365Admin;
            p_objFilters.O365AdminID = m_O365AdminID;
            p_objFilters.O365AdminPass = m_O365AdminPass;
            m_IsExportingCompleted = false;
            m_objExportView = new ExportView(m_objSelectedFiles);
            // Continue returns to the source step, while close goes through Close and so through
            // MainForm_Closing's check.
            m_objExportView.eveContinueImporting += new ExportView.StopProcess(showSourceView);
            m_objExportView.eveCloseApplication += new ExportView.StopProcess(Close);
            Content = m_objExportView;

            Thread objExportThread = new Thread(new ParameterizedThreadStart(m_objPresenter.Export));
            // A background thread does not keep the process alive, so closing the window ends the
            // process without waiting for Export.
            objExportThread.IsBackground = true;
            // ParameterizedThreadStart passes a single object, so Export must unpack this array in
            // this order: filters first, then files.
            objExportThread.Start(new object[] { p_objFilters, m_objSelectedFiles });
        }

        /// <summary>
        /// While an import runs, closing asks first and stays open on No.
        /// </summary>
        private void MainForm_Closing(object sender, CancelEventArgs e)
        {
            // The && chain short-circuits, so the dialog appears only while the export view shows
            // and the export has not completed.
            if (Content == m_objExportView && !m_IsExportingCompleted
                && Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.APPLICATION_CLOSE_WARNING, Choice.YESNO, IconType.QUESTION) == System.Windows.Forms.DialogResult.No)
            {
                e.Cancel = true;
            }
        }
    }
}
