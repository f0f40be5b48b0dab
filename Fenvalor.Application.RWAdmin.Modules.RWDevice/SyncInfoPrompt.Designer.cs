namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    partial class SyncInfoPrompt
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.IPAddr = new System.Windows.Forms.Label();
            this.RWName = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.ResourceName = new System.Windows.Forms.TextBox();
            this.ResourcePW = new System.Windows.Forms.TextBox();
            this.Accept = new System.Windows.Forms.Button();
            this.Warning = new System.Windows.Forms.Label();
            this.Skip = new System.Windows.Forms.Button();
            this.SkipLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // IPAddr
            // 
            this.IPAddr.AutoSize = true;
            this.IPAddr.CausesValidation = false;
            this.IPAddr.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IPAddr.Location = new System.Drawing.Point(11, 11);
            this.IPAddr.Name = "IPAddr";
            this.IPAddr.Size = new System.Drawing.Size(92, 26);
            this.IPAddr.TabIndex = 0;
            this.IPAddr.Text = "IP Addr";
            // 
            // RWName
            // 
            this.RWName.AutoSize = true;
            this.RWName.CausesValidation = false;
            this.RWName.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RWName.Location = new System.Drawing.Point(12, 50);
            this.RWName.Name = "RWName";
            this.RWName.Size = new System.Drawing.Size(121, 26);
            this.RWName.TabIndex = 0;
            this.RWName.Text = "RW Name";
            // 
            // NameLabel
            // 
            this.NameLabel.Location = new System.Drawing.Point(20, 96);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(112, 25);
            this.NameLabel.TabIndex = 1;
            this.NameLabel.Text = "Resource Name:";
            this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.Location = new System.Drawing.Point(21, 132);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(112, 25);
            this.PasswordLabel.TabIndex = 2;
            this.PasswordLabel.Text = "Resource Password:";
            this.PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ResourceName
            // 
            this.ResourceName.Location = new System.Drawing.Point(159, 101);
            this.ResourceName.Name = "ResourceName";
            this.ResourceName.Size = new System.Drawing.Size(261, 20);
            this.ResourceName.TabIndex = 3;
            // 
            // ResourcePW
            // 
            this.ResourcePW.Location = new System.Drawing.Point(159, 135);
            this.ResourcePW.Name = "ResourcePW";
            this.ResourcePW.PasswordChar = '*';
            this.ResourcePW.Size = new System.Drawing.Size(261, 20);
            this.ResourcePW.TabIndex = 4;
            // 
            // Accept
            // 
            this.Accept.Location = new System.Drawing.Point(159, 176);
            this.Accept.Name = "Accept";
            this.Accept.Size = new System.Drawing.Size(75, 23);
            this.Accept.TabIndex = 5;
            this.Accept.Text = "Accept";
            this.Accept.UseVisualStyleBackColor = true;
            this.Accept.Click += new System.EventHandler(this.Accept_Click);
            // 
            // Warning
            // 
            this.Warning.AutoSize = true;
            this.Warning.CausesValidation = false;
            this.Warning.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Warning.ForeColor = System.Drawing.Color.Red;
            this.Warning.Location = new System.Drawing.Point(219, 11);
            this.Warning.Name = "Warning";
            this.Warning.Size = new System.Drawing.Size(315, 16);
            this.Warning.TabIndex = 6;
            this.Warning.Text = "Not found in CSV File, please enter manually";
            this.Warning.Visible = false;
            // 
            // Skip
            // 
            this.Skip.Location = new System.Drawing.Point(249, 176);
            this.Skip.Name = "Skip";
            this.Skip.Size = new System.Drawing.Size(75, 23);
            this.Skip.TabIndex = 7;
            this.Skip.Text = "Skip";
            this.Skip.UseVisualStyleBackColor = true;
            this.Skip.Click += new System.EventHandler(this.Skip_Click);
            // 
            // SkipLabel
            // 
            this.SkipLabel.Location = new System.Drawing.Point(330, 176);
            this.SkipLabel.Name = "SkipLabel";
            this.SkipLabel.Size = new System.Drawing.Size(225, 50);
            this.SkipLabel.TabIndex = 8;
            this.SkipLabel.Text = "Skipping implies User will set these values at a later time.  Sync mode cannot wo" +
    "rk without a Room Resource association.";
            // 
            // SyncInfoPrompt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(559, 218);
            this.ControlBox = false;
            this.Controls.Add(this.SkipLabel);
            this.Controls.Add(this.Skip);
            this.Controls.Add(this.Warning);
            this.Controls.Add(this.Accept);
            this.Controls.Add(this.ResourcePW);
            this.Controls.Add(this.ResourceName);
            this.Controls.Add(this.PasswordLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.RWName);
            this.Controls.Add(this.IPAddr);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SyncInfoPrompt";
            this.Text = "Enter Room Resource Information";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Label IPAddr;
        public System.Windows.Forms.Label RWName;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.Label PasswordLabel;
        public System.Windows.Forms.TextBox ResourceName;
        public System.Windows.Forms.TextBox ResourcePW;
        private System.Windows.Forms.Button Accept;
        public System.Windows.Forms.Label Warning;
        private System.Windows.Forms.Button Skip;
        private System.Windows.Forms.Label SkipLabel;
    }
}
