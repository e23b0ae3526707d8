using System.Windows.Forms;

namespace ADRF6720
{
    /// <summary>
    /// The synthesizer window. Main builds it, sizes it and keeps it hidden.
    /// </summary>
    public class SynthForm : Form
    {
    }
}
