/*
 * A fixed-size modal message box: the constructor lays out an icon, a message label and a bottom
 * button strip, and SetFields must then fill them before ShowDialog. Each button carries a
 * DialogResult, so clicking it closes the dialog with that result.
 */
using System.Drawing;
using System.Windows.Forms;
using Office_365_Import.Classes;

namespace Office_365_Import.Views
{
    /// <summary>
    /// The program's message box: the message with an icon, and OK or Yes/No buttons that close it
    /// with their DialogResult.
    /// </summary>
    public class AlertMessage : Form
    {
        private PictureBox m_objIcon = new PictureBox();
        private Label m_lblMessage = new Label();
        private FlowLayoutPanel m_objButtons = new FlowLayoutPanel();

        public AlertMessage()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 140);
            m_objIcon.SetBounds(15, 20, 32, 32);
            m_lblMessage.SetBounds(60, 20, 325, 70);
            m_objButtons.FlowDirection = FlowDirection.RightToLeft;
            m_objButtons.Dock = DockStyle.Bottom;
            m_objButtons.Height = 40;
            Controls.AddRange(new Control[] { m_objIcon, m_lblMessage, m_objButtons });
        }

        public void SetFields(AlertParams p_objParams)
        {
            Text = p_objParams.ProductName;
            m_lblMessage.Text = p_objParams.Message;
            m_objIcon.Image = (p_objParams.ObjIconType == IconType.QUESTION ? SystemIcons.Question : SystemIcons.Information).ToBitmap();
            // Clearing first keeps buttons from piling up if SetFields runs more than once on the
            // same form.
            m_objButtons.Controls.Clear();
            if (p_objParams.ChoiceBtn == Choice.YESNO)
            {
                // The strip flows right to left, so No, added first, sits at the far right with
                // Yes to its left; CancelButton makes Esc answer No.
                CancelButton = addButton("No", DialogResult.No);
                AcceptButton = addButton("Yes", DialogResult.Yes);
            }
            else
            {
                // With no CancelButton, Esc does nothing here, and closing through the title bar
                // returns Cancel rather than OK.
                AcceptButton = addButton("OK", DialogResult.OK);
            }
        }

        private Button addButton(string p_strText, DialogResult p_objResult)
        {
            Button btn = new Button();
            btn.Text = p_strText;
            btn.DialogResult = p_objResult;
            m_objButtons.Controls.Add(btn);
            return btn;
        }
    }
}
