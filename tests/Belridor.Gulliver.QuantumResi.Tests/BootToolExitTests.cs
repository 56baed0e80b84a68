using System.ComponentModel;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.QuantumResi.Common;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// Mends of 047's Common folder that a run shows without WPF.
/// </summary>
public class BootToolExitTests
{
    [Fact]
    public void ClosingTheAppAfterTheBootToolFailedToStartDoesNotThrow()
    {
        // As the Tools menu opens the boot tool and the shell closes it when the app exits. The tool stands beside the
        // program but cannot be run here (it is not executable), so its start fails and nothing was started.
        string tool = Path.Combine(Path.GetDirectoryName(typeof(GulliverBootCommunicatorToolHelper).Assembly.Location)!,
            GulliverBootCommunicatorToolHelper.GulliverBootCommunicatorToolRelativePath);
        File.WriteAllText(tool, "not a program");
        try
        {
            Assert.ThrowsAny<Win32Exception>(() => Singleton<GulliverBootCommunicatorToolHelper>.Instance.OpenGulliverBootCommunicatorToolPopup());

            // The exit path asks the tool to close; with no process behind it, that does nothing.
            Singleton<GulliverBootCommunicatorToolHelper>.Instance.CloseGulliverBootCommunicatorToolPopup();
        }
        finally
        {
            File.Delete(tool);
            Singleton<GulliverBootCommunicatorToolHelper>.Cleanup();
        }
    }
}
