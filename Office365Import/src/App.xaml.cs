using System.Windows;
using Office_365_Import.Classes;
using SYSLocalLibrary;

namespace Office_365_Import
{
    /// <summary>
    /// The start: the log from the app's config, the interface texts, then the main window.
    /// </summary>
    public partial class App : Application
    {
        private void App_Startup(object sender, StartupEventArgs e)
        {
            log4net.Config.XmlConfigurator.Configure();
            ResourceFile.ResourceStrManager = new ClassResourceManager("Office_365_Import.Resources.Strings", typeof(App).Assembly);
            new MainForm().Show();
        }
    }
}
