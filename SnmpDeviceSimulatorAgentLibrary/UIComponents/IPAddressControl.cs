/*
 * Lets the user type an IPv4 address in four text boxes of up to three characters each, separated
 * by dot labels, and reads or writes it as one dotted string through Text.
 */
using System.Windows.Forms;

namespace Solderex.Tools.UIComponents
{
	/// <summary>
	/// An IPv4 address typed in four octet fields; its Text joins them with '.', so an empty control reads "...".
	/// </summary>
	public class IPAddressControl : UserControl
	{
		private TextBox[] Octets = new TextBox[4];

		public IPAddressControl()
		{
			// With DockStyle.Left the control added last ends up leftmost, so adding from octet 3
			// down puts octet 0 first and a dot before every octet but the first.
			for (int i = Octets.Length - 1; i >= 0; i--)
			{
				Octets[i] = new TextBox();
				Octets[i].BorderStyle = BorderStyle.None;
				Octets[i].MaxLength = 3;
				Octets[i].TextAlign = HorizontalAlignment.Center;
				Octets[i].Width = 24;
				Octets[i].Dock = DockStyle.Left;
				Controls.Add(Octets[i]);
				if (i > 0)
				{
					Label dot = new Label();
					dot.Text = ".";
					dot.Width = 6;
					dot.Dock = DockStyle.Left;
					Controls.Add(dot);
				}
			}
		}

		public override string Text
		{
			get { return string.Join(".", new string[] { Octets[0].Text, Octets[1].Text, Octets[2].Text, Octets[3].Text }); }
			set
			{
				// Missing parts blank the remaining fields and parts past the fourth are dropped;
				// "10.1" fills 10, 1, "", "". Digits and ranges are not checked.
				string[] parts = (value ?? "").Split('.');
				for (int i = 0; i < Octets.Length; i++)
					Octets[i].Text = i < parts.Length ? parts[i] : "";
			}
		}

		public bool ReadOnly
		{
			get { return Octets[0].ReadOnly; }
			set
			{
				foreach (TextBox octet in Octets)
					octet.ReadOnly = value;
			}
		}
	}
}
