/*
 * Shared UI and network helpers, plus two static flags. ShowAlert copies its arguments into an
 * AlertParams, shows the alert form modally and returns the button the user chose.
 * InternetConnection reports whether a DNS lookup succeeds.
 */
using Office_365_Import;
using Office_365_Import.Views;
using System;
using System.Windows.Forms;

namespace Office_365_Import.Classes
{
    class Helper
    {
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("Office365Import");
        static string CLASS_NAME = "Helper";
        /// <summary>
        /// Static fields, so there is one value for the whole process, shared by every caller.
        /// </summary>
        public static bool m_IsStop = false;
        public static bool m_IsShowNetDisConnectionWarning = true;
        /// <summary>
        /// Blocks until the user closes the alert. CompanyName stays empty, and the caption serves
        /// as both the product name and the window title.
        /// </summary>
        public static System.Windows.Forms.DialogResult ShowAlert(string p_strCaption, string p_strMessage, Choice p_objChoice,IconType p_objIconType)
        {
            AlertParams objAlertParams = null;
            AlertMessage frmAlert = null;
            try
            {

                objAlertParams = new AlertParams();
                objAlertParams.ProductName = p_strCaption;
                objAlertParams.Message = p_strMessage;
                objAlertParams.ChoiceBtn = p_objChoice;
                objAlertParams.ObjIconType = p_objIconType;
                // Disposed once closed; its DialogResult can still be read after that.
                using (frmAlert = new AlertMessage())
                {
                    frmAlert.SetFields(objAlertParams);
                    frmAlert.Text = p_strCaption;
                    frmAlert.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ShowAlert: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return frmAlert.DialogResult;
        }

        /// <summary>
        /// Succeeds when the host name resolves, without contacting the host. Any exception, such
        /// as no network or a failed lookup, gives false.
        /// </summary>
        public static bool InternetConnection()
        {
            try
            {
                System.Net.Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
