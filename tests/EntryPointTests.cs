/*
 * Drives the plug-in entry point against the Host stub, with console output captured. One test
 * checks that construction registers NewPay and sends a Sentry event, and that disposal
 * unregisters it with a start warning and a final stop line logged. The other checks that missing
 * operations are logged as an error, not thrown.
 */
using System;
using System.IO;
using Resto.Front.Api;
using Sentry;
using Xunit;

namespace Plugin.Tests
{
    public class EntryPointTests
    {
        private readonly StringWriter output = new StringWriter();

        public EntryPointTests()
        {
            Console.SetOut(output);
        }

        [Fact]
        public void StartsAndStopsThePlugin()
        {
            var host = new Host("Till 7", "Bistro Nord");

            var plugin = new EntryPoint();
            Assert.Equal(new[] { "NewPay" }, host.PaymentSystems);
            Assert.NotEqual(SentryId.Empty, SentrySdk.LastEventId);
            plugin.Dispose();

            Assert.Empty(host.PaymentSystems);
            Assert.Contains("WARN  Start project:\"iiko-fps\", version:\"0.8.1\", env:\"dev\"", output.ToString());
            Assert.EndsWith("Plugin stopped." + Environment.NewLine, output.ToString());
        }

        [Fact]
        public void StartWithoutOperationsIsLoggedNotThrown()
        {
            new Host("Till 7", "Bistro Nord");
            // Host's constructor sets Operations, so it has to be cleared afterwards.
            Resto.Front.Api.PluginContext.Operations = null;

            new EntryPoint().Dispose();

            Assert.StartsWith("ERROR ", output.ToString());
            Assert.EndsWith("Plugin stopped." + Environment.NewLine, output.ToString());
        }
    }
}
