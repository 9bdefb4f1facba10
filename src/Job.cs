/*
 * Carries one input file through a staged pipeline, Collected to Copied to Processed to Finished,
 * or to Stopped. Each stage is advanced by repeated ProcessOneStep calls. Every call expands
 * placeholders in the output folder and target name, derives a temp folder from the job's GUID and
 * then runs whichever stages match Status. A stage that succeeds falls through to the next one in
 * the same call. A stage that fails assigns Error, which increments CountAttempts, and returns
 * with Status unchanged so that a later call retries it. Events and errors are gathered in the
 * errors list. Files moved to the error folder get a companion ".err" file holding the same record
 * text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ImageProcessing_CL.Properties;
using System.Text.RegularExpressions;

namespace ImageProcessing_CL
{
    public class Job
    {
        /// <summary>
        /// Values of zero or less are kept here but hidden by the getters, which fall back to 1
        /// attempt and 5 for the waiting time.
        /// </summary>
        private int _MaxAttempts;
        private int _WaitingTime;

        /// <summary>
        /// The stages are tested in ProcessOneStep in this order: Collected, Copied, Processed.
        /// Stopped and Finished end a job.
        /// </summary>
        internal enum JobStatus
        {
            Collected,
            Stopped,
            Copied,
            Processed,
            Deleted,
            Finished
        }

        internal int Id { get; set; }
        internal int ExitStatusCode { get; set; }
        internal string InputFolder { get; set; }
        internal bool DelInFile { get; set; }
        internal bool SkipLockedFile { get; set; }
        internal string FilePath { get; set; }
        internal string OutputFolder { get; set; }
        internal bool Overwrite { get; set; }
        internal string CurrentFileName { get; set; }
        internal string NewFileName { get; set; }
        internal DateTime DateAndTime { get; set; }
        internal string ErrorFolder { get; set; }

        internal int MaxAttempts
        {
            get
            {
                return _MaxAttempts > 0 ? _MaxAttempts : 1;
            }
            set
            {
                _MaxAttempts = value;
            }
        }
        internal int WaitingTime
        {
            get
            {
                return _WaitingTime > 0 ? _WaitingTime : 5;
            }
            set
            {
                _WaitingTime = value;
            }
        }
        internal int CountAttempts { get; set; }
        internal int Counter { get; set; }
        internal bool Unlock { get; set; }
        internal DateTime AllowedStartTime;

        /// <summary>
        /// Every assignment counts as an attempt, even one that repeats the same message.
        /// Successful stages set CountAttempts back to 0.
        /// </summary>
        internal string Error
        {
            get
            {
                return _Error;
            }
            set
            {
                _Error = value;
                CountAttempts++;
            }
        }

        internal bool Working { get; set; }
        internal JobStatus Status { get; set; }
        internal string Profile { get; set; }
        internal string TempFolder { get; set; }
        private string guid { get; set; }
        //private
        private string _Error;
        /// <summary>
        /// Adding to this list is done under a lock on the list itself.
        /// </summary>
        internal List<ErrorRecord> errors = new List<ErrorRecord>();
        private void AddRecordToLog(int typeMessage, string errorKeyword, string shortText, string inFile,
            string profile, string errorMessage, string action, string endFolder)
        {
            lock (errors)
            {
                ErrorRecord rec = new ErrorRecord()
                {
                    TypeMessage = typeMessage,
                    DateTime = DateTime.Now.ToString(),
                    ErrorKeyword = errorKeyword,
                    ShortText = shortText,
                    InFilePath = inFile,
                    Profile = profile,
                    Id = this.Id,
                    ErrorMessage = errorMessage,
                    Action = action,
                    EndFolderPath = endFolder,
                };
                errors.Add(rec);
            }
        }
        /// <summary>
        /// Builds the same record as AddRecordToLog but returns its text without storing it; the
        /// text goes into .err files.
        /// </summary>
        private string FullErrorRecord(int typeMessage, string errorKeyword, string shortText, string inFile,
            string profile, string errorMessage, string action, string endFolder)
        {
            ErrorRecord rec = new ErrorRecord()
            {
                TypeMessage = typeMessage,
                DateTime = DateTime.Now.ToString(),
                ErrorKeyword = errorKeyword,
                ShortText = shortText,
                InFilePath = inFile,
                Profile = profile,
                Id = this.Id,
                ErrorMessage = errorMessage,
                Action = action,
                EndFolderPath = endFolder,
            };
            return rec.FullDescription;
        }

        /// <summary>
        /// The GUID created here names both the temp folder and the temp copy, so they stay the
        /// same on every retry of this job. Overwrite is taken from IPHelper at this point, so
        /// later changes to it do not affect the job.
        /// </summary>
        internal Job(string inputFolder, bool delInFile, string filePath, string outFolder, string newFileName
            , string errorFolder, int maxAttempts, int waitingTime, string profile, bool unlock, bool skipLockedFile)
        {
            InputFolder = inputFolder;
            DelInFile = delInFile;
            FilePath = filePath;
            CurrentFileName = Path.GetFileName(filePath);
            DateAndTime = File.GetLastWriteTime(filePath);
            NewFileName = newFileName;
            Profile = profile;
            MaxAttempts = maxAttempts;
            WaitingTime = waitingTime;
            Unlock = unlock;
            OutputFolder = outFolder;
            ErrorFolder = errorFolder;
            Overwrite = IPHelper.Overwrite;
            Counter = -1;
            SkipLockedFile = skipLockedFile;
            Status = JobStatus.Collected;
            Working = false;
            guid = Guid.NewGuid().ToString().Trim(new char[] { '{', '}' });
            _Error = "";
        }
        /// <summary>
        /// A file counts as locked when it can't be opened for writing, for any reason, including
        /// missing permissions. A missing file also counts as locked.
        /// </summary>
        public static bool IsLocked(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    using (FileStream stream = File.OpenWrite(filePath))
                    {
                        stream.Close();
                    }
                    return false;
                }
                catch
                {
                    return true;
                }
            }
            return true;
        }
        private static bool IsFileReadOnly(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            return file.IsReadOnly;
        }

        /// <summary>
        /// Makes sure the folder exists and never removes contents. On failure it records an
        /// Error, which counts an attempt.
        /// </summary>
        private bool EnsureFolderExists(string dir)
        {
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception e)
            {
                Error = e.Message;
                return false;
            }
            return true;
        }

        private void DeleteFolder(string dir)
        {
            if (Directory.Exists(dir))
            {
                try
                {
                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Placeholders are matched in any case and replaced in a fixed order: {date} as
        /// yyyy.MM.dd, {time} as HH.mm.ss.fff, then {origname}, {origext} and {profile}. For
        /// example, "{origname}.{origext}" with FilePath "C:\in\Scan.PDF" becomes "Scan.pdf",
        /// because the extension is lower-cased and its dot trimmed. The presence checks use the
        /// string as it was on entry.
        /// </summary>
        private string GetPathWithoutVariables(string path)
        {
            string lowerPath = path.ToLower();
            if (lowerPath.Contains("{date}"))
            {
                path = Regex.Replace(path, "{date}", DateTime.Now.ToString("yyyy.MM.dd"), RegexOptions.IgnoreCase);
            }
            if (lowerPath.Contains("{time}"))
            {
                path = Regex.Replace(path, "{time}", DateTime.Now.ToString("HH.mm.ss.fff"), RegexOptions.IgnoreCase);
            }
            if (lowerPath.Contains("{origname}"))
            {
                path = Regex.Replace(path, "{origname}", Path.GetFileNameWithoutExtension(FilePath), RegexOptions.IgnoreCase);
            }
            if (lowerPath.Contains("{origext}"))
            {
                path = Regex.Replace(path, "{origext}", Path.GetExtension(FilePath).ToLower().TrimStart(new char[] { '.' }), RegexOptions.IgnoreCase);
            }
            if (lowerPath.Contains("{profile}"))
            {
                path = Regex.Replace(path, "{profile}", Profile, RegexOptions.IgnoreCase);
            }
            return path;
        }
        internal void ProcessOneStep()
        {
            // The expanded folder is stored back. A string that has already been expanded has no
            // placeholders left, so later calls keep the {time} value from the first call.
            OutputFolder = GetPathWithoutVariables(OutputFolder);
            //temp folder
            string dirPath = Path.Combine(Path.GetTempPath(), "GalviVel", Resources.AppName, guid);
            TempFolder = dirPath;
            //temp copy of the in file
            string inFile = Path.Combine(dirPath, guid + Path.GetExtension(FilePath));

            string targetFileName = string.IsNullOrWhiteSpace(NewFileName) ? CurrentFileName : NewFileName;
            // The target name is kept in its expanded form, as OutputFolder is, so a retry of the
            // copy step finds the output under the name the processing step gave it.
            NewFileName = targetFileName = GetPathWithoutVariables(targetFileName);

            // Processing writes here, inside the temp folder; the Processed stage then copies it
            // to OutputFolder.
            string outFile = Path.Combine(dirPath, targetFileName);


            //make sure the temp folder exists
            if (!EnsureFolderExists(dirPath))
            {
                return;
            }
            //make sure the error folder exists
            if (!EnsureFolderExists(ErrorFolder))
            {
                return;
            }

            if (Status == JobStatus.Collected)
            {
                if (File.Exists(FilePath))
                {
                    // A read-only input is moved to the error folder by copying it and then
                    // deleting the original, and the job stops. Error is assigned first, so this
                    // also counts an attempt.
                    if (IsFileReadOnly(FilePath))
                    {
                        Error = Resources.ReadOnly;
                        // EnsureFolderExists has just created this folder, so the else branch is
                        // reached only if the folder is gone by now.
                        if (Directory.Exists(ErrorFolder))
                        {//move this file to the error folder
                            try
                            {
                                bool isOverwritten = false;
                                string dstFile = Path.Combine(ErrorFolder, Path.GetFileName(FilePath));
                                if (File.Exists(dstFile))
                                {
                                    isOverwritten = true;
                                    File.SetAttributes(dstFile, FileAttributes.Normal);
                                }
                                else if (Directory.Exists(dstFile))
                                {//path to file
                                    isOverwritten = true;
                                    ClearFolder(dstFile);
                                    Directory.Delete(dstFile);
                                }
                                File.Copy(FilePath, dstFile, true);
                                // The read-only attribute has to be cleared before File.Delete can
                                // remove the input.
                                File.SetAttributes(FilePath, FileAttributes.Normal);
                                File.Delete(FilePath);
                                Status = JobStatus.Stopped;

                                string[] err = new string[]{FullErrorRecord(
                                        1,
                                        "ERROR",
                                        "",
                                        FilePath,
                                        Profile,
                                        Resources.ReadOnly,
                                        Resources.MovedToErrorFolder,
                                        ErrorFolder)};
                                CreateErrFile(dstFile, err);
                                AddRecordToLog(
                                    1,
                                    "ERROR",
                                    "",
                                    FilePath,
                                    Profile,
                                    Resources.ReadOnly,
                                    Resources.MovedToErrorFolder,
                                    ErrorFolder);
                                if (isOverwritten)
                                {
                                    AddRecordToLog(2,
                                    "EVENT",
                                    Resources.FileIsOverwritten,
                                    FilePath,
                                    Profile,
                                    "Ok",
                                    "",
                                    ErrorFolder);
                                }
                            }
                            catch (Exception e)
                            {
                                Error = e.Message;
                                return;
                            }
                        }
                        else
                        {
                            Status = JobStatus.Stopped;
                            AddRecordToLog(
                                1,
                                "ERROR",
                                "",
                                FilePath,
                                Profile,
                                Resources.FolderNotExist + ":" + ErrorFolder,
                                "",
                                "");
                            return;
                        }
                    }
                    else
                    if (IsLocked(FilePath))
                    {
                        // For example, "C:\in\scan.pdf" gets the marker "C:\in\scan.pdf.lock"
                        // beside it.
                        string lockFile = Path.Combine(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath) + ".lock");
                        // With skipping on, the job ends as Finished with exit code 1 and no
                        // output. Otherwise it sleeps 500 ms and returns still Collected, so the
                        // next call tries again; Error is not set, so waiting uses no attempts.
                        if (SkipLockedFile)
                        {
                            try
                            {
                                if (!File.Exists(lockFile))
                                    File.Create(lockFile).Dispose();
                            }
                            catch { }
                            ExitStatusCode = 1;
                            Status = JobStatus.Finished;

                            AddRecordToLog(
                                2,
                                "ERROR",
                                Resources.FileIsBlocked,
                                FilePath,
                                Profile,
                                "Ok",
                                Resources.LockFileIsCreated,
                                "");
                            return;
                        }
                        else
                        {
                            Thread.Sleep(500);
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
                            // The input is copied to the temp folder and processed there, so the
                            // original stays untouched until the last stage.
                            File.Copy(FilePath, inFile, true);

                            AddRecordToLog(
                                2,
                                "EVENT",
                                Resources.eventCopied,
                                FilePath,
                                Profile,
                                "Ok",
                                "",
                                TempFolder);

                            Status = JobStatus.Copied;
                            CountAttempts = 0;

                        }
                        catch (Exception e)
                        {
                            Error = e.Message;
                            return;
                        }
                    }
                }
                else
                {
                    // A missing input stops the job at once instead of being retried.
                    Error = Resources.FileNotExist;
                    AddRecordToLog(
                        1,
                        "ERROR",
                        "",
                        FilePath,
                        Profile,
                        Resources.FileNotExist,
                        "",
                        "");
                    Status = JobStatus.Stopped;
                    return;
                }
            }
            if (Status == JobStatus.Copied)
            {
                try
                {
                    bool isError = false;
                    string strErrorDescription = "";
                    try
                    {
                        // A false result returns its reason through strErrorDescription. When
                        // processing throws, that description stays "" and the exception message
                        // is logged as its own record.
                        if (!JobsDispatcher.ImageProcess(inFile, outFile, Profile, out strErrorDescription))
                        {
                            isError = true;
                            Status = JobStatus.Stopped;
                        }
                    }
                    catch (Exception error)
                    {
                        isError = true;
                        Status = JobStatus.Stopped;
                        AddRecordToLog(1, "ERROR", "", FilePath, Profile, error.Message, "", "");
                    }

                    // On failure the original input, not the temp copy, is moved into the error
                    // folder. It replaces any file of the same name there along with that file's
                    // .err. Then the temp folder is removed and a new .err is written. Status is
                    // already Stopped, so an exception in this cleanup is recorded through Error
                    // but the job is not retried.
                    if (isError)
                    {//move in file in error folder
                        AddRecordToLog(
                            1,
                            "ERROR",
                            Resources.strErrorProcessing,
                            FilePath,
                            Profile,
                            strErrorDescription,
                            Resources.MovedToErrorFolder,
                            ErrorFolder
                            );
                        string dstFile = Path.Combine(ErrorFolder, Path.GetFileName(FilePath));
                        bool isOverwritten = false;
                        if (File.Exists(dstFile))
                        {
                            isOverwritten = true;
                            File.SetAttributes(dstFile, FileAttributes.Normal);
                            File.Delete(dstFile);//replace with new file

                            // For example, "C:\err\Scan.PDF" pairs with "C:\err\Scan.err".
                            string errPathFile = Path.Combine(Path.GetDirectoryName(dstFile), Path.GetFileNameWithoutExtension(dstFile) + ".err");
                            if (File.Exists(errPathFile))
                            {
                                try
                                {
                                    File.Delete(errPathFile);
                                }
                                catch { }
                            }
                        }
                        File.Move(FilePath, dstFile);
                        if (isOverwritten)
                        {
                            AddRecordToLog(
                            2,
                            "EVENT",
                            Resources.FileIsOverwritten,
                            FilePath,
                            Profile,
                            "Ok",
                            "",
                            ErrorFolder);
                        }

                        Directory.Delete(Path.GetDirectoryName(inFile), true);
                        AddRecordToLog(
                        2,
                        "EVENT",
                        Resources.eventDeleted,
                        inFile,
                        Profile,
                        "Ok",
                        "",
                        "");
                        Status = JobStatus.Stopped;
                        string[] err = new string[]{FullErrorRecord(
                            1,
                            "ERROR",
                            Resources.strErrorProcessing,
                            FilePath,
                            Profile,
                            strErrorDescription,
                            Resources.MovedToErrorFolder,
                            ErrorFolder
                            )};
                        CreateErrFile(dstFile, err);
                    }
                    else
                    {
                        // When the job is not unlocked an error record is logged, but the output
                        // is still accepted and the job moves on.
                        if (!Unlock)
                        {//shareware
                            AddRecordToLog(
                                1,
                                "ERROR",
                                Resources.LicenseIsInvalid,
                                FilePath,
                                Profile,
                                Resources.LicenseIsInvalid,
                                "",
                                "");
                        }
                        Status = JobStatus.Processed;
                        CountAttempts = 0;
                    }
                }
                catch (Exception e)
                {
                    Error = e.Message;
                    return;
                }
            }
            if (Status == JobStatus.Processed)
            {
                try
                {
                    if (!Directory.Exists(OutputFolder))
                    {
                        Directory.CreateDirectory(OutputFolder);
                    }
                    // For example, InputFolder and OutputFolder both "C:\docs", with input and
                    // target both "a.pdf", give true. The first test compares paths without regard
                    // to case, but the folder and name comparisons in the second test are exact.
                    bool sameName = outFile.ToUpper() == Path.Combine(OutputFolder, Path.GetFileName(outFile)).ToUpper() ||
                        (InputFolder == OutputFolder && Path.GetFileName(outFile) == Path.GetFileName(FilePath));
                    // With Overwrite off, an existing target is left alone and the copy gets a
                    // numbered name.
                    CopyFile(outFile, Path.Combine(OutputFolder, Path.GetFileName(outFile)), Overwrite);
                    AddRecordToLog(
                            2,
                            "EVENT",
                            Overwrite & sameName ? Resources.FileIsOverwritten : Resources.eventCopied,
                            FilePath,
                            Profile,
                            "Ok",
                            "",
                            OutputFolder);
                    //delete tempFolder

                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath, true);
                        AddRecordToLog(
                            2,
                            "EVENT",
                            Resources.eventDeleted,
                            inFile,
                            Profile,
                            "Ok",
                            "",
                            "");
                    }

                    // The input is deleted only when DelInFile is set and the output did not just
                    // replace it; with sameName and Overwrite both true, the input path now holds
                    // the result.
                    if (!sameName | !Overwrite)
                    {
                        if (DelInFile)
                        {
                            File.Delete(FilePath);
                            AddRecordToLog(
                                2,
                                "EVENT",
                                Resources.eventDeleted,
                                FilePath,
                                Profile,
                                "Ok",
                                "",
                                "");
                        }
                    }


                    // On an exception Status stays Processed, so a later call repeats the copy to
                    // the output folder.
                    Status = JobStatus.Finished;
                    CountAttempts = 0;
                }
                catch (Exception e)
                {
                    Error = e.Message;
                }
            }
        }

        /// <summary>
        /// Any existing .err is replaced, and each record becomes one line.
        /// </summary>
        private void CreateErrFile(string parentFile, string[] errors)
        {
            string path = Path.Combine(Path.GetDirectoryName(parentFile),
                                        Path.GetFileNameWithoutExtension(parentFile) + ".err");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Create(path).Dispose();
            foreach (var item in errors)
            {
                File.AppendAllText(path, item + Environment.NewLine);
            }
        }

        /// <summary>
        /// For example, if "out.pdf" and "out_1.pdf" both exist and overwrite is false, the copy
        /// goes to "out_2.pdf". A failure to create the folder is ignored here, and the copy then
        /// raises its own error.
        /// </summary>
        private void CopyFile(string inFile, string outFile, bool overwrite = true)
        {
            string dir = Path.GetDirectoryName(outFile);
            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                }
                catch { }
            }
            if (!overwrite)
            {
                if (File.Exists(outFile))
                {
                    int i = 0;
                    string outFileTmp;

                    do
                    {
                        i++;
                        outFileTmp = Path.Combine(Path.GetDirectoryName(outFile),
                                                Path.GetFileNameWithoutExtension(outFile) + "_" + i +
                                                Path.GetExtension(outFile));

                    } while (File.Exists(outFileTmp));
                    outFile = outFileTmp;
                }
                if (!Directory.Exists(Path.GetDirectoryName(outFile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(outFile));
                }
                File.Copy(inFile, outFile, false);
            }
            else
            {
                File.Copy(inFile, outFile, true);
            }
        }

        /// <summary>
        /// Clears the folder one item at a time and ignores failures. Files have their attributes
        /// reset before deletion, and subfolders are deleted recursively. Anything left behind
        /// makes the later Directory.Delete throw.
        /// </summary>
        private static void ClearFolder(string path)
        {
            DirectoryInfo di = new DirectoryInfo(path);

            foreach (FileInfo file in di.GetFiles())
            {
                try
                {
                    File.SetAttributes(file.FullName, FileAttributes.Normal);
                    file.Delete();
                }
                catch
                {
                }
            }
            foreach (DirectoryInfo subDirectory in di.GetDirectories())
            {
                try
                {
                    subDirectory.Delete(true);
                }
                catch
                {
                }
            }
        }
    }
}
