/*
 * Runs the command line end to end inside the per-test folder that TestFolder creates. Each test
 * writes its inputs with Put, calls Run with switches, and then checks the exit status, the files
 * under in, out and err, and the log text. Across these tests an exit status of 0 goes with
 * success, 1 with a skipped locked file and -1 with an error. One test drives a Job directly so
 * that it can step through a failed delivery and then a retried one.
 */
using System.IO;
using System.Linq;
using System.Threading;
using NUnit.Framework;

namespace ImageProcessing_CL.Tests
{
    /// <summary>
    /// The command line as Program.Main runs it after the licence prompt: new IPHelper(args).Start().
    /// </summary>
    [TestFixture]
    public class CommandLineTests : TestFolder
    {
        /// <summary>
        /// File content that begins with the little-endian TIFF header, so it passes the same
        /// content check as Put's default "%PDF-1.4" content.
        /// </summary>
        private const string Tiff = "II*\0tiff";

        private int Run(params string[] args)
        {
            // The profile "test" (written by TestFolder) and an error folder under Root come ahead
            // of each test's own switches, so every run has both.
            var helper = new IPHelper(new[] { "/config=test", "/err=" + At("err") }.Concat(args).ToArray());
            helper.Start();
            return helper.ExitStatusCode;
        }

        [Test]
        public void OneFileGoesToANamedDestinationAndEachRecordIsALogLine()
        {
            Put("in/scan.pdf");
            Assert.AreEqual(0, Run("/src=" + At("in/scan.pdf"), "/dst=" + At("out/{origname}_done.{origext}"), "/log=" + At("log/run.log")));
            Assert.IsTrue(File.Exists(At("out/scan_done.pdf")));
            string[] lines = File.ReadAllLines(At("log/run.log"));
            Assert.That(lines.Length, Is.GreaterThan(1));
            foreach (string line in lines)
            {
                // Each log record is "[time];#number;EVENT or ERROR;text;configuration;". The last
                // field must be the "test" profile given by /config.
                StringAssert.IsMatch(@"^\[[^\]]+\];#\d+;(EVENT|ERROR);.*;test;$", line);
            }
        }

        [Test]
        public void FolderWithSubfoldersIsMirroredUnderDestination()
        {
            Put("in/a.pdf");
            Put("in/sub/b.tif", Tiff);
            Put("in/notes.txt", "x");
            // notes.txt sits in the source tree, but no copy of it may show up under out.
            Assert.AreEqual(0, Run("/src=" + At("in"), "/dst=" + At("out"), "/subfolders=true"));
            Assert.IsTrue(File.Exists(At("out/a.pdf")));
            Assert.IsTrue(File.Exists(At("out/sub/b.tif")));
            Assert.IsFalse(File.Exists(At("out/notes.txt")));
            // A source folder that doesn't exist gives -1. Its message goes to the /log file and
            // not to the console.
            Assert.AreEqual(-1, Run("/src=" + At("missing"), "/dst=" + At("out"), "/log=" + At("run.log")));
            StringAssert.Contains("The folder doesn’t exist", File.ReadAllText(At("run.log")));
        }

        [Test]
        public void WildcardTakesMatchingFilesAndMirrorsSubfolders()
        {
            Put("in/a.tif", Tiff);
            Put("in/sub/d.tif", Tiff);
            Put("in/b.pdf");
            Assert.AreEqual(0, Run("/src=" + At("in/*.tif"), "/dst=" + At("out"), "/subfolders=true"));
            Assert.IsTrue(File.Exists(At("out/a.tif")));
            Assert.IsTrue(File.Exists(At("out/sub/d.tif")));
            Assert.IsFalse(File.Exists(At("out/b.pdf")));
            // No counter-named copy such as a_1.tif may appear beside the source, so the output
            // goes only to /dst.
            Assert.IsFalse(File.Exists(At("in/a_1.tif")));
        }

        [Test]
        public void ListLinesGoToTheirOwnDestinationOrToDst()
        {
            Put("in/a.tif", Tiff);
            Put("in2/e.tif", Tiff);
            // The list has two lines. The first is "source;destination" and sends e.tif to own.
            // The second holds only a folder, so its files go to /dst.
            string list = Put("list.txt", At("in2/e.tif") + ";" + At("own") + "\n" + At("in") + "\n");
            Assert.AreEqual(0, Run("/src=" + list, "/dst=" + At("out")));
            Assert.IsTrue(File.Exists(At("own/e.tif")));
            Assert.IsTrue(File.Exists(At("out/a.tif")));
            Assert.IsFalse(File.Exists(At("in/a_1.tif")));
        }

        [Test]
        public void SwitchesWorkInUpperCase()
        {
            Put("profiles/upper.ipx", "<Profile />");
            Put("in/sub/d.tif", Tiff);
            // The switch names and the value TRUE are upper case. /CONFIG picks the profile
            // upper.ipx written just before.
            Assert.AreEqual(0, Run("/SRC=" + At("in"), "/DST=" + At("out"), "/CONFIG=upper", "/SUBFOLDERS=TRUE"));
            Assert.IsTrue(File.Exists(At("out/sub/d.tif")));
        }

