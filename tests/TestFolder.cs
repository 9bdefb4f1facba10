using System;
using System.Globalization;
using System.IO;
using System.Threading;
using NUnit.Framework;

namespace ImageProcessing_CL.Tests
{
    /// <summary>
    /// Gives each test a temporary folder holding the profile "test", English messages and the
    /// system-language setting, and restores the thread's culture afterwards.
    /// </summary>
    public abstract class TestFolder
    {
        protected string Root;
        private CultureInfo culture, uiCulture;

        [SetUp]
        public void CreateFolder()
        {
            culture = Thread.CurrentThread.CurrentCulture;
            uiCulture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            RegistryHandler.SetValue("language", "0");
            Root = Path.Combine(Path.GetTempPath(), "ipcl-" + Guid.NewGuid().ToString("N"));
            JobsDispatcher.ProfilesFolder = Path.Combine(Root, "profiles");
            Put("profiles/test.ipx", "<Profile />");
        }

        [TearDown]
        public void DeleteFolder()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }

        /// <summary>Writes a file under Root (a PDF by default) and returns its full path.</summary>
        protected string Put(string relative, string content = "%PDF-1.4")
        {
            string path = At(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        protected string At(string relative)
        {
            return Path.Combine(Root, relative);
        }
    }
}
