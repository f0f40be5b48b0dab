using System;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// EULA notice form interaction logic
    /// </summary>
    public partial class EULANoticeForm : Form
    {
        /// <summary>
        /// Construct EULA notice form
        /// </summary>
        public EULANoticeForm()
        {
            InitializeComponent();
            // Starts as No, so reading the result before either button is pressed counts as a
            // decline.
            DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Decline button click Event
        /// </summary>
        /// <param name="sender">Decline button</param>
        /// <param name="e">Event arguments</param>
        private void Decline_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it with that result.
            DialogResult = DialogResult.No;
        }

        /// <summary>
        /// Accept button click Event
        /// </summary>
        /// <param name="sender">Accept button</param>
        /// <param name="e">Event arguments</param>
        private void Accept_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
