using System;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    public partial class SyncInfoPrompt : Form
    {
        public SyncInfoPrompt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OK tells the caller to read ResourceName and ResourcePW. Callers fill IPAddr, RWName and
        /// Warning through the public fields before showing the dialog.
        /// </summary>
        private void Accept_Click(object sender, EventArgs e)
        {
            // Pass the dialog result a status
            DialogResult = DialogResult.OK;
            // Close the dialog
            Close();
        }

        /// <summary>
        /// Cancel means the values are left for the user to set later.
        /// </summary>
        private void Skip_Click(object sender, EventArgs e)
        {
            // Pass the dialog result a status
            DialogResult = DialogResult.Cancel;
            // Close the dialog
            Close();
        }
    }
}
