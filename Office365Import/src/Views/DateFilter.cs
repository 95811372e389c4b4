using System;
using System.Drawing;
using System.Windows.Forms;
using Office_365_Import.Classes;

namespace Office_365_Import.Views
{
    /// <summary>
    /// Asks for a From and To date. OK takes the range only when From is not after To;
    /// m_IsDateFilterSelected tells the caller whether a range was taken.
    /// </summary>
    public class DateFilter : Form
    {
        public DateTimePicker dtPickerFrom = new DateTimePicker();
        public DateTimePicker dtPickerTo = new DateTimePicker();
        public bool m_IsDateFilterSelected = false;

        public DateFilter() : this(false)
        {
        }

        /// <summary>
        /// p_IsMailFilter is true only for the mail filter, which titles the dialog for mails.
        /// </summary>
        public DateFilter(bool p_IsMailFilter)
        {
            Text = p_IsMailFilter ? "Mail Date Filter" : "Date Filter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 120);

            Label lblFrom = new Label();
            lblFrom.Text = "From:";
            lblFrom.SetBounds(15, 18, 50, 20);
            dtPickerFrom.SetBounds(70, 15, 210, 20);
            Label lblTo = new Label();
            lblTo.Text = "To:";
            lblTo.SetBounds(15, 48, 50, 20);
            dtPickerTo.SetBounds(70, 45, 210, 20);

            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.SetBounds(124, 82, 75, 25);
            btnOK.Click += new EventHandler(btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.SetBounds(205, 82, 75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOK;
            CancelButton = btnCancel;

            Controls.AddRange(new Control[] { lblFrom, dtPickerFrom, lblTo, dtPickerTo, btnOK, btnCancel });
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (dtPickerFrom.Value.Date > dtPickerTo.Value.Date)
            {
                Helper.ShowAlert(ResourceFile.APP_TITLE, ResourceFile.SELECT_VALID_DATE_FILTER, Choice.OK, IconType.INFORMATION);
                return;
            }
            m_IsDateFilterSelected = true;
            DialogResult = DialogResult.OK;
        }
    }
}
