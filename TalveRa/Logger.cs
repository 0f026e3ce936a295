/*
 * Writes timestamped log lines with a level tag to a text file per day in a given directory. When
 * the file passes 10 MB it rolls to a numbered file for the same day, and only the three newest
 * log files are kept. Init must run first: it sets the directory and version strings, picks the
 * file name from the persisted LogDate/LogNumber settings, then opens the writer. Every public
 * LogX call goes through the formatting overloads into Log(string), which writes under LogLock and
 * calls NextLogFile on overflow. SaveLogs zips a copy of the log directory, closing and reopening
 * the writer around the copy. SendLogs builds that zip in the temp folder, hands it to
 * ApiController, and reports back on the window's dispatcher.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using Microsoft.Win32;

namespace TalveRa
{
    public static class Logger
    {
        /// <summary>
        /// Size limit in bytes (10 MiB). It is checked only after each write in Log, so a file ends
        /// up at most one line over the limit before rolling over.
        /// </summary>
        const long MaxFileSize = 10 * 1024 * 1024;
        /// <summary>
        /// How many log files RemoveOldLogFiles keeps, counted from the newest name in its
        /// descending sort; the rest are deleted.
        /// </summary>
        const int MaxFileCount = 3;


        /// <summary>
        /// Shared writer for the current log file. It is null before Init, after Close, or when
        /// opening failed; while null, Log writes only to the console.
        /// </summary>
        static StreamWriter LogFile = null;
        /// <summary>
        /// Full path of the current file, reused by SaveLogs to reopen the same file after copying.
        /// </summary>
        static string FilePath = "";
        static string DirPath = "";
        /// <summary>
        /// Scratch folder under DirPath that SaveLogs deletes, recreates and removes for each
        /// archive.
        /// </summary>
        static string TempDirPath = "";
        static string Version = "";
        static string OsVersion = "";
        /// <summary>
        /// Guards LogFile in Log and Close. Monitor locks are reentrant, so NextLogFile can call
        /// Close while Log already holds this lock.
        /// </summary>
        static readonly object LogLock = new object();

        public delegate void SendLogsDelegate(bool success);

        /// <summary>
        /// Uses the persisted settings to name the file: a new date resets LogNumber to 1, so the
        /// first file of a day has no suffix and later ones end in _N. For example, LogNumber 3
        /// gives ..._log_&lt;yyyyMMdd&gt;_3.txt. path is joined with a backslash without checking
        /// for a trailing separator.
        /// </summary>
        public static void Init(string path, string version, string osVersion)
        {
            Version = version;
            OsVersion = osVersion;

            // check losg date
            string logDateToday = DateTime.Now.ToString("yyyyMMdd");
            if (logDateToday != Properties.Settings.Default.LogDate)
            {
                // new day, new log file
                Properties.Settings.Default.LogNumber = 1;
                Properties.Settings.Default.LogDate = logDateToday;
                Properties.Settings.Default.Save();
            }

            // log file name
            string logFileName = "";
            if (Properties.Settings.Default.LogNumber > 1)
            {
                logFileName = string.Format("ValroVel_log_{0}_{1}.txt", logDateToday, Properties.Settings.Default.LogNumber);
            }
            else
            {
                logFileName = string.Format("ValroVel_log_{0}.txt", logDateToday);
            }

            // log file path
            FilePath = path + "\\" + logFileName;
            DirPath = path;
            TempDirPath = path + "\\temp";

            // open log file
            OpenLog(FilePath);

            // A blank line separates this session from earlier ones when an existing file is
            // appended to.
            Log("");
            LogInfo("ValroVel Smart Client {0}", version);
            LogInfo("System: {0}", osVersion);

            // Cleanup runs after the writer is open, so the files it deletes are recorded in the
            // current log.
            RemoveOldLogFiles(DirPath);
        }

        /// <summary>
        /// Does nothing if a writer is already open. It appends to an existing file or creates a
        /// new one, with AutoFlush on so each line reaches the stream at once. On failure LogFile
        /// stays null and the error goes to a message box, because the log itself cannot take it.
        /// </summary>
        static void OpenLog(string filepath)
        {
            if (LogFile == null)
            {
                try
                {
                    if (!File.Exists(filepath))
                    {
                        LogFile = new StreamWriter(filepath);
                        LogFile.AutoFlush = true;
                    }
                    else
                    {
                        LogFile = File.AppendText(filepath);
                        LogFile.AutoFlush = true;
                    }
                }
                catch (Exception e)
                {
                    LogFile = null;
                    MessageBoxButton buttons = MessageBoxButton.OK;
                    MessageBoxImage icon = MessageBoxImage.Error;
                    string message = string.Format("Opening log file failed:\n{0}", e.ToString());
                    MessageBox.Show(message, "ValroVel", buttons, icon);
                }
            }
        }

        /// <summary>
        /// Flushes and closes under LogLock. LogFile is cleared even when closing threw, so a later
        /// OpenLog creates a fresh writer instead of returning early.
        /// </summary>
        public static void Close()
        {
            lock (LogLock)
            {
                if (LogFile != null)
                {
                    try
                    {
                        LogFile.Flush();
                        LogFile.Close();
                    }
                    catch (Exception e)
                    {
                        MessageBoxButton buttons = MessageBoxButton.OK;
                        MessageBoxImage icon = MessageBoxImage.Error;
                        string message = string.Format("Closing log file failed:\n{0}", e.ToString());
                        MessageBox.Show(message, "ValroVel", buttons, icon);
                    }

                    LogFile = null;
                }
            }
        }

        /// <summary>
        /// Called from Log, with LogLock held, once the file passes MaxFileSize. It closes the
        /// current writer, then either starts a new day at LogNumber 1 or increments LogNumber,
        /// saves the settings and opens the new file. For example, LogNumber 1 on the same day
        /// becomes 2, and the file gets the _2 suffix.
        /// </summary>
        static void NextLogFile()
        {
            // close current log file
            Close();

            // new log file name
            string logFileName = "";

            string dateToday = DateTime.Now.ToString("yyyyMMdd");
            if (Properties.Settings.Default.LogDate.CompareTo(dateToday) != 0)
            {
                // new day
                Properties.Settings.Default.LogDate = dateToday;
                Properties.Settings.Default.LogNumber = 1;

                logFileName = string.Format("ValroVel_log_{0}.txt", dateToday);
            }
            else
            {
                // same day
                Properties.Settings.Default.LogNumber += 1;

                logFileName = string.Format("ValroVel_log_{0}_{1}.txt", Properties.Settings.Default.LogDate, Properties.Settings.Default.LogNumber);
            }

            Properties.Settings.Default.Save();

            // new log file path
            FilePath = DirPath + "\\" + logFileName;

            // open new log file
            OpenLog(FilePath);

            // The first line of a rolled file repeats the version and OS strings, so each file
            // carries them on its own.
            Log(string.Format("Continue logs ({0}, {1})\n", Version, OsVersion));

            RemoveOldLogFiles(DirPath);
        }

        /// <summary>
        /// Sorts the matching file names in descending string order; with yyyyMMdd in each name,
        /// newer days come first. Every file after the first MaxFileCount is deleted, e.g. with
        /// five files, entries four and five go. An empty path skips cleanup, and any exception is
        /// logged rather than thrown.
        /// </summary>
        public static void RemoveOldLogFiles(String path)
        {
            if (path.Length > 0)
            {
                try
                {
                    // remove old log files
                    string[] files = Directory.GetFiles(path, "ValroVel_log_*.txt");
                    // The reversed comparison puts the newest dates at the front of the array.
                    Array.Sort(files, (a, b) => { return b.CompareTo(a); });
                    int i = 0;

                    if (files.Count() > MaxFileCount)
                    {
                        LogInfo("Log files cleanup");
                    }

                    foreach (string file in files)
                    {
                        if (i >= MaxFileCount)
                        {
                            File.Delete(file);
                            LogInfo("File deleted: {0}", file);
                        }
                        i++;
                    }
                }
                catch (Exception e)
                {
                    LogError("RemoveOldLogFiles exception: {0}", e.ToString());
                }
            }
        }

        /// <summary>
        /// Asks for a target .zip path, with a default name built from today's date. The window
        /// closes only after a successful save; on failure an error dialog is shown and the window
        /// stays open. A null window does nothing.
        /// </summary>
        public static void SaveLogs(Window window)
        {
            if (window != null)
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.DefaultExt = ".zip";
                dialog.Filter = "ZIP archives (.zip)|*.zip";
                String dateToday = DateTime.Now.ToString("yyyyMMdd");
                dialog.FileName = string.Format("ValroVel_logs_{0}", dateToday);

                bool? result = dialog.ShowDialog(window);
                // ShowDialog gives null or false on cancel; only an explicit true goes on to save.
                if ((result.HasValue) && (result == true))
                {
                    bool success = SaveLogs(dialog.FileName);
                    if (success == false)
                    {
                        String errorText = string.Format("The file {0} could not be saved.", dialog.FileName);
                        DialogWindow.Display(window, true, "Error", errorText, "OK");
                    }
                    else
                    {
                        window.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when every step succeeds. The temp folder is emptied first so files
        /// from an earlier run do not end up in the archive; File.Copy without overwrite would also
        /// throw on names that already exist.
        /// </summary>
        static bool SaveLogs(string filename)
        {
            try
            {
                // prepare files to zip
                if (Directory.Exists(TempDirPath))
                {
                    Directory.Delete(TempDirPath, true);
                }
                Directory.CreateDirectory(TempDirPath);

                // the open log file can't be copied while it is written
                Close();
                // Copies every file directly in DirPath, not just log files. GetFiles lists files
                // only, so the temp subfolder is not copied into itself.
                string[] files = Directory.GetFiles(DirPath);
                foreach (string file in files)
                {
                    File.Copy(file, TempDirPath + "\\" + Path.GetFileName(file));
                }
                // Reopens the same file in append mode so logging continues where it stopped.
                OpenLog(FilePath);

                // delete old file
                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }

                // create zip
                ZipFile.CreateFromDirectory(TempDirPath, filename);
                LogInfo("Save logs [{0}] to: {1}", DirPath, filename);

                // clean temp
                Directory.Delete(TempDirPath, true);
                return true;
            }
            catch (Exception e)
            {
                // Reopens the writer in case the failure came after Close; OpenLog does nothing if
                // the writer is still open.
                OpenLog(FilePath);
                LogError("SaveLogs exception: {0}", e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Both callbacks go through window.Dispatcher.Invoke, so completionHandler, the dialogs
        /// and window.Close run on the window's thread. completionHandler gets true or false before
        /// any dialog appears.
        /// </summary>
        public static void SendLogs(Window window, string email, string description, SendLogsDelegate completionHandler)
        {
            SendLogs(email, description,
                () =>
                {
                    window.Dispatcher.Invoke(new Action(() =>
                    {
                        completionHandler(true);
                        string msg = "Log files has been sent to ValroVel Support.";
                        string msgDetails = "A ticket has been created for you.";
                        DialogWindow.Display(window, true, msg, msgDetails, "OK");

                        window.Close();
                    }));
                },
                (sendingError, message) =>
                {
                    window.Dispatcher.Invoke(new Action(() =>
                    {
                        completionHandler(false);

                        // sendingError true comes from the upload, so the user is offered a local
                        // save. False is what the private SendLogs passes when the zip itself
                        // could not be built.
                        if (sendingError == true)
                        {
                            string msg = "Log files could not be sent.\nDo you want to save logs to a file instead?";
                            bool saveLogs = DialogWindow.Display(window, true, msg, message, "Yes", 0, "No");
                            if (saveLogs == true)
                            {
                                SaveLogs(window);
                            }
                        }
                        else
                        {
                            string msg = "The file could not be saved.";
                            DialogWindow.Display(window, true, msg, message, "OK");
                        }
                    }));
                });
        }

        /// <summary>
        /// Builds a dated zip in the system temp folder and hands it to ApiController. If the zip
        /// fails, onFailure is called at once, on the calling thread, with false and the message.
        /// </summary>
        static void SendLogs(string email, string description, Action onSucccess, ApiFailureDelegate onFailure)
        {
            string filename = String.Format("{0}ValroVel_logs_{1}.zip", Path.GetTempPath(), DateTime.Now.ToString("yyyyMMdd"));
            if (SaveLogs(filename) == true)
            {
                ApiController.Instance.SendLogs(filename, email, description, onSucccess, onFailure);
            }
            else
            {
                String message = String.Format("Could not save logs to: {0}", filename);
                LogError(message);
                onFailure(false, message);
            }
        }

        /// <summary>
        /// Every line goes to the console first, then to the file under LogLock when a writer is
        /// open. Any exception, including one from rolling over, is shown in a message box rather
        /// than rethrown, so logging never throws to callers.
        /// </summary>
        static void Log(string log)
        {
            try
            {
                Console.WriteLine(log);

                lock (LogLock)
                {
                    if (LogFile != null)
                    {
                        TextWriter tw = TextWriter.Synchronized(LogFile);
                        tw.WriteLine(log);

                        // check file size
                        long size = LogFile.BaseStream.Length;
                        // Length is read after the write, which AutoFlush has already pushed to
                        // the stream, so the check sees the size including this line.
                        if (size > MaxFileSize)
                        {
                            // if needed, switch to new log file
                            NextLogFile();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBoxButton buttons = MessageBoxButton.OK;
                MessageBoxImage icon = MessageBoxImage.Error;
                string message = string.Format("Writing log failed:\n{0}", e.ToString());
                MessageBox.Show(message, "ValroVel", buttons, icon);
            }
        }

        /// <summary>
        /// Prefixes the message with the current time in general ("G") format and the level, e.g.
        /// "[&lt;time&gt;] Info: text".
        /// </summary>
        static void Log(String level, String msg)
        {
            String txt = String.Format("[{0:G}] {1}: {2}", DateTime.Now, level, msg);
            Log(txt);
        }

        /// <summary>
        /// Builds the message from format and one argument, then wraps it in the same prefix as
        /// above.
        /// </summary>
        static void Log(String level, String format, object arg0)
        {
            String txt = String.Format("[{0:G}] {1}: {2}", DateTime.Now, level, String.Format(format, arg0));
            Log(txt);
        }

        static void Log(String level, String format, object arg0, object arg1)
        {
            String txt = String.Format("[{0:G}] {1}: {2}", DateTime.Now, level, String.Format(format, arg0, arg1));
            Log(txt);
        }

        public static void LogInfo(String msg)
        {
            Log("Info", msg);
        }

        public static void LogInfo(string format, object arg0)
        {
            Log("Info", format, arg0);
        }

        public static void LogInfo(string format, object arg0, object arg1)
        {
            Log("Info", format, arg0, arg1);
        }

        public static void LogWarning(String msg)
        {
            Log("Warning", msg);
        }

        public static void LogWarning(string format, object arg0)
        {
            Log("Warning", format, arg0);
        }

        public static void LogWarning(string format, object arg0, object arg1)
        {
            Log("Warning", format, arg0, arg1);
        }

        public static void LogError(String msg)
        {
            Log("Error", msg);
        }

        public static void LogError(string format, object arg0)
        {
            Log("Error", format, arg0);
        }

        public static void LogError(string format, object arg0, object arg1)
        {
            Log("Error", format, arg0, arg1);
        }

        /// <summary>
        /// msg is passed as a format argument, not as a format string, so braces in web-app
        /// messages are written as they are.
        /// </summary>
        public static void LogWebApp(String msg)
        {
            Log("WebApp", msg);
        }
    }
}
