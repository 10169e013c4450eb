// Stand-in for BitFactory.Logging: a logger that appends each entry as a line to a file.
using System;
using System.IO;

namespace BitFactory.Logging
{
    public class Logger
    {
        private string m_file;

        public Logger(string file) { this.m_file = file; }

        public void LogInfo(object category, object message) { this.log("Info", category, message); }
        public void LogError(object category, object message) { this.log("Error", category, message); }
        public void LogCritical(object category, object message) { this.log("Critical", category, message); }

        private void log(string severity, object category, object message)
        {
            File.AppendAllText(this.m_file, string.Format("{0:s} [{1}] {2}: {3}{4}", DateTime.Now, severity, category, message, Environment.NewLine));
        }
    }
}