        [Test]
        public void RetriedDeliveryFindsTheOutputUnderItsExpandedName()
        {
            // A plain file named out blocks the creation of the output folder, so the first
            // delivery fails.
            string blocker = Put("out", "a file where the output folder belongs");
            var job = new Job(At("in"), false, Put("in/a.pdf"), At("out"), "{time}_{origname}.pdf", At("err"), 5, 10, "test", true, true);
            job.ProcessOneStep();
            // After the failed delivery the job stays Processed rather than Finished, so the next
            // step retries delivery only.
            Assert.AreEqual(Job.JobStatus.Processed, job.Status);
            File.Delete(blocker);
            // The pause makes it possible for {time} to expand to a different value at the retry.
            // The count below then shows that the name expanded first is reused and no second file
            // is written.
            Thread.Sleep(20);
            job.ProcessOneStep();
            Assert.AreEqual(Job.JobStatus.Finished, job.Status);
            Assert.AreEqual(1, Directory.GetFiles(At("out"), "*_a.pdf").Length);
        }

        [Test]
        public void OverwriteFalseAddsACounterAndTrueReplaces()
        {
            string source = Put("in/a.pdf", "%PDF-new");
            Put("out/a.pdf", "%PDF-old");
            // With /overwrite=false the existing a.pdf keeps its old content, and the new output
            // gets the counter suffix _1.
            Run("/src=" + source, "/dst=" + At("out"), "/overwrite=false");
            Assert.AreEqual("%PDF-old", File.ReadAllText(At("out/a.pdf")));
            Assert.AreEqual("%PDF-new", File.ReadAllText(At("out/a_1.pdf")));
            // With /overwrite=true the same source replaces a.pdf, and no further counter name
            // (_2) is made.
            Run("/src=" + source, "/dst=" + At("out"), "/overwrite=true");
            Assert.AreEqual("%PDF-new", File.ReadAllText(At("out/a.pdf")));
            Assert.IsFalse(File.Exists(At("out/a_2.pdf")));
        }

        [Test]
        public void DelTrueDeletesTheSourceAfterSuccess()
        {
            string source = Put("in/a.pdf");
            Assert.AreEqual(0, Run("/src=" + source, "/dst=" + At("out"), "/del=true"));
            Assert.IsTrue(File.Exists(At("out/a.pdf")));
            Assert.IsFalse(File.Exists(source));
        }

        [Test]
        public void LockedFileIsSkippedWithALockMarker()
        {
            string source = Put("in/a.pdf");
            // FileShare.None keeps every other opener out of the source while the run goes on, so
            // the program meets a locked file.
            using (new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.AreEqual(1, Run("/src=" + source, "/dst=" + At("out"), "/locked=skip"));
            }
            // With /locked=skip the run ends with 1, leaves a .lock marker next to the source and
            // writes no output.
            Assert.IsTrue(File.Exists(source + ".lock"));
            Assert.IsFalse(File.Exists(At("out/a.pdf")));
        }

        [Test]
        public void ReadOnlyAndRejectedFilesMoveToTheErrorFolderWithANote()
        {
            string readOnly = Put("in/r.pdf");
            // A read-only source and a .png whose content is not an image both end with -1. Each
            // moves to err with a same-named .err note, leaves in, and out is never created.
            File.SetAttributes(readOnly, FileAttributes.ReadOnly);
            Assert.AreEqual(-1, Run("/src=" + readOnly, "/dst=" + At("out")));
            string rejected = Put("in/x.png", "not an image");
            Assert.AreEqual(-1, Run("/src=" + rejected, "/dst=" + At("out")));
            foreach (string name in new[] { "r.pdf", "r.err", "x.png", "x.err" })
            {
                Assert.IsTrue(File.Exists(At("err/" + name)), name);
            }
            Assert.IsFalse(File.Exists(readOnly) || File.Exists(rejected));
            Assert.IsFalse(Directory.Exists(At("out")));
        }

        [Test]
        public void MissingSrcLogsTheInputFormatError()
        {
            // Without /src the run fails with -1 and logs that the input format can't be
            // recognized.
            Assert.AreEqual(-1, Run("/dst=" + At("out"), "/log=" + At("run.log")));
            StringAssert.Contains("The input data format cannot be recognized", File.ReadAllText(At("run.log")));
        }

        [Test]
        public void LangDeWritesGermanRecordsAndIsKeptForLaterRuns()
        {
            // /lang=DE writes the log records in German.
            Run("/src=" + Put("in/a.pdf"), "/dst=" + At("out"), "/log=" + At("run.log"), "/lang=DE");
            StringAssert.Contains("Lizenz ist ungültig.", File.ReadAllText(At("run.log")));
            // The language chosen on the command line is stored. An IPHelper with no arguments
            // reads it back as "2", although TestFolder set it to "0" before the test.
            Assert.AreEqual("2", new IPHelper(new string[0]).UserInterfaceLanguage);
        }
    }
}
