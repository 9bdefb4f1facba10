/*
 * Opens MainForm in this process under a virtual display and checks it against the files and
 * settings it shares with the command line. The tests cover the help tab built from
 * CLParameters.xml, the XML reader that tab uses, and the round trip of settings from the window
 * through the registry to IPHelper and back. They also check that Activate starts the licence
 * manager, that the texts follow the UI culture, and that the single-instance lock keeps a second
 * program out. Controls are reached by their designer names through Find.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ImageProcessingLibrary;
using NUnit.Framework;

namespace ImageProcessing_CL.Tests
{
    /// <summary>
    /// The window as Program.Main opens it, under the display of xvfb-run.
    /// </summary>
    [TestFixture]
    public class MainFormTests : TestFolder
    {
        /// <summary>
        /// The folder of the built program, where CLParameters.xml, LicMan.exe and
        /// ImageProcessing_CL.exe are looked for.
        /// </summary>
        private static readonly string ProgramFolder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

        [TestFixtureSetUp]
        public void CreateProfilesFolder()
        {
            // Program.Main does this before it opens the window.
            Program.CreateDefaultProfile();
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Controls.Find with true searches nested containers too. Single throws when the name
            // matches no control or more than one, so a renamed control fails the test here.
            return (T)form.Controls.Find(name, true).Single();
        }

        [Test]
        public void HelpTabListsTheSwitchesAndSamplesOfCLParameters()
        {
            XElement parameters = XDocument.Load(Path.Combine(ProgramFolder, "CLParameters.xml")).Root;
            // The constructor argument selects the tab that opens first; 1 is expected to be the
            // help tab.
            using (var form = new MainForm(1))
            {
                Assert.AreEqual(1, Find<TabControl>(form, "tabControl_CL").SelectedIndex);
                // The first column must list the ParameterEN attributes in file order, one row per
                // PARAMETER element.
                CollectionAssert.AreEqual(
                    parameters.Elements("PARAMETER").Select(element => (string)element.Attribute("ParameterEN")),
                    Find<DataGridView>(form, "dgvParameters").Rows.Cast<DataGridViewRow>().Select(row => row.Cells[0].Value));
                Assert.AreEqual(parameters.Elements("SAMPLES").Count(), Find<DataGridView>(form, "dgvSamples").Rows.Count);
            }
        }

        [Test]
        public void HelpFileWithACommentIsReadAndABrokenOneKeepsItsError()
        {
            var xml = new XML();
            // A comment node inside the root must not stop the parameters from being read.
            // DictParameters maps each ParameterEN to its DescriptionEN.
            xml.ReadXml(Put("comment.xml", "<CLPARAMETERS><!-- switches --><PARAMETER ParameterEN=\"/src=\" DescriptionEN=\"Source\" /></CLPARAMETERS>"));
            Assert.AreEqual("Source", xml.DictParameters["/src="]);
            var broken = new XML();
            // An unclosed root gives ResultCode Error and keeps a non-empty error text instead of
            // throwing.
            broken.ReadXml(Put("broken.xml", "<CLPARAMETERS>"));
            Assert.AreEqual(XML.enumResultCode.Error, broken.ResultCode);
            Assert.IsNotEmpty(broken.error);
        }

        [Test]
        public void SettingsStoredAtCloseAreReadBackByTheWindowAndTheCommandLine()
        {
            string errors = At("errors");
            using (var form = new MainForm(0))
            {
                form.Show();
                Find<IPBatchControl>(form, "ipBatchControl1").CurrentProfile = "tests-w1";
                Find<ComboBox>(form, "cmbLanguage").SelectedIndex = 2;
                Find<TextBox>(form, "txtErrorsFolder").Text = errors;
                form.Location = new Point(40, 60);
                // Closing the window stores the profile, the language index, the error folder and
                // the position. The code below reads them back twice, first with an IPHelper that
                // has no arguments and then with a new window.
                form.Close();
            }
            var helper = new IPHelper(new string[0]);
            Assert.AreEqual("tests-w1", helper.Profile);
            Assert.AreEqual("2", helper.UserInterfaceLanguage);
            Assert.AreEqual(errors, helper.ErrorsFolder);
            using (var form = new MainForm(0))
            {
                form.Show();
                Assert.AreEqual("tests-w1", Find<IPBatchControl>(form, "ipBatchControl1").CurrentProfile);
                Assert.AreEqual(2, Find<ComboBox>(form, "cmbLanguage").SelectedIndex);
                Assert.AreEqual(new Point(40, 60), form.Location);
                form.Close();
            }
        }

        /// <summary>Mono names every managed process mono-sgen, so LicMan is found by its command line.</summary>
        private static int[] LicManProcesses()
        {
            string licMan = Path.Combine(ProgramFolder, "LicMan.exe");
            // cmdline holds a process's arguments separated by NUL characters. Contains matches
            // the full LicMan.exe path anywhere among them, and the name of each matching folder
            // is parsed as the process id.
            return Directory.GetDirectories("/proc").Where(folder => File.Exists(Path.Combine(folder, "cmdline"))
                && File.ReadAllText(Path.Combine(folder, "cmdline")).Contains(licMan)).Select(folder => int.Parse(Path.GetFileName(folder))).ToArray();
        }

        [Test]
        public void ActivateStartsTheLicenceManagerFromTheProgramFolder()
        {
            // Licence manager processes that were already running are noted first, so that only
            // the process started by the click is counted.
            int[] running = LicManProcesses();
            using (var form = new MainForm(2))
            {
                form.Show();
                Find<Button>(form, "button_Activate").PerformClick();
                form.Close();
            }
            int[] started = new int[0];
            // Polls for up to about 10 seconds (100 × 100 ms) until a new licence manager process
            // appears.
            for (int i = 0; i < 100 && started.Length == 0; i++)
            {
                Thread.Sleep(100);
                started = LicManProcesses().Except(running).ToArray();
            }
            Assert.AreEqual(1, started.Length);
            // The process is killed because it would otherwise stay open waiting for its OK
            // button.
            Process.GetProcessById(started[0]).Kill();
        }

        [Test]
        public void GermanCultureShowsGermanTexts()
        {
            // TestFolder's teardown restores the thread's culture, so the German UI culture stays
            // within this test.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            using (var form = new MainForm(0))
            {
                Assert.AreEqual("Einstellungen", Find<TabPage>(form, "tabPage1").Text);
            }
        }

        [Test]
        public void SecondInstanceTimesOutWhileTheFirstRuns()
        {
            // With a timeout of 0 this makes one attempt and throws at once if the lock is taken.
            // Here it takes the lock so that the program started below finds it held.
            using (new SingleGlobalInstance(0))
            {
                // /help, as Program.Main takes it: the "running" warning, then nothing more.
                using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramFolder, "ImageProcessing_CL.exe") + "\" /help") { UseShellExecute = false }))
                {
                    // Waits up to 20 seconds for the visible warning window with exactly this
                    // title and presses Return in it to dismiss it.
                    Process.Start("timeout", "20 xdotool search --sync --onlyvisible --name ^4IP$ key --window %1 Return").WaitForExit();
                    // After the warning is dismissed the program must exit within 5 seconds. It is
                    // killed first so that a failure leaves no process running.
                    bool exited = program.WaitForExit(5000);
                    if (!exited)
                    {
                        program.Kill();
                    }
                    Assert.IsTrue(exited);
                }
                // While the lock is held, a second holder in this process waits 200 ms and then
                // gets TimeoutException.
                Assert.Throws<TimeoutException>(() => new SingleGlobalInstance(200));
            }
            // Once the lock is disposed it can be taken again at once.
            new SingleGlobalInstance(0).Dispose();
        }
    }
}
