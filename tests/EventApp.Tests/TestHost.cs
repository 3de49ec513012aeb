using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EventApp.Tests
{
    /// <summary>One device stand-in for the whole test run, its data in a fresh temp folder.</summary>
    public static class TestHost
    {
        static readonly object gate = new object();
        static bool deviceReady;

        public static void EnsureDevice()
        {
            lock (gate)
            {
                if (deviceReady) return;
                var dir = Path.Combine(Path.GetTempPath(), "eventapp-tests-" + Guid.NewGuid().ToString("N"));
                AndroidHost.Host.Init(dir);
                deviceReady = true;
            }
        }
    }
}
