/*
 * Stand-in for MartinCostello.SqlLocalDb (not served here), written from this project's callers
 * (029's DatabaseRepairer): it manages SQL Server LocalDB instances by running the SqlLocalDb
 * command-line tool that LocalDB installs ("info", "create", "start", "stop", "delete"). Where
 * LocalDB is not installed, as on these machines, starting the tool fails and the call throws.
 */
using System.Diagnostics;

namespace MartinCostello.SqlLocalDb
{
    /// <summary>
    /// The state of one LocalDB instance.
    /// </summary>
    public interface ISqlLocalDbInstanceInfo
    {
        /// <summary>Gets the name of the instance.</summary>
        string Name { get; }

        /// <summary>Gets a value indicating whether the instance is running.</summary>
        bool IsRunning { get; }

        /// <summary>Gets the API that made this instance.</summary>
        SqlLocalDbApi Api { get; }
    }

    /// <summary>
    /// Starts and stops one LocalDB instance.
    /// </summary>
    public interface ISqlLocalDbInstanceManager
    {
        void Start();

        void Stop();
    }

    /// <summary>
    /// Runs the SqlLocalDb tool for the instances of this machine.
    /// </summary>
    public class SqlLocalDbApi : IDisposable
    {
        private const string Tool = "SqlLocalDb";

        public bool InstanceExists(string instanceName)
        {
            return this.Run("info").Split('\n').Any(line => string.Equals(line.Trim(), instanceName, StringComparison.OrdinalIgnoreCase));
        }

        public ISqlLocalDbInstanceInfo GetInstanceInfo(string instanceName)
        {
            // "info <name>" prints "State:   Running" among its lines.
            bool isRunning = this.Run("info", instanceName).Split('\n')
                .Any(line => line.TrimStart().StartsWith("State:", StringComparison.OrdinalIgnoreCase) && line.Contains("Running", StringComparison.OrdinalIgnoreCase));
            return new InstanceInfo(this, instanceName, isRunning);
        }

        public ISqlLocalDbInstanceInfo CreateInstance(string instanceName)
        {
            this.Run("create", instanceName);
            return this.GetInstanceInfo(instanceName);
        }

        public ISqlLocalDbInstanceInfo CreateInstance(string instanceName, string version)
        {
            this.Run("create", instanceName, version);
            return this.GetInstanceInfo(instanceName);
        }

        public void DeleteInstance(string instanceName)
        {
            this.Run("delete", instanceName);
        }

        internal void StartInstance(string instanceName) => this.Run("start", instanceName);

        internal void StopInstance(string instanceName) => this.Run("stop", instanceName);

        public void Dispose()
        {
        }

        private string Run(params string[] arguments)
        {
            var startInfo = new ProcessStartInfo(Tool) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (string argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            using Process process = Process.Start(startInfo)!;
            string output = process.StandardOutput.ReadToEnd();
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"{Tool} {string.Join(' ', arguments)} failed: {error}{output}");
            }

            return output;
        }

        private sealed class InstanceInfo(SqlLocalDbApi api, string name, bool isRunning) : ISqlLocalDbInstanceInfo
        {
            public string Name { get; } = name;

            public bool IsRunning { get; } = isRunning;

            public SqlLocalDbApi Api { get; } = api;
        }
    }

    /// <summary>
    /// Extension methods on <see cref="ISqlLocalDbInstanceInfo"/>.
    /// </summary>
    public static class SqlLocalDbInstanceInfoExtensions
    {
        public static ISqlLocalDbInstanceManager Manage(this ISqlLocalDbInstanceInfo instance)
        {
            return new Manager(instance);
        }

        private sealed class Manager(ISqlLocalDbInstanceInfo instance) : ISqlLocalDbInstanceManager
        {
            public void Start() => instance.Api.StartInstance(instance.Name);

            public void Stop() => instance.Api.StopInstance(instance.Name);
        }
    }
}
