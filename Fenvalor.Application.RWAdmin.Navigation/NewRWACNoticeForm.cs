/*
 * A notice dialog whose two buttons close it by setting DialogResult, OK or Yes, so the caller of
 * ShowDialog can tell which one was pressed.
 */
using System;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Navigation
{
    public partial class NewRWACNoticeForm : Form
    {
        public NewRWACNoticeForm()
        {
            InitializeComponent();
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void Download_Btn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Yes;
        }


    }
}
