using System.Windows.Controls;

namespace Office_365_Import.Classes
{
    /// <summary>
    /// A text box whose LongText is its whole text.
    /// </summary>
    public class TextBoxWithEllipsis : TextBox
    {
        public string LongText
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
