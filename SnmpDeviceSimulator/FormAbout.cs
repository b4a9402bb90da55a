/*
 * Shows the About box; its contents come from InitializeComponent, called once when the window is
 * constructed.
 */
using System;
using System.Windows.Forms;

namespace Solderex.Tools.SnmpDeviceSimulator
{
    /// <summary>
    /// The About box.
    /// </summary>
    public partial class FormAbout : Form
    {
        public FormAbout()
        {
            InitializeComponent();
        }

        private void richTextBoxAbout_TextChanged(object sender, EventArgs e)
        {
        }
    }
}
