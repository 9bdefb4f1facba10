using Microsoft.Win32;
using ImageProcessing_CL.Properties;

namespace ImageProcessing_CL
{
    /// <summary>
    /// The program's settings under HKCU\ + RegistryKey + AppName, the key that Program and
    /// MainForm open directly as well.
    /// </summary>
    internal static class RegistryHandler
    {
        internal static string GetValue(string name, object defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Resources.RegistryKey + Resources.AppName))
            {
                return key.GetValue(name, defaultValue).ToString();
            }
        }

        internal static void SetValue(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Resources.RegistryKey + Resources.AppName))
            {
                key.SetValue(name, value);
            }
        }
    }
}
