/*
 * Copies the communication assembly into a fresh temp folder and runs plugin discovery over it.
 * PluginService searches files matching a pattern for types with a given base type and creates
 * them by full name; PluginsSupport.FindPlugins searches by interface or full name. xUnit builds a
 * new instance, and so a new folder, for each test and calls Dispose afterwards, which deletes the
 * folder.
 */
using System;
using System.IO;
using System.Threading;
using Rendatro.Communication.Common;
using Rendatro.Communication.Plugins;
using Xunit;

namespace Communication.Tests
{
    public class PluginTests : IDisposable
    {
        const string Base = "Rendatro.Communication.Common.ConnectorBase";
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PluginTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(typeof(ConnectorBase).Assembly.Location, Path.Combine(dir, "Rendatro.Communication.dll"));
        }

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void PluginTypesAreFoundInTheFolderAndCreated()
        {
            var svc = new PluginService(Base, ExamineType.BaseType, dir);
            // Find returns the number of matching types, 3 here; CreateInstance yields an
            // EmptyConnector by name but null for EthernetConnector.
            Assert.Equal(3, svc.Find("Rendatro.*.dll"));
            Assert.IsType<EmptyConnector>(svc.CreateInstance("Rendatro.Communication.Common.EmptyConnector"));
            Assert.Null(svc.CreateInstance("Rendatro.Communication.Common.EthernetConnector"));

            var found = PluginsSupport.FindPlugins(dir, "Rendatro.Communication.Common.IReceiver", ExamineType.Interface);
            Assert.Equal("Rendatro.Communication.Common.EmptyReceiver", Assert.Single(found).ClassName);
            Assert.IsType<EmptyReceiver>(PluginsSupport.CreateInstance(found[0]));
        }

        [Fact]
        public void SearchKeepsToItsPattern()
        {
            var svc = new PluginService(Base, ExamineType.BaseType, dir);
            Assert.Equal(0, svc.Find("Other.*.dll"));
            // With no match, FindPlugins returns null rather than an empty list.
            Assert.Null(PluginsSupport.FindPlugins(dir, "No.Such.Type", ExamineType.FullName));

            int count = -1;
            var done = new ManualResetEventSlim();
            // FindAsync reports its count through the callback on another thread; the event waits
            // up to 5 s for it.
            svc.FindAsync(n => { count = n; done.Set(); });
            Assert.True(done.Wait(5000));
            Assert.Equal(3, count);

            // A Find that ends while the FindAsync callback still runs does not call it again.
            int calls = 0;
            var inside = new ManualResetEventSlim();
            // The callback signals and then sleeps 300 ms, so it is still running while the Find
            // below executes; t is the thread FindAsync started.
            var t = svc.FindAsync(n => { Interlocked.Increment(ref calls); inside.Set(); Thread.Sleep(300); });
            Assert.True(inside.Wait(5000));
            svc.Find("Other.*.dll");
            Assert.True(t.Join(5000));
            Assert.Equal(1, calls);
        }
    }
}
