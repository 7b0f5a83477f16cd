// Stand-in for GalvoLia.Common.Log: the log back end's interfaces, and the one for NLog
// (the real NLog package), which hands each line to NLog's logger of that name.
using System;
using GalvoLia.CLog.Core;

namespace GalvoLia.Common.Log {
    /// <summary>
    /// The NLog manager ignores context and format provider; a line at Off is dropped, All goes out
    /// as Trace and Fatal as Fatal.
    /// </summary>
    public interface ILogger {
        void Log(LogLevels level, UnityEngine.Object context, Exception exception, string message);
    }

    public interface ILogManager {
        ILogger GetLogger(string name, UnityEngine.Object context, IFormatProvider formatProvider);
    }

    public class NLogLogManager : ILogManager {
        public ILogger GetLogger(string name, UnityEngine.Object context, IFormatProvider formatProvider) =>
            new NLogCommonLogger(NLog.LogManager.GetLogger(name));

        private class NLogCommonLogger : ILogger {
            private readonly NLog.Logger logger;

            public NLogCommonLogger(NLog.Logger logger) { this.logger = logger; }

            public void Log(LogLevels level, UnityEngine.Object context, Exception exception, string message) {
                if (level == LogLevels.Off) return;
                NLog.LogLevel nlogLevel = level switch {
                    LogLevels.All or LogLevels.Trace => NLog.LogLevel.Trace,
                    LogLevels.Debug => NLog.LogLevel.Debug,
                    LogLevels.Info => NLog.LogLevel.Info,
                    LogLevels.Warn => NLog.LogLevel.Warn,
                    LogLevels.Error => NLog.LogLevel.Error,
                    _ => NLog.LogLevel.Fatal
                };
                logger.Log(nlogLevel, exception, message);
            }
        }
    }
}
