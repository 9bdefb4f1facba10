using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ImageProcessing_CL
{
    /// <summary>
    /// Keeps a form's position under HKCU\keyName as name + "Left" and name + "Top". Until a
    /// position was saved, LoadPosition leaves the form where it opens.
    /// </summary>
    internal static class WindowsPosition
    {
        internal static void SavePosition(string keyName, string name, Form form)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                key.SetValue(name + "Left", form.Left);
                key.SetValue(name + "Top", form.Top);
            }
        }

        internal static void LoadPosition(string keyName, string name, Form form)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                object left = key.GetValue(name + "Left");
                object top = key.GetValue(name + "Top");
                if (left != null && top != null)
                {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Location = new Point((int)left, (int)top);
                }
            }
        }
    }
}
