// Stand-in for the XLog logging library: LogManager.Default.GetLogger(name) gives a Logger whose
// calls print "[Level] name: message" to the console.
using System;

namespace XLog
{
    public class LogManager
    {
        public static LogManager Default { get; } = new LogManager();

        public Logger GetLogger(string name) => new Logger(name);
    }

    public class Logger
    {
        private readonly string _name;

        public Logger(string name) { _name = name; }

        public void Debug(string message) => Write("Debug", message);
        public void Info(string message) => Write("Info", message);
        public void Error(string message) => Write("Error", message);

        private void Write(string level, string message) => Console.WriteLine($"[{level}] {_name}: {message}");
    }
}
