/*
 * A static logging wrapper over one BepInEx log source. It prefixes each message with the calling
 * file's name and line number. Caller-info attributes make the compiler fill those in, so callers
 * pass only the data. Init must run before any call, because every method uses the stored source.
 */
using BepInEx.Logging;
using System.IO;
using System.Runtime.CompilerServices;

namespace HexOfMelancholy {
    static class Log {
        private static ManualLogSource _logSource;

        internal static void Init(ManualLogSource logSource) {
            _logSource = logSource;
        }

        private static string Format(object data, string file, int line) {
            string filename = Path.GetFileName(file);
            return $"[{filename}:{line}] {data}";
        }

        internal static void Debug(object data, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => _logSource.LogDebug(Format(data, file, line));
        internal static void Error(object data, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => _logSource.LogError(Format(data, file, line));
        internal static void Fatal(object data, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => _logSource.LogFatal(Format(data, file, line));
        internal static void Info(object data, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => _logSource.LogInfo(Format(data, file, line));
        internal static void Message(object data, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => _logSource.LogMessage(Format(data, file, line));
        internal static void Warning(object data, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0) => _logSource.LogWarning(Format(data, file, line));
    }
}
