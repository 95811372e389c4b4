/*
 * Carries the settings for one alert dialog: product name, message, button choice and icon, which
 * start as empty text, an OK choice and an information icon.
 */
using System.Windows.Forms;

namespace Office_365_Import.Classes
{
    public class AlertParams
    {
        public string CompanyName;
        public string ProductName;
        public string Message;
        public Choice ChoiceBtn;
        public IconType ObjIconType;
        #region Constructor
        public AlertParams()
        {
            CompanyName = string.Empty;
            ProductName = string.Empty;
            Message = string.Empty;
            ChoiceBtn = Choice.OK;
            ObjIconType = IconType.INFORMATION;
        }
        #endregion Constructor
    }
}
