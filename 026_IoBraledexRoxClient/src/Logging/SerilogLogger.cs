/*
 * Adapts the core logging interface to Serilog's static Log, so output goes wherever the global
 * Serilog logger is configured to write.
 */
using System;
using Io.Braledex.Rox.Core.Logging;
using Serilog;

namespace Io.Braledex.Rox.Client.Logging
{
    class SerilogLogger : Core.Logging.ILogger
    {
        private readonly VerboseLevel _verboseLevel;

        public SerilogLogger(VerboseLevel verboseLevel)
        {
            _verboseLevel = verboseLevel;
        }

        /// <summary>
        /// Debug and warning messages are written only at VerboseLevel.Debug, while errors are
        /// always passed on; Serilog still applies its own minimum level.
        /// </summary>
        public bool IsDebugLevel() => _verboseLevel == VerboseLevel.Debug;
        public void Debug(string message)
        {
            if (IsDebugLevel())
                Log.Debug(message);
        }
        public void Debug(string message, Exception ex)
        {
            if (IsDebugLevel())
                Log.Debug(ex, message);
        }

        public void Warn(string message)
        {
            if (IsDebugLevel())
                Log.Warning(message);
        }
        public void Warn(string message, Exception ex)
        {
            if (IsDebugLevel())
                Log.Warning(ex, message);
        }

        public void Error(string message)
        {
            Log.Error(message);
        }
        public void Error(string message, Exception ex)
        {
            Log.Error(ex, message);
        }
    }
}
