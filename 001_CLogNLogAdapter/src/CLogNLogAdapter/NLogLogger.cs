#region using

using GalvoLia.Common.Log;
using GalvoLia.CLog.Core;
using GalvoLia.CLog.Core.Loggers;

using CommonLogger = GalvoLia.Common.Log.ILogger;
using CommonLogManager = GalvoLia.Common.Log.ILogManager;
using System;
using UnityEngine;

#endregion

namespace GalvoLia.CLog.Adapters.NLog {
    /// <summary>
    /// NLog Logger Adapter.
    /// </summary>
    public class NLogLogger : CLogger {

        #region Private Member Variables

        private readonly CommonLogger logger;                   // NLog logger object

        #endregion

        #region Constructor

        /// <summary>
        /// Instantiates a Adapter for NLog.
        /// </summary>
        /// <param name="name">Name of logger.</param>
        /// <param name="loggerSettings">Log level settings for logger.</param>
        /// <param name="logger">Common log interface.</param>
        /// <param name="context">Context for logger to check for if Unity object.</param>
        protected internal NLogLogger(string name, ILoggerSettings loggerSettings, CommonLogger logger, UnityEngine.Object context) : base(name, loggerSettings, context, null) {
            // Every write goes through this logger. The factory only builds this class when
            // nlogManager is available.
            this.logger = logger;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Method called to write a log message to the underlying NLog logger.
        /// </summary>
        protected override void WriteInternal(LogLevels logLevel, UnityEngine.Object context, object message, Exception exception) {
            // The message must not be null, because ToString is called on it directly. The context
            // passed with this call is forwarded, not the one given at construction.
            this.logger.Log(logLevel, context, exception, message.ToString());
        }

        #endregion
    }
}
