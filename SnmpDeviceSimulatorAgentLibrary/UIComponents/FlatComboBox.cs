using System.Windows.Forms;

namespace Solderex.Tools.UIComponents
{
	/// <summary>
	/// A ComboBox drawn flat.
	/// </summary>
	public class FlatComboBox : ComboBox
	{
		/// <summary>
		/// Only the flat style differs from a plain ComboBox.
		/// </summary>
		public FlatComboBox()
		{
			FlatStyle = FlatStyle.Flat;
		}
	}
}
