/*
 * Starts the server with the single argument True and passes it the parent's id and three
 * anonymous pipe handles through the connection variable. The test then reads one length-prefixed
 * message. After the input pipe closes, the server must send nothing more, and killing the parent
 * must end it.
 */
using System.Diagnostics;
using System.IO.Pipes;
using InterProcessCommunicationUtility;
using Xunit;

namespace InterProcessCommunicationClient.Tests
{
    public class PackagedStartTests
    {
        [Fact]
        public void APackagedStartWithoutPackageNameServesAndAClosedInputEndsTheReading()
        {
            using var parent = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
            var reader = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);
            var writer = new AnonymousPipeServerStream(PipeDirection.Out, HandleInheritability.Inheritable);
            var eventReader = new AnonymousPipeServerStream(PipeDirection.In, HandleInheritability.Inheritable);
            // 012 passes "True" and then the package name; an empty name leaves one argument.
            var startInfo = new ProcessStartInfo(RemoteObjectTests.ServerPath, "True") { UseShellExecute = false };
            startInfo.Environment[Utility.InterprocessCommunicationVarName] = $"pid={parent.Id}&write={writer.GetClientHandleAsString()}&" +
                $"read={reader.GetClientHandleAsString()}&eventRead={eventReader.GetClientHandleAsString()}&";
            using Process server = Process.Start(startInfo);
            // Dropping this process's copies of the client handles leaves the server holding the
            // only ones, so a close on either side is seen by the other.
            foreach (var pipe in new[] { reader, writer, eventReader }) pipe.DisposeLocalCopyOfClientHandle();
            var size = new byte[4];
            reader.ReadExactly(size);
            // The first 4 bytes hold the body length in machine byte order; a header of 12 means
            // 12 more bytes are read.
            reader.ReadExactly(new byte[BitConverter.ToInt32(size)]);

            // The parent closes its end of the input pipe: the server answers nothing more.
            writer.Dispose();
            Task<int> nextAnswer = Task.Run(() => reader.Read(new byte[4]));
            Assert.False(nextAnswer.Wait(1000));

            parent.Kill();
            Assert.True(server.WaitForExit(10000));
            reader.Dispose();
            eventReader.Dispose();
        }
    }
}
