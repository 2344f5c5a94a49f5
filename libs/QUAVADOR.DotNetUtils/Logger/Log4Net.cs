using System;
using System.IO;

namespace QUAVADOR.DotNetUtils.Logger
{
    /// <summary>
    /// The program's log: one file a day, Log\yyyyMMdd.log under the user's folder of the program.
    /// </summary>
    public static class Log4Net
    {
        static readonly object m_Lock = new object();

        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        static void Write(string level, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            // This goes to the debug output even when the file can't be written.
            System.Diagnostics.Debug.WriteLine(line);
            try
            {
                var dir = Path.Combine(AppBaseInfo.AppTempFilePath, "Log");
                Directory.CreateDirectory(dir);
                // The lock keeps threads of this process from appending at once.
                lock (m_Lock)
                {
                    // The file name takes the date at the time of writing. Only IO errors are
                    // dropped here.
                    File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
