namespace Fenvalor.Application.RWAdmin.Navigation
{
    partial class NewRWACNoticeForm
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
            this.Features_Listbox = new System.Windows.Forms.ListBox();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Download_Btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Features_Listbox
            // 
            this.Features_Listbox.FormattingEnabled = true;
            this.Features_Listbox.HorizontalScrollbar = true;
            this.Features_Listbox.Location = new System.Drawing.Point(9, 11);
            this.Features_Listbox.Name = "Features_Listbox";
            this.Features_Listbox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.Features_Listbox.Size = new System.Drawing.Size(811, 420);
            this.Features_Listbox.TabIndex = 0;
            this.Features_Listbox.TabStop = false;
            // 
            // OK_Btn
            // 
            this.OK_Btn.Location = new System.Drawing.Point(678, 447);
            this.OK_Btn.Name = "OK_Btn";
            this.OK_Btn.Size = new System.Drawing.Size(136, 29);
            this.OK_Btn.TabIndex = 1;
            this.OK_Btn.Text = "OK";
            this.OK_Btn.UseVisualStyleBackColor = true;
            this.OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            // 
            // Download_Btn
            // 
            this.Download_Btn.Enabled = false;
            this.Download_Btn.Location = new System.Drawing.Point(519, 447);
            this.Download_Btn.Name = "Download_Btn";
            this.Download_Btn.Size = new System.Drawing.Size(136, 29);
            this.Download_Btn.TabIndex = 0;
            this.Download_Btn.Text = "Download Now";
            this.Download_Btn.UseVisualStyleBackColor = true;
            this.Download_Btn.Visible = false;
            this.Download_Btn.Click += new System.EventHandler(this.Download_Btn_Click);
            // 
            // NewRWACNoticeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(826, 497);
            this.Controls.Add(this.Download_Btn);
            this.Controls.Add(this.OK_Btn);
            this.Controls.Add(this.Features_Listbox);
            this.Name = "NewRWACNoticeForm";
            this.Text = "RWAC Update Available";
            this.ResumeLayout(false);

        }

        #endregion
        public System.Windows.Forms.ListBox Features_Listbox;
        private System.Windows.Forms.Button OK_Btn;
        public System.Windows.Forms.Button Download_Btn;

    }
}
