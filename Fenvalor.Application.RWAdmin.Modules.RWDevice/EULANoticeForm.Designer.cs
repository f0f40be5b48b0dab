namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    partial class EULANoticeForm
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
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.Accept = new System.Windows.Forms.Button();
            this.Decline = new System.Windows.Forms.Button();
            this.License_ListBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // Accept
            // 
            this.Accept.Location = new System.Drawing.Point(769, 402);
            this.Accept.Name = "Accept";
            this.Accept.Size = new System.Drawing.Size(117, 30);
            this.Accept.TabIndex = 1;
            this.Accept.Text = "Accept";
            this.Accept.UseVisualStyleBackColor = true;
            this.Accept.Click += new System.EventHandler(this.Accept_Click);
            // 
            // Decline
            // 
            this.Decline.Location = new System.Drawing.Point(637, 402);
            this.Decline.Name = "Decline";
            this.Decline.Size = new System.Drawing.Size(117, 30);
            this.Decline.TabIndex = 0;
            this.Decline.Text = "Decline";
            this.Decline.UseVisualStyleBackColor = true;
            this.Decline.Click += new System.EventHandler(this.Decline_Click);
            // 
            // License_ListBox
            // 
            this.License_ListBox.FormattingEnabled = true;
            this.License_ListBox.HorizontalScrollbar = true;
            this.License_ListBox.Location = new System.Drawing.Point(10, 10);
            this.License_ListBox.Name = "License_ListBox";
            this.License_ListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.License_ListBox.Size = new System.Drawing.Size(871, 368);
            this.License_ListBox.TabIndex = 3;
            // 
            // EULANoticeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(898, 444);
            this.Controls.Add(this.License_ListBox);
            this.Controls.Add(this.Decline);
            this.Controls.Add(this.Accept);
            this.Name = "EULANoticeForm";
            this.Text = "End User License Agreement";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button Accept;
        private System.Windows.Forms.Button Decline;
        public System.Windows.Forms.ListBox License_ListBox;
    }
}
