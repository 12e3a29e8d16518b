/*
 * Drives FileLogger through start, write and stop cycles in a temporary directory. The day's log
 * file is then read back to check the header line, the entry layout and that no line is lost. Each
 * test stops the logger again and removes its directory in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rendatro.Logging;
using Xunit;

namespace Rendatro.Tests
{
    public class LoggingTests
    {
        static void Stop(LoggerBase log)
        {
            // Stop runs on a pool thread with a five-second limit, so a hung stop fails the test
            // instead of blocking it.
            Assert.True(Task.Run(() => log.Stop()).Wait(5000), "Stop hung");
        }

        // Entries go through the queue to the day's file on the dispatch thread; a stopped
        // logger drops entries and, started again, appends with a new writer.
        [Fact]
        public void FileLogger_WritesQueuedEntriesAndAgainAfterRestart()
        {
            var dir = Path.Combine(Path.GetTempPath(), "rds-log-" + Guid.NewGuid().ToString("N"));
            var log = new FileLogger(dir);
            try
            {
                log.Start();
                log.Write("first {0}", 1);
                log.WriteEx(new InvalidOperationException("boom"), "info");
                Stop(log);
                log.Write("while stopped");
                log.Start();
                log.Write("second", LogEventType.Warning);
                Stop(log);

                var lines = File.ReadAllLines(log.CurrentLogFile);
                Assert.StartsWith("Start logging: ", lines[0]);
                // Queued entries carry ";-" and the level padded to 12 characters ("Information ",
                // "Error       ", "Warning     "), followed by the text.
                Assert.EndsWith(";-Information first 1", lines[1]);
                Assert.Contains(";-Error       System.InvalidOperationException: boom", lines[2]);
                Assert.Contains(lines, l => l.EndsWith(";-Warning     second"));
                Assert.DoesNotContain(lines, l => l.Contains("while stopped"));
                Assert.Throws<ArgumentNullException>(() => log.Write("no args {0}", new object[0]));
            }
            finally
            {
                // This second stop covers a failure before the stops inside the test, and it must
                // also return when the logger is already stopped.
                Stop(log);
                Directory.Delete(dir, true);
            }
        }

        // WriteDirectly on the caller's thread and queued entries share one writer: no line is lost or torn.
        [Fact]
        public void FileLogger_WriteDirectlyBesideQueuedEntriesKeepsEveryLine()
        {
            var dir = Path.Combine(Path.GetTempPath(), "rds-log-" + Guid.NewGuid().ToString("N"));
            var log = new FileLogger(dir);
            try
            {
                log.Start();
                log.Write("open");
                // The direct writes start only after the queued write has created the day's file.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(log.CurrentLogFile), 5000));
                var direct = Task.Run(() => { for (int i = 0; i < 5000; i++) log.WriteDirectly("direct line", LogEventType.Information); });
                for (int i = 0; i < 5000; i++) log.Write("queued line");
                Assert.True(direct.Wait(5000));
                Stop(log);

                var lines = File.ReadAllLines(log.CurrentLogFile);
                // Direct lines end with the level and a space but without the ";-" of queued
                // lines, which lets the two counts be told apart.
                Assert.Equal(5000, lines.Count(l => l.EndsWith(" Information direct line")));
                Assert.Equal(5000, lines.Count(l => l.EndsWith(";-Information queued line")));
            }
            finally
            {
                Stop(log);
                Directory.Delete(dir, true);
            }
        }
    }
}
