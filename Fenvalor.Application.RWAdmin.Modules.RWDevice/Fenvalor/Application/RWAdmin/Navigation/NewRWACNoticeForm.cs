/*
 * A Windows Forms notice dialog. Each button ends a modal ShowDialog call by setting DialogResult:
 * the download button returns Yes and OK returns OK.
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

        private void Download_Btn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        private void OK_Btn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
