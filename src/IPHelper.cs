/*
 * Turns command-line switches into the settings for one processing run, hands them to a
 * JobsDispatcher and can write the collected records to a log file. The constructor first seeds
 * defaults, mostly from RegistryHandler, then Parser sends each argument to the setter for its
 * switch, and only then is the thread culture chosen, so switches win over stored values. Start
 * checks that a source and a profile are present, creates and runs the jobs, copies their exit
 * code and, when a log path was given, calls SaveToLog to merge the dispatcher's records into this
 * list and write them out. Overwrite, ShowDetails and ShowSpaceUsage are static, and Job copies
 * Overwrite when it is built, so the constructor has to run before any jobs are created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using Log2.Common;

using Microsoft.Win32;
using ImageProcessing_CL.Properties;

namespace ImageProcessing_CL
{
    // Helper class
    public class IPHelper
    {

        // public
        public string SourceFilePath
        {
            get
            {
                return _SourceFilePath;
            }
            // Strips the switch, the literal three-character text [\"] and plain quotes. A value
            // with no drive colon or slash is taken as a bare name in the current directory with
            // ".PDF" added, so "/src=scan1" becomes "<cwd>\scan1.PDF". If CurrentDirectory fails
            // it returns "", and the result is "\scan1.PDF".
            set
            {
                // Parser has lower-cased the "/src=" prefix, so it is removed in any case.
                string filePath = value.Replace("/src=", string.Empty).Replace("[\"]", string.Empty).Replace("\"", string.Empty);
                if(!(filePath.Contains(":") || filePath.Contains("/") || filePath.Contains("\\")))
                {
                    filePath = CurrentDirectory() + "\\" + filePath + ".PDF";
                }
                _SourceFilePath = filePath;
            }
        }
        public string DestinationFilePath
        {
            get
            {
                return _DestinationFilePath;
            }
            set
            {
                // Unlike the source, an empty value stays empty rather than becoming a path; the
                // constructor relies on this to set the default "".
                string filePath = value.Replace("/dst=", string.Empty)
                    .Replace("[\"]", string.Empty)
                    .Replace("\"", string.Empty);
                if (!string.IsNullOrWhiteSpace(filePath) && !(filePath.Contains(":") || filePath.Contains("/") || filePath.Contains("\\")))
                {
                    filePath = CurrentDirectory() + "\\" + filePath + ".PDF";
                }
                _DestinationFilePath = filePath;
            }
        }
        public string ErrorsFolder
        {
            get
            {
                // With no folder set, the getter asks the registry on every read, defaulting to an
                // "Error" folder under the common application data path.
                if (string.IsNullOrWhiteSpace(_ErrorsFolder))
                {
                    return RegistryHandler.GetValue("ErrorsFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Resources.BasicComponent, Resources.AppName, "Error"));
                }
                else
                {
                    return _ErrorsFolder;
                }
            }
            set
            {
                string filePath = value.Replace("/err=", string.Empty)
                    .Replace("[\"]", string.Empty)
                    .Replace("\"", string.Empty);
                // A bare name is placed in the current directory with no extension added, since
                // this is a folder.
                if (!string.IsNullOrWhiteSpace(filePath) && !(filePath.Contains(":") || filePath.Contains("/") || filePath.Contains("\\")))
                {
                    filePath = CurrentDirectory() + "\\" + filePath;
                }
                _ErrorsFolder = filePath;
            }
        }
        public string Profile
        {
            get
            {
                // An unset profile falls back to the registry's "last-profile" value, or
                // "default".
                if (string.IsNullOrWhiteSpace(_Profile))
                {
                    return RegistryHandler.GetValue("last-profile", "default");
                }
                else
                {
                    return _Profile;
                }
            }
            set
            {
                string profile = value.Replace("/config=", string.Empty)
                    .Replace("[\"]", string.Empty)
                    .Replace("\"", string.Empty);
                // An empty "/config=" leaves the earlier profile in place.
                if (!string.IsNullOrWhiteSpace(profile))
                {
                    _Profile = profile;
                }
            }
        }

        public string LogFilePath
        {
            get
            {
                return _LogFilePath;
            }
            set
            {
                string logPath = value.Replace("/log=", string.Empty)
                    .Replace("[\"]", string.Empty)
                    .Replace("\"", string.Empty);
                // Empty values are ignored, so the constructor's LogFilePath = "" leaves the field
                // null; Start's IsNullOrWhiteSpace check then skips logging.
                if (!string.IsNullOrWhiteSpace(logPath))
                {
                    _LogFilePath = logPath;
                }
            }
        }
        public string UserInterfaceLanguage
        {
            get
            {
                return _UserInterfaceLanguage;
            }
            set
            {
                // The value is upper-cased, so "/lang=de" and "/lang=2" both map to "2". Any other
                // non-empty value maps to "0", and every accepted value is written to the current
                // user's registry key, including the one the constructor passes in.
                string language = GetParameterValue(value, "lang", true);
                if (!string.IsNullOrWhiteSpace(language))
                {
                    if (language == "EN" || language == "1")
                    {
                        _UserInterfaceLanguage = "1";
                    }
                    else if (language == "DE" || language == "2")
                    {
                        _UserInterfaceLanguage = "2";
                    }
                    else
                    {
                        _UserInterfaceLanguage = "0";
                    }

                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Resources.RegistryKey + AppName))
                    {
                        key.SetValue("language", _UserInterfaceLanguage);
                    }
                }
            }
        }

        /// <summary>
        /// Set to -1 when the source or profile is missing; otherwise it is the dispatcher's code.
        /// </summary>
        public int ExitStatusCode;

        //private
        private string _SourceFilePath;
        private string _DestinationFilePath;
        private string _ErrorsFolder;
        private string _Profile;
        private string _LogFilePath;
        private string _UserInterfaceLanguage;
        /// <summary>
        /// Field initializers run before the constructor body, so AppName is already set when the
        /// constructor calls the UserInterfaceLanguage setter, which uses it.
        /// </summary>
        private string AppName = Resources.AppName;

        JobsDispatcher jobs = new JobsDispatcher();
        /// <summary>
        /// Holds only records raised in this class until SaveToLog appends the dispatcher's own
        /// list.
        /// </summary>
        private List<ErrorRecord> errors = new List<ErrorRecord>();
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
                    InFilePath = inFile,
                    Profile = profile,
                    ShortText = shortText,
                    ErrorMessage = errorMessage,
                    Action = action,
                    EndFolderPath = endFolder,
                };
                errors.Add(rec);
            }
        }

        private bool _deleteInFile = false;
        private bool _skipLockedFile = true;

        /// <summary>
        /// The prefix match is case-sensitive, so it relies on Parser lower-casing the switch; only
        /// plain double quotes are removed.
        /// </summary>
        private string GetParameterValue(string str, string parameter, bool valueToUpper)
        {
            // For example, "/lang=\"de\"" with valueToUpper gives "DE". A value with no matching
            // prefix, such as the raw "0" the constructor passes, comes back unchanged apart from
            // case.
            string value = str.Replace("/" + parameter + "=", string.Empty)
                .Replace("\"", string.Empty);
            return valueToUpper ? value.ToUpper() : value;
        }

        private void SetProcessSubfolders(string str)
        {
            // Only "true", in any case, turns the option on; an empty or unrecognised value turns
            // it off.
            string strProc = str.Replace("/subfolders=", string.Empty)
                        .Replace("[\"]", string.Empty)
                        .Replace("[]", string.Empty)
                        .ToUpper();
            ProcessSubfolders = strProc == "TRUE";
        }

        /// <summary>
        /// Static, so the value outlives this instance and is shared; each Job copies it in its own
        /// constructor.
        /// </summary>
        internal static bool Overwrite { get; set; }
        private void SetOverwrite(string str)
        {
            Overwrite = str.Replace("/overwrite=", string.Empty)
                        .Replace("[\"]", string.Empty)
                        .Replace("[]", string.Empty)
                        .ToUpper() == "TRUE";
        }

        private void SetDeleteInFile(string str)
        {
            string strProc = str.Replace("/del=", string.Empty)
                        .Replace("[\"]", string.Empty)
                        .Replace("[]", string.Empty)
                        .ToUpper();
            _deleteInFile = strProc == "TRUE";
        }

        private void SetSkipLockedFile(string str)
        {
            string strProc = GetParameterValue(str, "locked", true);
            // GetParameterValue has already upper-cased the value, so it is lowered again to
            // compare. Only "wait" sets skipping off and makes jobs wait for a locked file; any
            // other value keeps skipping.
            _skipLockedFile = strProc.ToLower() != "wait";
        }

        internal static bool ShowDetails { get; set; }
        internal static bool ShowSpaceUsage { get; set; }

        private bool ProcessSubfolders;

        public IPHelper(string[] parameters)
        {
            // The setters run here to fix defaults before Parser, so a switch given on the command
            // line always replaces them.
            DestinationFilePath = "";
            Profile = RegistryHandler.GetValue("last-profile", "default");
            LogFilePath = "";
            UserInterfaceLanguage = RegistryHandler.GetValue("language", "0");//0 - bilingual, 1 - EN, 2 - DE
            // The static flags are reset explicitly because they would otherwise keep the values
            // from an earlier instance.
            Overwrite = ProcessSubfolders = false;
            _deleteInFile = false;
            _skipLockedFile = true;
            ShowDetails = RegistryHandler.GetValue("ShowDetails", "false").ToLower() == "true";
            ShowSpaceUsage = RegistryHandler.GetValue("ShowSpaceUsage", "false").ToLower() == "true";

            Parser(parameters);

            // "0", the bilingual setting, leaves the thread culture as it was.
            if (UserInterfaceLanguage == "1")
            {
                SetLanguage("en-US");
            }
            else if (UserInterfaceLanguage == "2")
            {
                SetLanguage("de-DE");
            }
        }

        private void Parser(string[] parameters)
        {
            // Only the switch name up to the first "=" is lower-cased, so values keep their case.
            // Branches are tested in the order listed and the first match wins. Unknown arguments
            // are ignored, and a repeated switch overwrites the earlier one.
            if (parameters.Length != 0)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    // The switch itself is lower-cased, so that every setter strips it in any case.
                    string parameter = Regex.Replace(parameters[i], "^/[^=]+=", m => m.Value.ToLower());
                    if (parameter.ToLower().Contains("/src="))
                    {
                        SourceFilePath = parameter;
                    }
                    else if (parameter.ToLower().Contains("/dst="))
                    {
                        DestinationFilePath = parameter;
                    }
                    else if (parameter.ToLower().Contains("/err="))
                    {
                        ErrorsFolder = parameter;
                    }
                    else if (parameter.ToLower().Contains("/config="))
                    {
                        Profile = parameter;
                    }
                    else if (parameter.ToLower().Contains("/log="))
                    {
                        LogFilePath = parameter;
                    }
                    else if (parameter.ToLower().Contains("/lang="))
                    {
                        UserInterfaceLanguage = parameter;
                    }
                    else if (parameter.ToLower().Contains("/subfolders="))
                    {
                        SetProcessSubfolders(parameter);
                    }
                    else if (parameter.ToLower().Contains("/del="))
                    {
                        SetDeleteInFile(parameter);
                    }
                    else if (parameter.ToLower().Contains("/locked="))
                    {
                        SetSkipLockedFile(parameter);
                    }
                    else if (parameter.ToLower().Contains("/overwrite="))
                    {
                        SetOverwrite(parameter);
                    }
                }
            }
        }

        public void Start()
        {
            try
            {
                // A failure to set up the debug log is swallowed so that it never stops the run.
                LogFileEx.Init("debug_log2");
            }
            catch { }
            // Only the first missing setting is reported, since source is checked before profile.
            if (string.IsNullOrWhiteSpace(SourceFilePath))
            {
                AddRecordToLog(1, "ERROR", "", "", Profile, Resources.ParameterSRC, Resources.CLStopped, "");
                ExitStatusCode = -1;
            }
            else if (string.IsNullOrWhiteSpace(Profile))
            {
                AddRecordToLog(1, "ERROR", "", "", Profile, Resources.ParameterCONFIG, Resources.CLStopped, "");
                ExitStatusCode = -1;
            }
            else
            {
                // When this check passes the dispatcher is marked unlocked, and this has to happen
                // before the jobs are created.
                if (SysInfo.CheckInfo("4IP"))
                {
                    jobs.Unlock = true;
                }

                // CreateJobs has to run before Start, and the exit code is only meaningful after
                // Start returns.
                jobs.CreateJobs(SourceFilePath, DestinationFilePath, Profile, ProcessSubfolders, ErrorsFolder, _deleteInFile, _skipLockedFile);
                jobs.Start();
                ExitStatusCode = jobs.ExitStatusCode;
            }
            // The log is written even when the run stopped on a missing parameter, so those errors
            // are recorded too.
            if (!string.IsNullOrWhiteSpace(LogFilePath))
            {
                SaveToLog();
            }
        }

        private void SaveToLog()
        {
            lock (errors)
            {
                // Dispatcher records go after this class's own records, so the file lists them in
                // that order.
                errors.AddRange(jobs.errors);
            }
            string dir = Path.GetDirectoryName(LogFilePath);
            // A bare file name gives an empty directory, and the file is then written in the
            // current directory.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // An existing log is appended to. Only the creation of a new file is wrapped so that
            // its failures are ignored; an error while appending still reaches the caller.
            if (File.Exists(LogFilePath))
            {
                using (StreamWriter file = new StreamWriter(new FileStream(LogFilePath, FileMode.Append, FileAccess.Write)))
                {
                    lock (errors)
                    {
                        foreach (ErrorRecord rec in errors)
                        {
                            file.WriteLine(rec.FullDescription);
                        }
                    }
                    file.Close();
                }
            }
            else
            {
                try
                {
                    using (StreamWriter file = new StreamWriter(new FileStream(LogFilePath, FileMode.Create, FileAccess.Write)))
                    {
                        foreach (ErrorRecord rec in errors)
                        {
                            file.WriteLine(rec.FullDescription);
                        }
                        file.Close();
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Sets both formatting and resource culture, and only for the current thread.
        /// </summary>
        private void SetLanguage(string lang)
        {
            CultureInfo info = new CultureInfo(lang);
            Thread.CurrentThread.CurrentCulture = info;
            Thread.CurrentThread.CurrentUICulture = info;
        }
        /// <summary>
        /// Returns "" when the current directory can't be read, which leaves the setters building
        /// root-relative paths.
        /// </summary>
        private string CurrentDirectory()
        {
            try
            {
                return Directory.GetCurrentDirectory();
            }
            catch
            {
                return "";
            }
        }
    }
}
