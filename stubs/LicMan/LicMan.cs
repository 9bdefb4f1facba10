// Stand-in for LicMan.exe, the outside licence manager. No licence can be activated here: it
// says so in a window and closes, and it activates nothing and writes no licence.
using System.Windows.Forms;

namespace LicMan
{
    static class Program
    {
        static void Main()
        {
            MessageBox.Show("No licence can be activated here.", "LicMan", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
