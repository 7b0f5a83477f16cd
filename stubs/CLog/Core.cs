// Stand-in for the CLog core (GalvoLia.CLog.Core): the logger base, its levels and settings,
// and the manager that builds loggers through the adapter named in CLog.json.
using System;
using System.Collections.Generic;
using System.IO;
using GalvoLia.CLog.Core.Common;
using GalvoLia.CLog.Core.Loggers;
using GalvoLia.Common.Patterns;
using Newtonsoft.Json;

namespace GalvoLia.CLog.Core {
    /// <summary>
    /// Each logger drops lines below its adapter's level by the enum's order, so Warn keeps Warn
    /// and Error calls and Off keeps none; a string message is formatted when arguments are given,
    /// and a null message goes out as empty text. The manager builds its adapter on first use from
    /// CLog.json; an "adapter" entry must name a loadable type with a dictionary constructor,
    /// otherwise Type.GetType or Activator throws.
    /// </summary>
    public enum LogLevels { All, Trace, Debug, Info, Warn, Error, Fatal, Off }

    public interface ILoggerSettings {
        LogLevels LogLevel { get; }
    }

    public abstract class CLogger {
        private readonly ILoggerSettings settings;
        private readonly UnityEngine.Object context;
        private readonly IFormatProvider formatProvider;

        protected CLogger(string name, ILoggerSettings settings, UnityEngine.Object context, IFormatProvider formatProvider) {
            Name = name;
            this.settings = settings;
            this.context = context;
            this.formatProvider = formatProvider;
        }

        public string Name { get; }

        public void Debug(object message, params object[] args) => Write(LogLevels.Debug, message, args);
        public void Info(object message, params object[] args) => Write(LogLevels.Info, message, args);
        public void Warn(object message, params object[] args) => Write(LogLevels.Warn, message, args);
        public void Error(object message, params object[] args) => Write(LogLevels.Error, message, args);

        private void Write(LogLevels level, object message, object[] args) {
            if (level < settings.LogLevel) return;
            if (args != null && args.Length > 0 && message is string format)
                message = string.Format(formatProvider, format, args);
            WriteInternal(level, context, message ?? "", null);
        }

        protected abstract void WriteInternal(LogLevels logLevel, UnityEngine.Object context, object message, Exception exception);
    }

    /// <summary>Builds loggers through the adapter that CLog.json (beside the program) names.</summary>
    public class CLogManager : Singleton<CLogManager> {
        public const string SettingsFile = "CLog.json";
        private ExternalLoggerFactoryAdapter adapter;

        public CLogger GetLogger(string name) {
            if (adapter == null) adapter = CreateAdapter();
            return adapter.GetLogger(name, null);
        }

        public CLogger GetLogger(UnityEngine.Object context, IFormatProvider formatProvider = null) =>
            GetLogger((object)context, formatProvider);

        public CLogger GetLogger(object context, IFormatProvider formatProvider = null) {
            if (adapter == null) adapter = CreateAdapter();
            return adapter.GetLogger(context.GetType().FullName, context as UnityEngine.Object);
        }

        private static ExternalLoggerFactoryAdapter CreateAdapter() {
            string path = Path.Combine(AppContext.BaseDirectory, SettingsFile);
            var properties = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
            Type type = properties.TryGetValue("adapter", out string name) ? Type.GetType(name, true) : typeof(NullLoggerFactoryAdapter);
            return (ExternalLoggerFactoryAdapter)Activator.CreateInstance(type, properties);
        }
    }
}

namespace GalvoLia.CLog.Core.Loggers {
    /// <summary>Drops every line.</summary>
    public class NullLogger : CLogger {
        public NullLogger(ILoggerSettings settings) : base("Null", settings, null, null) { }
        protected override void WriteInternal(LogLevels logLevel, UnityEngine.Object context, object message, Exception exception) { }
    }

    /// <summary>The adapter used when no setting names one: every logger is a NullLogger.</summary>
    public class NullLoggerFactoryAdapter : ExternalLoggerFactoryAdapter {
        public NullLoggerFactoryAdapter(Dictionary<string, string> properties) : base(properties, "NullAdapter", null) { }
        protected override CLogger CreateLogger(string name, UnityEngine.Object context, IFormatProvider formatProvider) => new NullLogger(this);
    }
}
