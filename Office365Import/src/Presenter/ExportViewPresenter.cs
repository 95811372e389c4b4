/*
 * Declares ExportViewPresenter, a presenter class whose only member is an empty constructor, so it
 * holds no state and does no work.
 */
namespace Office_365_Import.Presenter
{
    #region Namespace Declarations

    using System.Windows;
    using log4net;
    using Office_365_Import.Classes;
    using Office_365_Import.Model;
    using Office_365_Import.Presenter;

    #endregion Namespace Declarations

    class ExportViewPresenter
    {
        #region Construtors

        public ExportViewPresenter()
        {

        }
        #endregion Construtors

        #region Methods        
        #endregion Methods
    }
}
