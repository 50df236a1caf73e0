// Stand-in for the logging part of the maker's framework library, which cannot be had here.
// Each entry is written as one line to standard error.
namespace BellaLin.Framework.Net5.Interfaces
{
    public interface ILoggingService
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(Exception exception);
    }
}

namespace BellaLin.Framework.Net5.Logging
{
    using BellaLin.Framework.Net5.Interfaces;

    public static class LoggingProvider
    {
        public static ILoggingService GetLogger(string name) => new NamedLogger(name);

        private sealed class NamedLogger : ILoggingService
        {
            private readonly string _name;

            public NamedLogger(string name) => _name = name;

            public void Debug(string message) => Write("DEBUG", message);
            public void Info(string message) => Write("INFO", message);
            public void Warn(string message) => Write("WARN", message);
            public void Error(Exception exception) => Write("ERROR", $"{exception.GetType().Name}: {exception.Message}");

            private void Write(string level, string text) =>
                Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {_name} {level} {text.ReplaceLineEndings(" ")}");
        }
    }

    /// <summary>Passes each entry to all of the given loggers.</summary>
    public class CompositeLogger : ILoggingService
    {
        private readonly ILoggingService[] _loggers;

        public CompositeLogger(params ILoggingService[] loggers) => _loggers = loggers;

        public void Debug(string message) { foreach (var logger in _loggers) logger.Debug(message); }
        public void Info(string message) { foreach (var logger in _loggers) logger.Info(message); }
        public void Warn(string message) { foreach (var logger in _loggers) logger.Warn(message); }
        public void Error(Exception exception) { foreach (var logger in _loggers) logger.Error(exception); }
    }
}
