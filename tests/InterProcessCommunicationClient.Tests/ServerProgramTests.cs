/*
 * Starts the server executable with the argument False and redirected standard output, setting the
 * connection variable and data home per test. One test checks that missing connection data ends
 * the program silently and that malformed data is logged as an error through a per-user NLog file
 * in a temporary data home. The other hands the server real pipe handles and checks that it stops
 * once its parent dies.
 */
using System.Diagnostics;
using System.IO.Pipes;
using InterProcessCommunicationUtility;
using Xunit;

namespace InterProcessCommunicationClient.Tests
{
    /// <summary>
    /// The 055 program started directly, with the variable that 012 would set made by hand.
    /// </summary>
    public class ServerProgramTests
    {
        private static Process Start(string connectionData, string dataHome = null)
        {
            var startInfo = new ProcessStartInfo(RemoteObjectTests.ServerPath, "False") { UseShellExecute = false, RedirectStandardOutput = true };
            // The variable is removed first so a value inherited from the test process never
            // reaches the server.
            startInfo.Environment.Remove(Utility.InterprocessCommunicationVarName);
            if (connectionData != null) startInfo.Environment[Utility.InterprocessCommunicationVarName] = connectionData;
            // XDG_DATA_HOME moves the per-user data folder where the logging setup looks for its
            // file.
            if (dataHome != null) startInfo.Environment["XDG_DATA_HOME"] = dataHome;
            return Process.Start(startInfo);
        }

        [Fact]
        public void WithoutConnectionDataReturnsAtOnceAndMalformedDataIsLogged()
        {
            using (Process server = Start(null))
            {
                Assert.True(server.WaitForExit(10000));
                Assert.Equal("", server.StandardOutput.ReadToEnd());
            }

            // The per-user NLog file that 040's default logging setup reads first.
            string dataHome = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(dataHome, "Belridor"));
            // The layout writes the level, a bar and the exception message to the console, which
            // is the exact text asserted below.
            File.WriteAllText(Path.Combine(dataHome, "Belridor", Path.GetFileName(RemoteObjectTests.ServerPath) + ".nlog"),
                "<nlog><targets><target name='out' type='Console' layout='${level}|${exception:format=Message}' /></targets>" +
                "<rules><logger name='*' minlevel='Debug' writeTo='out' /></rules></nlog>");
            using (Process server = Start("pid=1&write=x&", dataHome))
            {
                // Output is read to its end before waiting, so a full output pipe cannot stall the
                // exiting server.
                string output = server.StandardOutput.ReadToEnd();
                Assert.True(server.WaitForExit(10000));
                Assert.Contains("Error|Invalid connection string from parent: pid=1&write=x&", output);
            }
        }

        [Fact]
        public void ServerExitsWhenItsParentExits()
        {
            // A stand-in parent: when it dies, its ends of the pipes close with it.
            using var parent = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
            var reader = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);
            var writer = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable);
            var eventReader = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);
            using Process server = Start($"pid={parent.Id}&write={writer.GetClientHandleAsString()}&" +
                $"read={reader.GetClientHandleAsString()}&eventRead={eventReader.GetClientHandleAsString()}&");
            foreach (var pipe in new[] { reader, writer, eventReader }) pipe.DisposeLocalCopyOfClientHandle();
            // Blocks until the server writes its first 4 bytes, which shows it has started on the
            // pipes.
            reader.ReadExactly(new byte[4]);
            Assert.False(server.WaitForExit(500));

            parent.Kill();
            // Disposing this side's ends as well leaves no pipe open once the parent is gone.
            foreach (var pipe in new[] { reader, writer, eventReader }) pipe.Dispose();
            Assert.True(server.WaitForExit(10000));
        }
    }
}
