/*
 * Modal WinForms notice whose OK button closes the dialog and reports through DialogResult whether
 * the user ticked the box to stop further notices.
 */
using System;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    public partial class RegistrationNoticeForm : Form
    {
        public RegistrationNoticeForm()
        {
            InitializeComponent();
        }
        
        private void RegistrationNoticeForm_Load(object sender, EventArgs e)
        {
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void OK_MouseClick(object sender, MouseEventArgs e)
        {
            // A caller using ShowDialog gets Ignore when the checkbox is ticked and OK otherwise.
            if (StopNotices.Checked)
            {
                DialogResult = DialogResult.Ignore;
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
            // Note that this will close the dialog box.
            Close();
        }
        
    }
}
