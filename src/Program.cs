/*
 * Starts the application either as a window or as a command-line batch run. The UI culture is
 * chosen from the registry and the system culture, and a default profile is created when none
 * named default exists. Without arguments MainForm(0) opens, and a help switch or unrecognized
 * parameter opens MainForm(1). Otherwise IPHelper parses the arguments; if the named profile file
 * exists and the license check passes or the user accepts, its Start runs and its status becomes
 * the exit code. Both window paths run inside SingleGlobalInstance and show a warning when it
 * times out.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ImageProcessingLibrary;
using System.IO;
using System.Linq;

namespace ImageProcessing_CL
{
    static class Program
    {
        /// <summary>
        /// Returns profile names, the .ipx file names without extension in the top level of the
        /// profile folder; a missing folder gives an empty list.
        /// </summary>
        internal static List<string> ListProfiles
        {
            get
            {
                List<string> profiles = new List<string> { };
                var profilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent);
                if (Directory.Exists(profilesPath))
                {
                    foreach (var item in Directory.GetFiles(profilesPath, "*.ipx", SearchOption.TopDirectoryOnly))
                    {
                        try
                        {
                            profiles.Add(Path.GetFileNameWithoutExtension(item));
                        }
                        catch
                        {

                        }
                    }
                }
                return profiles;
            }
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            #region Читаем язык интерфейса
            // Registry value 2 forces German and 1 forces English. Any other value, including the
            // default 0, follows the system UI culture, so de-AT gives de-DE and fr-FR gives
            // en-US.
            var language = 0;
            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKey + Properties.Resources.AppName))
            {
                language = Convert.ToInt32(registryKey.GetValue("language", "0"));
            }
            var lang = CultureInfo.CurrentUICulture.Name;

            if (language == 2 || (language != 2 && language != 1 && lang.Substring(0, 2) == "de"))
            {
                SetLanguage("de-DE");
            }
            else
            {
                SetLanguage("en-US");
            }
            #endregion

            // Compares names exactly, so a profile saved as Default does not count as default.
            if (!ProfileIsExist("default"))
            {
                CreateDefaultProfile();
            }

            var arguments = Environment.GetCommandLineArgs();

            if (arguments.Length > 1)
            {
                foreach (var item in arguments.Skip(1)) // element 0 is the program itself
                {
                    // Any help switch or any argument failing CheckParameters opens the window
                    // instead of a batch run and returns, so later arguments are not checked.
                    if (item.ToLower().Contains("/help") || item.Contains("/?") || !CheckParameters(item))
                    {
                        try
                        {
                            using (new SingleGlobalInstance(0)) //по умолчанию - показывается основное окно
                            {

                                Application.Run(new MainForm(1));
                                return;
                            }
                        }
                        catch (TimeoutException)
                        {
                            MessageBox.Show(Properties.Resources.mesProcessIsRunning, Properties.Resources.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }
                IPHelper helper = new IPHelper(arguments);
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent, helper.Profile + ".ipx")))
                {
                    if (IsLicenseExist(ref helper) || MessageBox.Show(Properties.Resources.mesLicenseIsInvalid, AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        helper.Start();
                        // Codes from -1 to 1 pass through; anything else, for example 2 or -5,
                        // becomes -1.
                        Environment.ExitCode = (helper.ExitStatusCode >= -1 && helper.ExitStatusCode <= 1) ? helper.ExitStatusCode : -1;
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.ProfileNotExist + ": \"" + helper.Profile + "\"", AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                try
                {
                    using (new SingleGlobalInstance(0)) //по умолчанию - показывается основное окно
                    {
                        Application.Run(new MainForm(0));
                    }
                }
                catch (TimeoutException)
                {
                    MessageBox.Show(Properties.Resources.mesProcessIsRunning, Properties.Resources.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        private static bool IsLicenseExist(ref IPHelper helper)
        {
            if (SysInfo.CheckInfo("4IP"))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Text without a slash, such as a bare path, is accepted. Text with a slash must contain
        /// one of the known switches anywhere. "/src:C:\in" and "/delete" pass, the latter because
        /// it contains "/del", while "/foo" fails.
        /// </summary>
        private static bool CheckParameters(string arg)
        {
            arg = arg.ToLower();
            string[] parameters =
            {
                "/src", "/dst", "/err", "/lang", "/log", "/subfolders", "/locked", "/del", "/config", "/overwrite", "/?", "/help"
            };
            if (arg.Contains("/"))
            {
                bool flag = false;
                foreach (var item in parameters)
                {
                    if (arg.Contains(item))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag == false)
                {
                    return false;
                }

            }
            return true;
        }

        private static string AppName = Properties.Resources.AppName;
        private static Mutex mutex = null;
        /// <summary>
        /// Creates or opens a global mutex named after the application and returns true when it
        /// already existed. If creation throws, firstInstance stays false and the result is also
        /// true. The mutex is held in a static field.
        /// </summary>
        public static bool FindProcess()
        {
            bool firstInstance = false;
            try
            {
                mutex = new Mutex(true, @"Global\" + Properties.Resources.AppName, out firstInstance);
            }
            catch { }
            return !firstInstance;
        }
        /// <summary>
        /// Sets both the culture and the UI culture of the current thread, so resource strings and
        /// formatting follow the chosen language.
        /// </summary>
        private static void SetLanguage(string lang)
        {
            var culture = new CultureInfo(lang);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        private static bool ProfileIsExist(string name)
        {
            foreach (var item in GetProfiles())
            {
                if (item == name)
                {
                    return true;
                }
            }
            return false;
        }

        internal static string[] GetProfiles()
        {
            return ListProfiles.ToArray();
        }

        /// <summary>
        /// Makes sure the profile folder exists, then has IPBatchControl write the default profile
        /// there; errors from either step are swallowed, so the caller gets no sign of failure.
        /// </summary>
        internal static void CreateDefaultProfile()
        {
            var profilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent);
            if (!Directory.Exists(profilesPath))
            {
                try
                {
                    Directory.CreateDirectory(profilesPath);
                }
                catch
                {
                }
            }


            IPBatchControl ipBatchControl = new IPBatchControl()
            {
                ProfilesFolder = profilesPath
            };
            try
            {
                ipBatchControl.CreateDefaultProfile();
            }
            catch
            {
            }
        }
    }
}
