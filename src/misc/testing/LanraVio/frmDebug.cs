/*
 * Shows where debug output goes, using Setup's logspath and debugfile as set at construction.
 */
using System.Windows.Forms;

namespace LanraVio
{
    public partial class frmDebug : Form
    {
        public frmDebug()
        {
            InitializeComponent();
            lblDebug.Text = "Debug output is now being written to:\r\n" + Setup.logspath + "\\" + Setup.debugfile;
        }
    }
}
