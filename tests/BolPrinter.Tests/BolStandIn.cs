using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BolPrinter.Tests
{
    /// <summary>
    /// Starts the BOL stand-in (stubs/BolStub) on the port of the tests' App.config, with fresh data, for the tests of
    /// the "Bol" collection, and stops it after them.
    /// </summary>
    public sealed class BolStandIn : IDisposable
    {
        /// <summary>
        /// Must equal the port in the tests' App.config. The photo tests also build their links
        /// from this value.
        /// </summary>
        public const int Port = 8086;
        private readonly Process _Process;

        public BolStandIn()
        {
            // Mono, in xunit's test AppDomain, loses the appSettings once HttpUtility reads its encoder from the web
            // configuration (xunit/xunit#728): give it the default encoder first, as a program's own domain has it.
            System.Web.Util.HttpEncoder.Current = System.Web.Util.HttpEncoder.Default;

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BolStub.exe");
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", exe, Port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            _Process = Process.Start(start);
            // This blocks until the stub writes its first line. A null means the process ended
            // before writing one.
            string ready = _Process.StandardOutput.ReadLine();
            if (ready == null || !ready.StartsWith("BolStub:"))
                throw new InvalidOperationException("The BOL stand-in did not start: " + ready);
        }

        public void Dispose()
        {
            // Kill fails on a process that has already exited, hence the check.
            if (!_Process.HasExited) _Process.Kill();
            _Process.Dispose();
        }
    }

    [CollectionDefinition("Bol")]
    public class BolCollection : ICollectionFixture<BolStandIn>
    {
    }
}
