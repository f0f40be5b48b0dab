using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fenvalor.Application.RWAdmin.Navigation
{
    partial class NewRWACNoticeForm
    {

        public ListBox Features_Listbox;
        private System.ComponentModel.IContainer components = null;
        private Button OK_Btn;
        public Button Download_Btn;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Features_Listbox = new System.Windows.Forms.ListBox();
            this.OK_Btn = new System.Windows.Forms.Button();
            this.Download_Btn = new System.Windows.Forms.Button();
            this.SuspendLayout();

            //Features_Listbox
            //
            this.Features_Listbox.FormattingEnabled = true;
            this.Features_Listbox.HorizontalScrollbar = true;
            this.Features_Listbox.Location = new System.Drawing.Point(9, 11);
            this.Features_Listbox.Name = "Features_Listbox";
            this.Features_Listbox.SelectionMode = SelectionMode.None;
            this.Features_Listbox.Size = new System.Drawing.Size(811, 420);
            this.Features_Listbox.TabIndex = 0;
            this.Features_Listbox.TabStop = false;
            //
            //OK_Btn
            //
            OK_Btn.Location = new System.Drawing.Point(678, 447);
            OK_Btn.Name = "OK_Btn";
            OK_Btn.Size = new System.Drawing.Size(136, 29);
            OK_Btn.TabIndex = 1;
            OK_Btn.Text = "OK";
            OK_Btn.UseVisualStyleBackColor = true;
            OK_Btn.Click += new System.EventHandler(this.OK_Btn_Click);
            //
            //Download_Btn
            //
            Download_Btn.Enabled = false;
            Download_Btn.Location = new System.Drawing.Point(519, 447);
            Download_Btn.Name = "Download_Btn";
            Download_Btn.Size = new System.Drawing.Size(136, 29);
            Download_Btn.TabIndex = 0;
            Download_Btn.Text = "Download Now";
            Download_Btn.UseVisualStyleBackColor = true;
            Download_Btn.Visible = false;
            Download_Btn.Click += new System.EventHandler(this.Download_Btn_Click);

            //
            // NewRWACNoticeForm

            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(826, 497);
            this.Controls.Add(Download_Btn);
            this.Controls.Add(OK_Btn);
            this.Controls.Add(Features_Listbox);
            this.Name = "NewRWACNoticeForm";
            this.Text = "RWAC Update Available";
            this.ResumeLayout(false);

        }
    }
}
