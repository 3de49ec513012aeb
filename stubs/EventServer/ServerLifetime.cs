// Stand-in for the backend's hosting lifetime: the server lives inside another process, so signals stay that process's.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;

namespace EventServer
{
    /// <summary>Replaces the console lifetime, which would swallow Ctrl+C and SIGTERM to stop only the server.</summary>
    sealed class ServerLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
