using System.Windows;

namespace Office_365_Import.Views
{
    /// <summary>
    /// A wait message, shown modally while a CSV loads or a login runs.
    /// </summary>
    public partial class Processing : Window
    {
        public Processing()
        {
            InitializeComponent();
        }
    }
}
