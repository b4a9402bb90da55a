/*
 * Modal editor for one value string with an optional weight and hexadecimal flag. The caller sets
 * Value, Weight, Probabilistic, Hexa and MayBeHexa, calls GetValue, and on OK reads the properties
 * back. While the hex checkbox is disabled, leaving the text box runs a numeric check that shows
 * an error icon and disables Accept on bad input; entering the box enables Accept again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Solderex.Tools.SnmpDeviceSimulator.UI
{
	/// <summary>
	/// Summary description for FormValueEdition.
	/// </summary>
	public class FormValueEdition : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button ButtonAccept;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.ErrorProvider ErrorProviderValue;
		private System.Windows.Forms.NumericUpDown NumericUpDownWeight;
      private System.Windows.Forms.CheckBox CheckBoxHexa;
      private System.Windows.Forms.TextBox TextBoxValue;
      private System.Windows.Forms.Label LabelWeight;
      private System.Windows.Forms.Label LabelValue;
      private System.Windows.Forms.Panel PanelOIDValue;

      /// <summary>
      /// Empty text gives false; Char.IsDigit also accepts Unicode digits outside 0-9, which the
      /// later UInt64.Parse turns away with an exception.
      /// </summary>
      public static bool IsAIntString(string num)
      {
         if (num.Length == 0)
            return false;
         foreach (char c in num)
            if (!System.Char.IsDigit(c))
               return false;
         return true;
      }

      /// <summary>
      /// Blocks until Accept (OK) or Cancel closes the dialog.
      /// </summary>
      public DialogResult GetValue()
      {
         PanelOIDValue.Visible = true;
         return ShowDialog();
      }

      public string Value
      {
         get { return TextBoxValue.Text; }
         set { TextBoxValue.Text = value; }
      }

      /// <summary>
      /// The NumericUpDown keeps its default 0 to 100 range, so setting a value outside it throws.
      /// </summary>
      public int Weight
      {
         get { return (int) NumericUpDownWeight.Value; }
         set { NumericUpDownWeight.Value = (decimal)value; }
      }

      /// <summary>
      /// Only greys the weight box; Weight still returns its value.
      /// </summary>
      public bool Probabilistic
      {
         get { return NumericUpDownWeight.Enabled; }
         set { NumericUpDownWeight.Enabled = value; }
      }

      public bool Hexa
      {
         get { return CheckBoxHexa.Checked; }
         set
         {
            CheckBoxHexa.Checked = value;
            CheckBoxHexa.Checked = Hexa;
         }
      }

      /// <summary>
      /// This enabled state, not Hexa's checked state, picks the path in TextBoxValue_Validating.
      /// </summary>
      public bool MayBeHexa
      {
         get { return CheckBoxHexa.Enabled; }
         set
         {
            CheckBoxHexa.Enabled = value;
            CheckBoxHexa.Enabled = MayBeHexa;
         }
      }

      public FormValueEdition()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
         this.ButtonAccept = new System.Windows.Forms.Button();
         this.ButtonCancel = new System.Windows.Forms.Button();
         this.ErrorProviderValue = new System.Windows.Forms.ErrorProvider();
         this.PanelOIDValue = new System.Windows.Forms.Panel();
         this.NumericUpDownWeight = new System.Windows.Forms.NumericUpDown();
         this.CheckBoxHexa = new System.Windows.Forms.CheckBox();
         this.TextBoxValue = new System.Windows.Forms.TextBox();
         this.LabelWeight = new System.Windows.Forms.Label();
         this.LabelValue = new System.Windows.Forms.Label();
         this.PanelOIDValue.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownWeight)).BeginInit();
         this.SuspendLayout();
         // 
         // ButtonAccept
         // 
         this.ButtonAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.ButtonAccept.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
         this.ButtonAccept.Location = new System.Drawing.Point(84, 64);
         this.ButtonAccept.Name = "ButtonAccept";
         this.ButtonAccept.Size = new System.Drawing.Size(75, 20);
         this.ButtonAccept.TabIndex = 2;
         this.ButtonAccept.Text = "Accept";
         // 
         // ButtonCancel
         // 
         this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
         this.ButtonCancel.Location = new System.Drawing.Point(180, 64);
         this.ButtonCancel.Name = "ButtonCancel";
         this.ButtonCancel.Size = new System.Drawing.Size(75, 20);
         this.ButtonCancel.TabIndex = 3;
         this.ButtonCancel.Text = "Cancel";
         // 
         // errorProviderValue
         // 
         this.ErrorProviderValue.ContainerControl = this;
         // 
         // PanelOIDValue
         // 
         this.PanelOIDValue.Controls.Add(this.NumericUpDownWeight);
         this.PanelOIDValue.Controls.Add(this.CheckBoxHexa);
         this.PanelOIDValue.Controls.Add(this.TextBoxValue);
         this.PanelOIDValue.Controls.Add(this.LabelWeight);
         this.PanelOIDValue.Controls.Add(this.LabelValue);
         this.PanelOIDValue.Dock = System.Windows.Forms.DockStyle.Top;
         this.PanelOIDValue.Location = new System.Drawing.Point(0, 0);
         this.PanelOIDValue.Name = "PanelOIDValue";
         this.PanelOIDValue.Size = new System.Drawing.Size(338, 48);
         this.PanelOIDValue.TabIndex = 0;
         // 
         // NumericUpDownWeight
         // 
         this.NumericUpDownWeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.NumericUpDownWeight.Location = new System.Drawing.Point(200, 24);
         this.NumericUpDownWeight.Name = "NumericUpDownWeight";
         this.NumericUpDownWeight.Size = new System.Drawing.Size(64, 20);
         this.NumericUpDownWeight.TabIndex = 8;
         // 
         // CheckBoxHexa
         // 
         this.CheckBoxHexa.Location = new System.Drawing.Point(272, 24);
         this.CheckBoxHexa.Name = "CheckBoxHexa";
         this.CheckBoxHexa.Size = new System.Drawing.Size(56, 16);
         this.CheckBoxHexa.TabIndex = 9;
         this.CheckBoxHexa.Text = "Hexa";
         // 
         // TextBoxValue
         // 
         this.TextBoxValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.TextBoxValue.Location = new System.Drawing.Point(16, 24);
         this.TextBoxValue.Name = "TextBoxValue";
         this.TextBoxValue.Size = new System.Drawing.Size(176, 20);
         this.TextBoxValue.TabIndex = 7;
         this.TextBoxValue.Text = "";
         this.TextBoxValue.Validating += new System.ComponentModel.CancelEventHandler(this.TextBoxValue_Validating);
         this.TextBoxValue.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBoxValue_KeyUp);
         this.TextBoxValue.Enter += new System.EventHandler(this.TextBoxValue_Enter);
         // 
         // LabelWeight
         // 
         this.LabelWeight.Location = new System.Drawing.Point(200, 8);
         this.LabelWeight.Name = "LabelWeight";
         this.LabelWeight.Size = new System.Drawing.Size(48, 16);
         this.LabelWeight.TabIndex = 6;
         this.LabelWeight.Text = "Weight";
         // 
         // LabelValue
         // 
         this.LabelValue.Location = new System.Drawing.Point(16, 8);
         this.LabelValue.Name = "LabelValue";
         this.LabelValue.Size = new System.Drawing.Size(48, 16);
         this.LabelValue.TabIndex = 5;
         this.LabelValue.Text = "Value";
         // 
         // FormValueEdition
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.ClientSize = new System.Drawing.Size(338, 98);
         this.Controls.Add(this.PanelOIDValue);
         this.Controls.Add(this.ButtonCancel);
         this.Controls.Add(this.ButtonAccept);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "FormValueEdition";
         this.ShowInTaskbar = false;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Text = "FormValueEdition";
         this.Load += new System.EventHandler(this.FormValueEdition_Load);
         this.PanelOIDValue.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.NumericUpDownWeight)).EndInit();
         this.ResumeLayout(false);
      }
		#endregion

      private void FormValueEdition_Load(object sender, System.EventArgs e)
      {
         ErrorProviderValue.SetIconAlignment(TextBoxValue, ErrorIconAlignment.MiddleLeft);
      }

      /// <summary>
      /// Example: "123" passes and clears the error; "12a" fails the digit test;
      /// "99999999999999999999" passes it but overflows UInt64.Parse, and that exception's message
      /// is shown beside the box.
      /// </summary>
      private void TextBoxValue_Validating(object sender, System.ComponentModel.CancelEventArgs e)
      {
         // While hex is possible no check is made and any earlier error is cleared.
         if (CheckBoxHexa.Enabled == false)
         {
            try
            {
               if (!IsAIntString(TextBoxValue.Text))
                  throw new System.Exception("Please insert a valid numeric input.");

               ulong nValue = System.UInt64.Parse(TextBoxValue.Text);
               if (nValue >= 0)
               {
                  ErrorProviderValue.SetError(TextBoxValue, "");
                  ButtonAccept.Enabled = true;
               }
               else
               {
                  ErrorProviderValue.SetError(TextBoxValue, "Please enter a value > 0");
                  ButtonAccept.Enabled = false;
               }
            }
            catch (System.Exception ex)
            {
               ButtonAccept.Enabled = false;
               ErrorProviderValue.SetError(TextBoxValue, ex.Message);
            }
         }
         else
            ErrorProviderValue.SetError(TextBoxValue, "");

      }

      /// <summary>
      /// Lets the user retry after a failed check; the text is checked again when focus leaves the
      /// box.
      /// </summary>
      private void TextBoxValue_Enter(object sender, System.EventArgs e)
      {
         ButtonAccept.Enabled = true;
      }

      private void TextBoxValue_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
      {
      }
   }
}
