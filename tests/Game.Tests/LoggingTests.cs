/*
 * Checks that a CLogger line reaches NLog's memory target as "level|logger|message" and that a
 * Debug line does not arrive.
 */
using GalvoLia.CLog.Core;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace Game.Tests {
    public class LoggingTests {
        [Fact]
        public void LinesGoThroughTheNLogAdapterAtTheConfiguredLevel() {
            var memory = new MemoryTarget("memory") { Layout = "${level}|${logger}|${message}" };
            var config = new LoggingConfiguration();
            // NLog accepts every level here, so the Debug line missing from the target shows that
            // the filtering happens on the CLog side.
            config.AddRuleForAllLevels(memory);
            LogManager.Configuration = config;

            CLogger logger = CLogManager.Instance.GetLogger("Battle");
            logger.Info("turn {0} starts", 3);
            logger.Debug("below the level of CLog.json");

            Assert.Equal(new[] { "Info|Battle|turn 3 starts" }, memory.Logs);
        }
    }
}
