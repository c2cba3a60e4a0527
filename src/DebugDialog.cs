/*
 * Debug settings form whose OK button also answers the Enter key.
 */
using System.Windows.Forms;

namespace QUADG
{
    public partial class DebugDialog : Form
    {
        public DebugDialog()
        {
            InitializeComponent();
            AcceptButton = btn_OK; btn_OK.Focus();
        }

    }
}
