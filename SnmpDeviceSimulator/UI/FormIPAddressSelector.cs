/*
 * Modal dialog that collects target addresses, the SNMP versions and a community string. The
 * caller fills the checkbox list through Show, which blocks until the dialog closes, then reads
 * GetIPAddresses, GetSNMPVersion and Community. Two radio buttons pick the mode, either one typed
 * address or the checked list entries, and ButtonAccept_Click validates the active mode before
 * returning OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Solderex.Tools.UIComponents;

namespace Solderex.Tools.SnmpDeviceSimulator.UI
{
	/// <summary>
	/// Summary description for FormIPAddressSelector.
	/// </summary>
	public class FormIPAddressSelector : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton RadioButtonIPAddress;
		private System.Windows.Forms.RadioButton RadioButtonManualSelection;
		private System.Windows.Forms.ListView ListViewIPAddresses;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.Button ButtonAccept;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox V2checkBox;
		private System.Windows.Forms.CheckBox V1checkBox;
		private UIComponents.IPAddressControl AddressControlSingleIP;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TextBoxCommunity;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FormIPAddressSelector()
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ListViewIPAddresses = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.RadioButtonManualSelection = new System.Windows.Forms.RadioButton();
            this.AddressControlSingleIP = new Solderex.Tools.UIComponents.IPAddressControl();
            this.RadioButtonIPAddress = new System.Windows.Forms.RadioButton();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonAccept = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.V2checkBox = new System.Windows.Forms.CheckBox();
            this.V1checkBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TextBoxCommunity = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ListViewIPAddresses);
            this.groupBox1.Controls.Add(this.RadioButtonManualSelection);
            this.groupBox1.Controls.Add(this.AddressControlSingleIP);
            this.groupBox1.Controls.Add(this.RadioButtonIPAddress);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(272, 200);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ListViewIPAddresses
            // 
            this.ListViewIPAddresses.AllowColumnReorder = true;
            this.ListViewIPAddresses.AllowDrop = true;
            this.ListViewIPAddresses.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ListViewIPAddresses.CheckBoxes = true;
            this.ListViewIPAddresses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3});
            this.ListViewIPAddresses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.ListViewIPAddresses.Location = new System.Drawing.Point(24, 64);
            this.ListViewIPAddresses.Name = "ListViewIPAddresses";
            this.ListViewIPAddresses.Size = new System.Drawing.Size(224, 128);
            this.ListViewIPAddresses.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.ListViewIPAddresses.TabIndex = 3;
            this.ListViewIPAddresses.UseCompatibleStateImageBehavior = false;
            this.ListViewIPAddresses.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "IP Address";
            this.columnHeader3.Width = 142;
            // 
            // RadioButtonManualSelection
            // 
            this.RadioButtonManualSelection.Checked = true;
            this.RadioButtonManualSelection.Location = new System.Drawing.Point(8, 48);
            this.RadioButtonManualSelection.Name = "RadioButtonManualSelection";
            this.RadioButtonManualSelection.Size = new System.Drawing.Size(120, 16);
            this.RadioButtonManualSelection.TabIndex = 2;
            this.RadioButtonManualSelection.TabStop = true;
            this.RadioButtonManualSelection.Text = "Manual Selection";
            // 
            // RadioButtonIPAddress
            // 
            this.RadioButtonIPAddress.Location = new System.Drawing.Point(8, 18);
            this.RadioButtonIPAddress.Name = "RadioButtonIPAddress";
            this.RadioButtonIPAddress.Size = new System.Drawing.Size(104, 16);
            this.RadioButtonIPAddress.TabIndex = 0;
            this.RadioButtonIPAddress.Text = "IP Address";
            this.RadioButtonIPAddress.CheckedChanged += new System.EventHandler(this.RadioButtonIPAddress_CheckedChanged);
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ButtonCancel.Location = new System.Drawing.Point(147, 256);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(75, 20);
            this.ButtonCancel.TabIndex = 8;
            this.ButtonCancel.Text = "Cancel";
            // 
            // ButtonAccept
            // 
            this.ButtonAccept.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ButtonAccept.Location = new System.Drawing.Point(51, 256);
            this.ButtonAccept.Name = "ButtonAccept";
            this.ButtonAccept.Size = new System.Drawing.Size(75, 20);
            this.ButtonAccept.TabIndex = 7;
            this.ButtonAccept.Text = "Accept";
            this.ButtonAccept.Click += new System.EventHandler(this.ButtonAccept_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 208);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "SNMP Version:";
            // 
            // V2checkBox
            // 
            this.V2checkBox.Checked = true;
            this.V2checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.V2checkBox.Location = new System.Drawing.Point(152, 208);
            this.V2checkBox.Name = "V2checkBox";
            this.V2checkBox.Size = new System.Drawing.Size(40, 14);
            this.V2checkBox.TabIndex = 5;
            this.V2checkBox.Text = "V2";
            // 
            // V1checkBox
            // 
            this.V1checkBox.Checked = true;
            this.V1checkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.V1checkBox.Location = new System.Drawing.Point(104, 208);
            this.V1checkBox.Name = "V1checkBox";
            this.V1checkBox.Size = new System.Drawing.Size(40, 14);
            this.V1checkBox.TabIndex = 4;
            this.V1checkBox.Text = "V1";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 226);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 8;
            this.label1.Text = "Community:";
            // 
            // TextBoxCommunity
            // 
            this.TextBoxCommunity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TextBoxCommunity.Location = new System.Drawing.Point(64, 224);
            this.TextBoxCommunity.Name = "TextBoxCommunity";
            this.TextBoxCommunity.Size = new System.Drawing.Size(200, 20);
            this.TextBoxCommunity.TabIndex = 6;
            this.TextBoxCommunity.Text = "public";
            // 
            // AddressControlSingleIP
            // 
            this.AddressControlSingleIP.BackColor = System.Drawing.SystemColors.Window;
            this.AddressControlSingleIP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.AddressControlSingleIP.Enabled = false;
            this.AddressControlSingleIP.Location = new System.Drawing.Point(112, 16);
            this.AddressControlSingleIP.Name = "AddressControlSingleIP";
            this.AddressControlSingleIP.ReadOnly = false;
            this.AddressControlSingleIP.Size = new System.Drawing.Size(120, 20);
            this.AddressControlSingleIP.TabIndex = 1;
            // 
            // FormIPAddressSelector
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(272, 280);
            this.Controls.Add(this.TextBoxCommunity);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.V2checkBox);
            this.Controls.Add(this.V1checkBox);
            this.Controls.Add(this.ButtonCancel);
            this.Controls.Add(this.ButtonAccept);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormIPAddressSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SNMP Device Settings";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		public string Community
		{
			get { return TextBoxCommunity.Text; }
		}

		/// <summary>
		/// Index 0 holds the V1 box and index 1 the V2 box; both start checked, and both may be
		/// unchecked.
		/// </summary>
		public bool[] GetSNMPVersion()
		{
			bool[] versions = new bool[2];
			versions[0] = V1checkBox.Checked;
			versions[1] = V2checkBox.Checked;
			return versions;
		}

		/// <summary>
		/// Manual mode yields the first-column text of each checked item; otherwise the result has
		/// exactly one entry, the address control's text.
		/// </summary>
		public ArrayList GetIPAddresses()
		{
			ArrayList addresses = new ArrayList();
			if (RadioButtonManualSelection.Checked)
			{
				foreach (ListViewItem it in ListViewIPAddresses.Items)
					if (it.Checked)
						addresses.Add(it.SubItems[0].Text);
			}
			else
				addresses.Add(AddressControlSingleIP.Text);
			return addresses;
		}

		/// <summary>
		/// The list is rebuilt on each call, dropping earlier checks, and its descending sort means
		/// display order need not match input order.
		/// </summary>
		public DialogResult Show(System.Collections.Generic.List<string> IPAddresses)
		{
			ListViewIPAddresses.Items.Clear();
			foreach (string ip in IPAddresses)
				ListViewIPAddresses.Items.Add(ip);
			return ShowDialog();
		}

		/// <summary>
		/// Only the single-address radio raises this, but both buttons share a group box, so one
		/// change covers both states.
		/// </summary>
		private void RadioButtonIPAddress_CheckedChanged(object sender, System.EventArgs e)
		{
			AddressControlSingleIP.Enabled = RadioButtonIPAddress.Checked;
			ListViewIPAddresses.Enabled = RadioButtonManualSelection.Checked;
		}

		/// <summary>
		/// ButtonAccept has no DialogResult of its own, so each early return keeps the dialog open.
		/// </summary>
		private void ButtonAccept_Click(object sender, System.EventArgs e)
		{
			// A single-mode text exactly three characters long gets the enter-an-address prompt
			// before any lookup.
			if (RadioButtonIPAddress.Checked)
			{
				//the address control don't wnat to return a valid address
				if (AddressControlSingleIP.Text.Length == 3)
				{
					MessageBox.Show("Please enter an IP Address", "Enter an IP Address");
					return;
				}
				if (!IsValidHostName(AddressControlSingleIP.Text))
				{
					MessageBox.Show("Please enter a valid IP Address", "Enter a valid IP Address");
					return;
				}
			}
			else
			{
				if (ListViewIPAddresses.CheckedItems.Count == 0)
				{
					MessageBox.Show("Please select at least one IP Address", "Enter an IP Address");
					return;
				}
			}

			DialogResult = DialogResult.OK; // Return OK if we are here
		}


		public static bool IsValidHostName(string aHostName)
		{
			try
			{
				System.Net.IPAddress address;
				if (System.Net.IPAddress.TryParse(aHostName, out address))
					return true;	// an address needs no (reverse) lookup
				System.Net.Dns.GetHostEntry(aHostName);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
