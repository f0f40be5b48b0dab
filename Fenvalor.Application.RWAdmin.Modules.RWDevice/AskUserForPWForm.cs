/*
 * A plain WinForms dialog built in code: the caller sets the read-only IP and name boxes and the
 * two status labels, shows it modally, and reads the masked password box only when the result is
 * OK.
 */
using System;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// Asks the user for a device's root password. The caller fills ip, RWName and tryof and reads
    /// password when the dialog ends with OK; success shows why the last try failed.
    /// </summary>
    public class AskUserForPWForm : Form
    {
        public TextBox ip = new TextBox { ReadOnly = true, Width = 200 };
        public TextBox RWName = new TextBox { ReadOnly = true, Width = 200 };
        public TextBox password = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        public Label tryof = new Label { AutoSize = true };
        public Label success = new Label { AutoSize = true };

        public AskUserForPWForm()
        {
            Text = "Device password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // OK carries no DialogResult of its own; OK_Click sets it, and AcceptButton lets Enter
            // do the same.
            Button ok = new Button { Text = "OK" };
            ok.Click += OK_Click;
            // Cancel and Escape close the dialog through DialogResult.Cancel alone, with no
            // handler.
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            AcceptButton = ok;
            CancelButton = cancel;

            // With two columns, the controls fill cells left to right in the order they are added,
            // so each caption sits beside its box, tryof and success share a row, and the two
            // buttons share the last row.
            TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = "IP address", AutoSize = true });
            layout.Controls.Add(ip);
            layout.Controls.Add(new Label { Text = "Name", AutoSize = true });
            layout.Controls.Add(RWName);
            layout.Controls.Add(new Label { Text = "Password", AutoSize = true });
            layout.Controls.Add(password);
            layout.Controls.Add(tryof);
            layout.Controls.Add(success);
            layout.Controls.Add(ok);
            layout.Controls.Add(cancel);
            Controls.Add(layout);
        }

        private void OK_Click(object sender, EventArgs e)
        {
            // The result must be set before closing, since it is what the caller checks.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
