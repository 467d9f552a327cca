/*
 * Writes timestamped lines to the log file named in AppSettings, or shows them as a message when
 * no file is set. Diagnostic entries are written only in diag mode and carry the caller's source
 * path, line and member, which the caller-info attributes fill in. Raw source responses can also
 * be saved as numbered files under AppDataPath\Source, and the per-config overload adds the saved
 * file name to the log line.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace

namespace IxsaRen.ExchangeRateImport
{
    internal static class Log
    {
        // https://stackoverflow.com/a/10827929
        // have the compiler add these values for us
        // the [CallerFilePath] saves us from having to hard-code a string with the file name
        internal static void DiagWrite(
            string logEntryText,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = null,
            [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = null,
            [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
            // Nothing is written unless diagnostics are on, but the caller has already built the
            // message string.
            if (AppSettings.IsDiag)
                Write($"Diag: {GetCategory(callerMemberName, callerFilePath, callerLineNumber)}: {logEntryText}");
        }

        internal static string SourceResponseWrite(ExchangeRateSource source, DateTime logTime, string sourceResponse)
        {
            try
            {
                var sourceLogPath = Path.Combine(AppSettings.AppDataPath, "Source");

                if (!Directory.Exists(sourceLogPath))
                    Directory.CreateDirectory(sourceLogPath);

                // The timestamp has one-second resolution, so responses from the same source
                // within one second share this prefix and differ only by the counter.
                var sourceFilenamePrefix = $"{source}_{logTime:yyyyMMdd_HHmmss}";
                // Write source log with the same date, incrementing last digit as needed to make it unique.
                string sourceLogFilename;
                var digit = 1; // last character of sourceLogFilename, start at 1.
                var filenameHasBeenUsed = false;
                // Tries _1, _2 and so on until a name is free; continue still runs the while
                // check, which stays true until a file has been written.
                do
                {
                    sourceLogFilename = $"{sourceFilenamePrefix}_{digit++}.txt";
                    var sourceLogFullPath = Path.Combine(AppSettings.AppDataPath, "Source", sourceLogFilename);
                    if (File.Exists(sourceLogFullPath))
                        continue;
                    using (var sourceLogWriter = new StreamWriter(sourceLogFullPath, false, Encoding.UTF8))
                        sourceLogWriter.Write(sourceResponse);

                    filenameHasBeenUsed = true;
                } while (!filenameHasBeenUsed);

                return sourceLogFilename;
            }
            catch (Exception ex)
            {
                // We don't want to interrupt a transaction if logging has issues, such as a network glitch.
                Write($"LogSource failed: {ex.Message}");
            }

            // Reached only when the try failed: any error from creating the folder to writing the
            // file is logged and gives null, so the caller carries on.
            return null;
        }

        internal static void Write(string logEntryText, DateTime? logTime = null)
        {
            // Appends one line per call and reopens the file each time.
            if (!string.IsNullOrWhiteSpace(AppSettings.LogPathname))
            {
                using (var logWriter = new StreamWriter(AppSettings.LogPathname, true, Encoding.UTF8))
                    logWriter.WriteLine(@"{0:yyyy-MM-dd HH:mm:ss} - {1}",
                        logTime ?? DateTime.Now, logEntryText);
            }
            else
                AppSettings.ShowMessage(logEntryText);
        }

        internal static void Write(Config config, string logEntryText)
        {
            Write($"[{config.ConfigurationName}] {logEntryText}");
        }

        internal static void Write(Config config, string logEntryText, ExchangeRateSource source, string sourceResponse)
        {
            string sourceFilename = null;
            var logTime = DateTime.Now;
            // When source logging is on, the saved file name is added in parentheses; a failed
            // save gives null and so adds "()".
            if (AppSettings.IsLogSource)
                sourceFilename = $" ({SourceResponseWrite(source, logTime, sourceResponse)})";
            // The same logTime stamps both the log line and the source file name, so the two can
            // be matched.
            Write($"[{config.ConfigurationName}] {logEntryText}{sourceFilename}", logTime);
        }

        private static string GetCategory(string callerMemberName, string callerFilePath, int callerLineNumber,
            [System.Runtime.CompilerServices.CallerFilePath] string logFilePath = "")
        {
            // logFilePath is this file's own path, so removing its file name leaves its folder,
            // which is then cut from the caller's path: with folder C:\src\, C:\src\Crypt.cs
            // becomes Crypt.cs.
            return $"[{callerFilePath.Replace(logFilePath.Replace(Path.GetFileName(logFilePath), string.Empty), string.Empty)}:"
                   + $"{callerLineNumber}:{callerMemberName}]";
        }
    }
}
