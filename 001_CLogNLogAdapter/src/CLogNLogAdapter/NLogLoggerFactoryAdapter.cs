#region using

using GalvoLia.CLog.Core;
using GalvoLia.CLog.Core.Common;
using GalvoLia.CLog.Core.Loggers;
using CommonLogger = GalvoLia.Common.Log.ILogger;
using CommonLogManager = GalvoLia.Common.Log.ILogManager;
using System;
using System.Collections.Generic;

#endregion

namespace GalvoLia.CLog.Adapters.NLog {
    /// <summary>
    /// Logger factory adapter that creates NLog backed loggers.
    /// </summary>
    [Adapter("NLogLogger", typeof(NLogLogger))]
    public class NLogLoggerFactoryAdapter : ExternalLoggerFactoryAdapter {
        
        #region Constructors

        /// <summary>
        /// Instantiates a <see cref="NLogLoggerFactoryAdapter"/>
        /// </summary>
        /// <param name="properties">
        /// Optional properties for CommonLogger
        /// </param>
        public NLogLoggerFactoryAdapter(Dictionary<string, string> properties) : base(properties, "NLogAdapter", "NLog") {
        }
        
        #endregion

        #region Protected Methods

        /// <summary>
        /// Create Logger based on whether the NLog manager is available.
        /// </summary>
        protected override CLogger CreateLogger(string name, UnityEngine.Object context, IFormatProvider formatProvider) {
            CommonLogger logger = null;

            // When no NLog manager is available, a NullLogger is returned instead, so callers
            // always get a CLogger and never null.
            if (nlogManager != null) {
                logger = nlogManager.GetLogger(name, context, null);
                // The factory passes itself as the logger settings, so log levels come from this
                // adapter.
                return new NLogLogger(name, this, logger, context);
            }
            else 
                return new NullLogger(this);
        }
        
        #endregion
    }
}
