/*
 * Collects image-processing jobs from a source path, wildcard or list file, and runs them one step
 * at a time until none remain. CreateJobs turns the arguments into Job objects through AddJobs and
 * AddFilesToList, then merges them into the jobs dictionary keyed by file path. Start must come
 * after that: it initializes the imaging library, loads the last job ID from the registry and
 * enters the ProcessJobs loop. The loop takes ready jobs from GetNextJob, retries failed ones
 * after their wait time, and on completion copies each job's records into errors, deletes its temp
 * folder and removes it. ExitStatusCode gathers the outcome, and the job ID is saved back to the
 * registry on exit.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using ImageProcessingLibrary;

namespace ImageProcessing_CL
{
    public class JobsDispatcher
    {
        /// <summary>
        /// Handed unchanged to every Job created in AddJobs and AddFilesToList.
        /// </summary>
        internal bool Unlock { get; set; }

        private int _numThreads;
        /// <summary>
        /// Never reports less than one: a stored 0 or -3 both read back as 1.
        /// </summary>
        public int numThreads
        {
            get
            {
                return _numThreads > 0 ? _numThreads : 1;
            }

            set
            {
                _numThreads = value;
            }
        }
        public bool IsProcessing = true;

        /// <summary>
        /// Stays 0 unless ProcessJobs merges in a finished job's code or sets -1 on failure;
        /// CreateJobs and AddFilesToList also set -1 when their input cannot be read.
        /// </summary>
        public int ExitStatusCode;

        /// <summary>
        /// Appends one record while holding the errors lock, so writers on different threads cannot
        /// interleave; the timestamp is the local time of the call. Callers here pass 1 with
        /// "ERROR" and 2 with "EVENT".
        /// </summary>
        private void AddRecordToLog(int typeMessage, string errorKeyword, string shortText, string inFile, string profile, 
            string errorMessage, string action, string endFolder)
        {
            lock (errors)
            {
                var rec = new ErrorRecord()
                {
                    TypeMessage = typeMessage,
                    DateTime = DateTime.Now.ToString(),
                    ErrorKeyword = errorKeyword,
                    InFilePath = inFile,
                    Profile = profile,
                    ShortText = shortText,
                    ErrorMessage = errorMessage,
                    Action = action,
                    EndFolderPath = endFolder
                };
                errors.Add(rec);
            }
        }

        // Dictionary to access currently active tasks and status information
        private Dictionary<string, Job> jobs = new Dictionary<string, Job>();
        public Dictionary<string, int> counters = new Dictionary<string, int>();
        /// <summary>
        /// Log of error and event records; AddRecordToLog and AddError add to it only while holding
        /// its lock.
        /// </summary>
        public List<ErrorRecord> errors = new List<ErrorRecord>();

        /// <summary>
        /// Checked at the top of each ProcessJobs iteration; when true the loop ends before taking
        /// another job.
        /// </summary>
        private bool shouldStop;

        public bool GetShouldStop { get { return shouldStop; } }

        /// <summary>
        /// Returns the first job in dictionary order that is not running, still has attempts left,
        /// and either has never run or has an AllowedStartTime that has passed. The job is stamped
        /// with the current ProcessID.Id and marked Working while the lock is still held, so a
        /// second caller cannot pick it. Null means nothing is ready now, even if jobs are still
        /// waiting.
        /// </summary>
        internal Job GetNextJob()
        {
            lock (jobs)
            {
                foreach (Job job in jobs.Values)
                {
                    if (!job.Working && ((job.CountAttempts > 0 && job.AllowedStartTime <= DateTime.Now) || (job.CountAttempts == 0)) && job.CountAttempts < job.MaxAttempts)
                    {
                        job.Id = ProcessID.Id;
                        job.Working = true;
                        return job;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Removes by FilePath, the same key CreateJobs uses when adding.
        /// </summary>
        internal void RemoveJob(Job job)
        {
            lock (jobs)
            {
                jobs.Remove(job.FilePath);
            }
        }



        #region Process Files

        /// <summary>
        /// Profiles are looked up here as &lt;name&gt;.ipx; Program builds the same folder path on
        /// its own.
        /// </summary>
        public static string ProfilesFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent);

        /// <summary>
        /// The library init must run before any VSImageProcessing instance is used; a failure to
        /// start the debug log is swallowed, so processing still runs.
        /// </summary>
        private static void InitVSImageProcessing()
        {
            VSImageProcessing.Init("4IP");
            try
            {
                Log2.Common.LogFileEx.Init("debug_log2");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loads the named profile from ProfilesFolder, sets the PDF creator and producer fields,
        /// and converts inPath to outPath. Returns true only when ProcessFile completes. Otherwise
        /// it returns false, and err holds the exception message or, when the .ipx file is absent,
        /// the missing profile path. The numeric arrays returned by ProcessFile are discarded.
        /// </summary>
        internal static bool ImageProcess(string inPath, string outPath, string profileName, out string err)
        {
            err = "";
            var ipxPath = Path.Combine(ProfilesFolder, profileName + ".ipx");
            if (File.Exists(ipxPath))
            {
                var ip = new VSImageProcessing();
                ip.FromXmlFile(ipxPath);
                ip.PdfCreator = ip.PdfProducer = Properties.Resources.AppName + " - www.vendor-site.example";
                int[] intArray;
                float[] floatArray;

                try
                {
                    ip.ProcessFile(inPath, outPath, out intArray, out floatArray);
                    return true;
                }
                catch (Exception e)
                {
                    err = e.Message;
                }
            }
            else
            {
                err = Properties.Resources.ProfileNotExist + ":" + ipxPath;
            }

            return false;

        }

        // ---------------- Process START --------------------

        public void Start()
        {
            // Library init and reading LastJobID (1 when the value is absent) must come before
            // ProcessJobs, because GetNextJob stamps jobs with ProcessID.Id. CreateJobs should be
            // called first, since ProcessJobs stops after one pass if the dictionary is empty.
            InitVSImageProcessing();

            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKey + Properties.Resources.AppName))
            {
                ProcessID.Id = Convert.ToInt32(registryKey.GetValue("LastJobID",1));
            }

            CollectFiles();
        }
        // ------------------Обработка и работа с файловой системой



        private void CollectFiles()
        {
            ProcessJobs();
        }

        /// <summary>
        /// A source file name of "*.*" is reduced to its folder, so that folder is scanned with the
        /// default filters. Any extension other than .txt goes straight to AddJobs. A .txt source
        /// is a list file: each non-blank line is either a source path, which gets the default
        /// destination, or "source;destination". Errors while reading the list are logged and set
        /// ExitStatusCode to -1, but jobs gathered before the failure are still merged.
        /// </summary>
        internal void CreateJobs(string sourceFilePath, string destinationFilePath, string profile, bool processSubfolders,
            string errorFolder, bool delInFile, bool skipLockedFile)
        {
            var inputPath = sourceFilePath;

            if (Path.GetFileName(sourceFilePath) == "*.*")
            {
                inputPath = Path.GetDirectoryName(inputPath);
            }

            var outputFolder = destinationFilePath;

            // Each job gets five attempts with 10 seconds between them; ProcessJobs applies
            // WaitingTime through AddSeconds.
            var maxAttempts = 5;
            var waitingTime = 10;

            var addJobs = new List<Job>();
            string ext = string.Empty;

            try
            {
                ext = Path.GetExtension(inputPath);
            }
            catch
            {
                // After this error ext stays empty, so the path still reaches AddJobs and is
                // treated as a folder.
                AddRecordToLog(1, "ERROR", "", "", profile, Properties.Resources.invalidCharactersInSRC, Properties.Resources.CLStopped, "");
                ExitStatusCode = -1;
            }
            if (ext.ToUpper() == "" || ext.ToUpper() != ".TXT")
            {
                AddJobs(ref addJobs, ext, destinationFilePath, outputFolder, processSubfolders, inputPath,
                    delInFile, errorFolder, maxAttempts, waitingTime, profile, skipLockedFile);
            }
            else if (ext.ToUpper() == ".TXT")
            {
                if (File.Exists(inputPath))
                {
                    try
                    {
                        foreach (string line in File.ReadLines(inputPath))
                        {
                            if (!string.IsNullOrWhiteSpace(line))
                            {
                                if (line.Contains(";"))
                                {
                                    var array = line.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                    inputPath = array[0].Trim();
                                    // "a.pdf;D:\out" sends the job to D:\out; for "a.pdf;" the
                                    // split leaves one entry, so destinationFilePath is used.
                                    outputFolder = array.Length > 1 ? array[1].Trim() : destinationFilePath;
                                    ext = Path.GetExtension(inputPath);
                                    // The per-line destination is passed as both dst and
                                    // outputFolder, so AddJobs can read it either as a folder or
                                    // as a target file name.
                                    AddJobs(ref addJobs, ext, outputFolder, outputFolder, processSubfolders, inputPath,
                                delInFile, errorFolder, maxAttempts, waitingTime, profile, skipLockedFile);
                                }
                                else
                                {
                                    ext = Path.GetExtension(line);
                                    AddJobs(ref addJobs, ext, destinationFilePath, destinationFilePath, processSubfolders, line,
                                delInFile, errorFolder, maxAttempts, waitingTime, profile, skipLockedFile);
                                }
                            }
                        }
                    }
                    catch
                    {
                        AddRecordToLog(1, "ERROR", "", "", profile, Properties.Resources.ParameterSRC, Properties.Resources.CLStopped, "");
                        ExitStatusCode = -1;
                    }
                }
                else
                {
                    AddRecordToLog(1, "ERROR", "", "", profile, Properties.Resources.FileNotExist + ": " + inputPath, Properties.Resources.CLStopped, "");
                    ExitStatusCode = -1;
                }
            }
            else
            {
                AddRecordToLog(1, "ERROR", "", "", profile, Properties.Resources.ParameterSRC, Properties.Resources.CLStopped, "");
                ExitStatusCode = -1;
            }

            // A path already in the dictionary is not added twice. Instead, the existing job's
            // error and attempt count are cleared and it is set back to Collected, so it runs
            // again with a fresh set of attempts.
            foreach (var item in addJobs)
            {
                lock (jobs)
                {
                    try
                    {
                        jobs.Add(item.FilePath, item);
                    }
                    catch(ArgumentException)
                    {
                        jobs[item.FilePath].Error = "";
                        jobs[item.FilePath].CountAttempts = 0;
                        jobs[item.FilePath].Status = Job.JobStatus.Collected;
                    }
                }
            }
        }

        /// <summary>
        /// The ".{origext}" entry lets a destination written as name.{origext} count as a file
        /// name; filters holds the patterns used to scan a source folder.
        /// </summary>
        internal static List<string> allowedExts = new List<string>{ ".pdf", ".tif", ".tiff", ".jpg", ".png", ".{origext}" }; 
        internal string[] filters = new string[] {"*.pdf", "*.tif", "*.tiff", "*.jpg", "*.png"};

        /// <summary>
        /// Handles one source entry. A path with no wildcard and an extension in allowedExts
        /// becomes a single job. A path with no extension, or one containing * or ?, is expanded
        /// through AddFilesToList once per filter. Any other extension, such as .doc, adds nothing.
        /// </summary>
        private void AddJobs(ref List<Job> tempListFiles, string ext, string dst, string outputFolder,
            bool processSubfolders, string inputPath, bool delInFile, string errorFolder, int maxAttempts, int waitingTime, 
            string profile, bool skipLockedFile)
        {
            string newName = string.Empty;
            bool isWildcard = false;

            if (inputPath.Contains("*") || inputPath.Contains("?"))
            {
                isWildcard = true;
            }

            if (allowedExts.Contains(ext.ToLower()) && !isWildcard)
            {
                // Empty dst writes beside the source. A dst ending in an allowed extension or
                // .{origext} gives the output folder and, unless it holds a wildcard, the new file
                // name; anything else is taken as the folder. Example: dst D:\out\r.pdf gives
                // folder D:\out and name r.pdf.
                if (string.IsNullOrWhiteSpace(dst))
                {
                    outputFolder = Path.GetDirectoryName(inputPath);
                }
                else
                {
                    if (allowedExts.Contains(Path.GetExtension(dst).ToLower()) || Path.GetExtension(dst).ToUpper() == ".{ORIGEXT}")
                    {
                        outputFolder = Path.GetDirectoryName(dst);
                        if (!dst.Contains("*") && !dst.Contains("?"))
                        {
                            newName = Path.GetFileName(dst);
                        }
                    }
                    else
                    {
                        outputFolder = dst;
                    }
                }

                // A companion file named <source>.lock, for example a.pdf.lock beside a.pdf,
                // causes the source to be skipped with a logged entry instead of queued.
                if (!File.Exists(Path.Combine(Path.GetDirectoryName(inputPath), Path.GetFileName(inputPath) + ".lock")))
                {
                    // The first argument is the source's folder when its extension is allowed,
                    // otherwise the path as given.
                    var job = new Job(allowedExts.Contains(Path.GetExtension(inputPath).ToLower()) ? Path.GetDirectoryName(inputPath) : inputPath,
                        delInFile, inputPath,
                        outputFolder, newName, errorFolder,
                        maxAttempts, waitingTime, profile, Unlock, skipLockedFile);
                    try
                    {
                        tempListFiles.Add(job);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    AddRecordToLog(1, "ERROR", Properties.Resources.LockIsExist, inputPath, profile, "",
                    Properties.Resources.FileIsSkipped, "");
                    return;
                }

            }
            // в вводных данных либо указанна дирректория, либо папка с файлами
            else if (ext.ToUpper() == "" || isWildcard == true)
            {
                // An output path with an extension is split into folder and file name, and every
                // matched file is given that name.
                if (!String.IsNullOrWhiteSpace(Path.GetExtension(outputFolder)))
                {
                    newName = Path.GetFileName(outputFolder);
                    outputFolder = Path.GetDirectoryName(outputFolder);
                }
                var currentFilters = filters;
                if (isWildcard)
                {
                    // For C:\in\*.jpg the only filter becomes *.jpg, and AddFilesToList searches
                    // C:\in.
                    currentFilters = new string[] { Path.GetFileName(inputPath) };
                }
                foreach (var filter in currentFilters)
                {
                    AddFilesToList(ref tempListFiles, inputPath, filter, delInFile, outputFolder, processSubfolders, errorFolder, maxAttempts, waitingTime, profile,
                        skipLockedFile, isWildcard, newName);
                }
            }
        }
        /// <summary>
        /// Lists matching files and creates one job per file that has no .lock companion. A failed
        /// search, such as a missing folder, is logged with FolderNotExist, sets ExitStatusCode to
        /// -1 and adds nothing.
        /// </summary>
        private void AddFilesToList(ref List<Job> list, string inFolder, string filter, bool delInFile,
            string outFolder, bool processSubfolders, string errorFolder, int maxAttempts, int waitingTime, string profile, 
            bool skipLockedFile, bool isWildcard, string newFileName)
        {

            string[] files = null;
            string searchFolder = isWildcard ? Path.GetDirectoryName(inFolder) : inFolder;
            // Add all files matching the filter to the list
            try
            {
                files = Directory.GetFiles(searchFolder, filter, processSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            }
            catch
            {
                AddRecordToLog(1, "ERROR", "", Path.Combine(searchFolder, filter), profile,
                    Properties.Resources.FolderNotExist, "", "");
                ExitStatusCode = -1;
            }
            if (files != null)
            {
                foreach (string file in files)
                {
                    // Without an output folder, each result is written beside its source. With
                    // subfolders, the search folder is swapped for the output folder to mirror the
                    // tree: search C:\in, output D:\out and file C:\in\a\b.pdf give
                    // D:\out\a\b.pdf, whose folder D:\out\a is used.
                    string dstFolder = outFolder;
                    if (string.IsNullOrWhiteSpace(outFolder))
                    {
                        dstFolder = Path.GetDirectoryName(file);
                    }
                    else
                    {
                        if (processSubfolders)
                        {
                            dstFolder = Path.GetDirectoryName(file.Replace(searchFolder, dstFolder));
                        }
                    }
                    if (!File.Exists(Path.Combine(Path.GetDirectoryName(file), Path.GetFileName(file) + ".lock")))
                    {
                        // inFolder is passed as given, so for a wildcard it is the full pattern,
                        // such as C:\in\*.jpg.
                        var job = new Job(inFolder, delInFile, file,
                        dstFolder, newFileName, errorFolder,
                        maxAttempts, waitingTime, profile, Unlock, skipLockedFile);
                        try
                        {
                            list.Add(job);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        AddRecordToLog(1, "ERROR", Properties.Resources.LockIsExist, file, profile, "",
                        Properties.Resources.FileIsSkipped, "");
                    }
                }
            }
        }

        /// <summary>
        /// Runs one job step per iteration until shouldStop is set or the dictionary is empty. When
        /// no job is ready, the loop repeats at once, polling GetNextJob until a waiting job's
        /// start time passes. After the loop, the current ProcessID.Id is written back as LastJobID
        /// for the next Start.
        /// </summary>
        private void ProcessJobs()
        {
            while (true)
            {
                if (shouldStop)
                    break;

                var job = GetNextJob();

                //If the queue is empty, there is nothing to do.
                if (job == null)
                {

                }
                else
                {
                    // ProcessOneStep advances the job and updates its Status, CountAttempts and
                    // Error, which the branches below read.
                    job.ProcessOneStep();
                    if (job.Status == Job.JobStatus.Stopped)
                    {
                        ExitStatusCode = -1;
                    }

                    if (job.Status == Job.JobStatus.Stopped || job.Status == Job.JobStatus.Finished)//Complete file processing
                    {
                        // Merges the job's code into the overall code. A -1 from the job always
                        // wins; otherwise an overall 0 takes the job's code, and a non-zero
                        // overall is kept. Example: overall 0 and job 1 give 1; overall 1 and job
                        // 0 stay 1.
                        ExitStatusCode = job.ExitStatusCode == -1 ? -1 : ExitStatusCode == 0 ? job.ExitStatusCode : ExitStatusCode;
                        AddError(job, false);//we pass the flag that there is no need to add an error message from the job

                        DeleteFolder(job);
                        //Delete the file from the job list
                        RemoveJob(job);
                    }
                    //When the number of attempts to process is exceeded
                    else if (job.CountAttempts >= job.MaxAttempts)
                    {
                        // Running out of attempts counts as failure; the job's last Error is added
                        // only if it is non-blank, along with any records the job collected.
                        ExitStatusCode = -1;

                        if (!string.IsNullOrWhiteSpace(job.Error))
                        {
                            AddError(job, true);//we transfer the flag that you need to add an error description from the job
                        }

                        DeleteFolder(job);
                        //Delete the file from the job list
                        RemoveJob(job);
                    }

                    // If job should be continued later, set the defined wait time
                    else if (job.CountAttempts < job.MaxAttempts)
                    {
                        // Sets the next allowed start WaitingTime seconds ahead, so with the
                        // defaults a failed job is retried 10 seconds later.
                        jobs[job.FilePath].AllowedStartTime = DateTime.Now.AddSeconds(job.WaitingTime);
                        jobs[job.FilePath].CountAttempts = job.CountAttempts;
                    }
                    // Clearing Working makes a job that is still queued visible to GetNextJob
                    // again.
                    job.Working = false;
                }
                lock (jobs)
                {
                    if (jobs.Count == 0)
                        break;
                }
            }

            using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKey + Properties.Resources.AppName))
            {
                registryKey.SetValue("LastJobID", ProcessID.Id);
            }
        }

        /// <summary>
        /// Deletes the job's temp folder, by default with its contents, and logs an EVENT record on
        /// success; a failed delete is ignored and leaves no record.
        /// </summary>
        private void DeleteFolder(Job job, bool recursive = true)
        {
            var tmpFolder = job.TempFolder;
            if (Directory.Exists(tmpFolder))
            {
                try
                {
                    Directory.Delete(tmpFolder, recursive);
                    AddRecordToLog(2, "EVENT", Properties.Resources.FolderDeleted, job.TempFolder, job.Profile, "Ok", "", "");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// With addJobError set, first appends a record built from job.Error to the job's own list,
        /// then copies every record the job holds into the dispatcher's errors. TypeMessage uses
        /// the numeric value of EventLogEntryType.Error, which is 1, the same type the
        /// AddRecordToLog callers use for errors.
        /// </summary>
        private void AddError(Job job, bool addJobError)
        {
            if (addJobError)
            {
                var record = new ErrorRecord()
                {
                    TypeMessage = (int)EventLogEntryType.Error,
                    DateTime = DateTime.Now.ToString(),
                    ErrorKeyword = "ERROR",
                    InFilePath = job.FilePath,
                    Id = job.Id,
                    Profile = job.Profile,
                    ErrorMessage = job.Error,
                    Action = "",
                    EndFolderPath = ""
                };
                lock (job.errors)
                {
                    job.errors.Add(record);
                }
            }
            foreach (var item in job.errors)
            {
                lock (errors)
                {
                    errors.Add(item);
                }
            }
        }
        #endregion

    }
}
