// Stand-in for the CLog core's adapter base (GalvoLia.CLog.Core.Common): an adapter reads its level
// from its properties and hands each logger the back end's log manager.
using System;
using System.Collections.Generic;
using GalvoLia.Common.Log;

namespace GalvoLia.CLog.Core.Common {
    /// <summary>
    /// The "level" property is parsed in any case, and an unknown name throws; without it the level
    /// is Info; only "NLog" gets a log manager.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AdapterAttribute : Attribute {
        public AdapterAttribute(string name, Type loggerType) {
            Name = name;
            LoggerType = loggerType;
        }

        public string Name { get; }
        public Type LoggerType { get; }
    }

    public abstract class ExternalLoggerFactoryAdapter : ILoggerSettings {
        protected readonly ILogManager nlogManager;

        protected ExternalLoggerFactoryAdapter(Dictionary<string, string> properties, string adapterName, string externalLibrary) {
            Name = adapterName;
            LogLevel = properties != null && properties.TryGetValue("level", out string level)
                ? Enum.Parse<LogLevels>(level, true) : LogLevels.Info;
            if (externalLibrary == "NLog") nlogManager = new NLogLogManager();
        }

        public string Name { get; }
        public LogLevels LogLevel { get; }

        public CLogger GetLogger(string name, UnityEngine.Object context) => CreateLogger(name, context, null);

        protected abstract CLogger CreateLogger(string name, UnityEngine.Object context, IFormatProvider formatProvider);
    }
}
