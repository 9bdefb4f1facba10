using System;
using System.IO;
using System.Threading;
using ImageProcessing_CL.Properties;

namespace ImageProcessing_CL
{
    /// <summary>
    /// Holds the program's one-instance lock until it is disposed. Another holder waits up to the
    /// timeout in milliseconds, then gets a TimeoutException. Mono shares a named Mutex only
    /// within its own process, so the lock is a file in the temp folder: FileShare.None keeps
    /// this process out, Lock keeps other processes out.
    /// </summary>
    internal class SingleGlobalInstance : IDisposable
    {
        private FileStream lockFile;

        public SingleGlobalInstance(int timeout)
        {
            string path = Path.Combine(Path.GetTempPath(), Resources.AppName + ".instance");
            DateTime deadline = DateTime.Now.AddMilliseconds(timeout);
            while (true)
            {
                try
                {
                    lockFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    lockFile.Lock(0, 1);
                    return;
                }
                catch (IOException)
                {
                    if (lockFile != null)
                    {
                        lockFile.Dispose();
                    }
                    if (DateTime.Now >= deadline)
                    {
                        throw new TimeoutException();
                    }
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            lockFile.Dispose();
        }
    }
}
