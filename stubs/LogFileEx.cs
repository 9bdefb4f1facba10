// Stand-in for the outside debug log library: Init appends a start line to
// <temp folder>/<name>.log.
using System;
using System.IO;

namespace Log2.Common
{
    public static class LogFileEx
    {
        public static void Init(string name)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), name + ".log"),
                "[" + DateTime.Now + "] started" + Environment.NewLine);
        }
    }
}
