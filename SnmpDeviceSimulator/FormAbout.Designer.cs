namespace Solderex.Tools.SnmpDeviceSimulator
{
    partial class FormAbout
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
            this.PictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.LabelTitle = new System.Windows.Forms.Label();
            this.LabelCopyright = new System.Windows.Forms.Label();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.richTextBoxAbout = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureBoxLogo
            // 
            this.PictureBoxLogo.Image = global::Solderex.Tools.SnmpDeviceSimulator.Properties.Resources.logo1;
            this.PictureBoxLogo.Location = new System.Drawing.Point(8, 8);
            this.PictureBoxLogo.Name = "PictureBoxLogo";
            this.PictureBoxLogo.Size = new System.Drawing.Size(88, 56);
            this.PictureBoxLogo.TabIndex = 0;
            this.PictureBoxLogo.TabStop = false;
            // 
            // LabelTitle
            // 
            this.LabelTitle.Location = new System.Drawing.Point(104, 16);
            this.LabelTitle.Name = "LabelTitle";
            this.LabelTitle.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.LabelTitle.Size = new System.Drawing.Size(160, 24);
            this.LabelTitle.TabIndex = 1;
            this.LabelTitle.Text = "SNMP Device Simulator";
            this.LabelTitle.UseMnemonic = false;
            // 
            // LabelCopyright
            // 
            this.LabelCopyright.Location = new System.Drawing.Point(104, 56);
            this.LabelCopyright.Name = "LabelCopyright";
            this.LabelCopyright.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.LabelCopyright.Size = new System.Drawing.Size(160, 16);
            this.LabelCopyright.TabIndex = 2;
            this.LabelCopyright.Text = "Copyright © Solderex 2008";
            this.LabelCopyright.UseMnemonic = false;
            // 
            // ButtonOK
            // 
            this.ButtonOK.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ButtonOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ButtonOK.Location = new System.Drawing.Point(88, 216);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(75, 20);
            this.ButtonOK.TabIndex = 3;
            this.ButtonOK.Text = "Close";
            // 
            // richTextBoxAbout
            // 
            this.richTextBoxAbout.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxAbout.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.richTextBoxAbout.Location = new System.Drawing.Point(8, 72);
            this.richTextBoxAbout.Name = "richTextBoxAbout";
            this.richTextBoxAbout.ReadOnly = true;
            this.richTextBoxAbout.Size = new System.Drawing.Size(248, 128);
            this.richTextBoxAbout.TabIndex = 4;
            this.richTextBoxAbout.Text = "";
            this.richTextBoxAbout.TextChanged += new System.EventHandler(this.richTextBoxAbout_TextChanged);
            // 
            // FormAbout
            // 
            this.AcceptButton = this.ButtonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(262, 243);
            this.Controls.Add(this.richTextBoxAbout);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.LabelCopyright);
            this.Controls.Add(this.LabelTitle);
            this.Controls.Add(this.PictureBoxLogo);
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About";
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxLogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox PictureBoxLogo;
        private System.Windows.Forms.Label LabelTitle;
        private System.Windows.Forms.Label LabelCopyright;
        private System.Windows.Forms.Button ButtonOK;
        private System.Windows.Forms.RichTextBox richTextBoxAbout;
    }
}
