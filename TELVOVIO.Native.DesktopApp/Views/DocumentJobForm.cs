using System.Windows.Forms;

namespace TELVOVIO.Native.DesktopApp.Views
{
    /// <summary>
    /// The layout the job views share: the logo, a status label, a progress bar, a red error label
    /// and a Quit button.
    /// </summary>
    public partial class DocumentJobForm : Form
    {
        public DocumentJobForm()
        {
            InitializeComponent();
        }
    }
}
