/*
 * Runs parts of the program's process, service and directory code that work off Windows. On Linux
 * the helper launch is driven against a copy of sleep named like the helper, started either in
 * this session or in a new one, and the test checks which copies survive. ServiceUtil is fed
 * exceptions shaped like failed service calls and must map each to a connection status. The
 * directory checks are given an undefined context, and a mail recipient's native structure is read
 * back from its handle.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Security;
using Belridor.Gulliver.Infrastructure.ActiveDirectoryFramework;
using Belridor.Gulliver.Infrastructure.ConnectSyncService;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities.EmailManager;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The launch of the sync service helper (056, not built): the manager finds running copies by the
/// helper's process name, so a test copy of sleep(1) under that name stands for a copy left running,
/// and the helper program itself is absent from the program's folder. The directory checks and the
/// mail recipient, as far as they run off Windows.
/// </summary>
public class InterProcessWindowsTests
{
    /// <summary>
    /// The copy has no extension, so its process name is exactly the one the manager searches for.
    /// </summary>
    private static Process StartCopyNamedConnectSyncService(string folder, bool inAnotherSession)
    {
        string copy = Path.Combine(folder, "ConnectSyncService");
        File.Copy("/bin/sleep", copy, true);
        // The copy needs to be executable before it can be started.
        File.SetUnixFileMode(copy, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        // setsid execs the program in place in a new session, so the process keeps its id.
        var process = inAnotherSession ? Process.Start("setsid", [copy, "60"]) : Process.Start(copy, "60");
        // Polls up to 50 times 20 ms, about one second, until the process is visible by name; it
        // returns even if it never appears.
        for (int wait = 0; wait < 50 && Process.GetProcessesByName("ConnectSyncService").Length == 0; wait++)
        {
            Thread.Sleep(20);
        }
        return process;
    }

    private static void RunWithCopy(bool inAnotherSession, Action<Process> check)
    {
        // On other systems the test body is skipped and the test passes.
        if (!OperatingSystem.IsLinux())
        {
            return;
        }
        string folder = Directory.CreateTempSubdirectory("connect-sync").FullName;
        using Process copy = StartCopyNamedConnectSyncService(folder, inAnotherSession);
        try
        {
            check(copy);
        }
        finally
        {
            // The copy may already be gone when the manager killed it; killing only a live one
            // avoids an exception.
            if (!copy.HasExited)
            {
                copy.Kill();
                // Waiting for exit leaves no process under that name for the next test.
                copy.WaitForExit();
            }
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void TheSyncServiceAlreadyRunningInThisSessionIsKeptAndNoneIsLaunched()
    {
        RunWithCopy(inAnotherSession: false, copy =>
        {
            Assert.True(ConnectSyncServiceManager.LaunchConnectSyncService());

            Assert.False(copy.HasExited);
            // Exactly one process carries the name, the copy, so nothing new was launched.
            Assert.Equal([copy.Id], Process.GetProcessesByName("ConnectSyncService").Select(p => p.Id));
        });
    }

    [Fact]
    public void ACopyInAnotherSessionIsKilledAndAMissingHelperIsReportedAsNotLaunched()
    {
        RunWithCopy(inAnotherSession: true, copy =>
        {
            // Precondition: setsid really put the copy in another session.
            Assert.NotEqual(Process.GetCurrentProcess().SessionId, Process.GetProcessById(copy.Id).SessionId);

            // The stale copy goes; ConnectSyncService.exe is not in the program's folder, so the
            // launch fails and the manager answers false instead of throwing.
            Assert.False(ConnectSyncServiceManager.LaunchConnectSyncService());

            // Up to three seconds for the manager's kill to take effect.
            Assert.True(copy.WaitForExit(3000));
            Assert.Empty(Process.GetProcessesByName("ConnectSyncService"));
        });
    }

    [Fact]
    public void AFailedServiceCallIsToldApartByItsException()
    {
        const string url = "https://services.example.test/";
        // A socket AccessDenied two levels down maps to a firewall block, while HostNotFound at
        // the same depth maps to an invalid URL.
        var firewall = new EndpointNotFoundException("refused", new WebException("refused", new SocketException((int)SocketError.AccessDenied)));
        var unreachable = new EndpointNotFoundException("no such host", new WebException("no such host", new SocketException((int)SocketError.HostNotFound)));

        Assert.Equal(BelridorServiceConnectionStatus.FirewallBlockingBelridorService, ServiceUtil.TroubleShootServiceURL(url, firewall));
        Assert.Equal(BelridorServiceConnectionStatus.InvalidURL, ServiceUtil.TroubleShootServiceURL(url, unreachable));
        Assert.Equal(BelridorServiceConnectionStatus.InvalidURL, ServiceUtil.TroubleShootServiceURL(url, new UriFormatException()));
        Assert.Equal(BelridorServiceConnectionStatus.TimeOut, ServiceUtil.TroubleShootServiceURL(url, new TimeoutException()));
        Assert.Equal(BelridorServiceConnectionStatus.NetworkBlockingBelridorService, ServiceUtil.TroubleShootServiceURL(url, new MessageSecurityException("unsigned reply")));
        // An exception type with no mapping gives Unknown.
        Assert.Equal(BelridorServiceConnectionStatus.Unknown, ServiceUtil.TroubleShootServiceURL(url, new InvalidOperationException()));
    }

    [Fact]
    public void AUserOfNoDirectoryContextFailsEveryDirectoryCheckWithoutALookup()
    {
        // NotDefined is the context under which every check below must fail.
        const ContextTypeEnum none = ContextTypeEnum.NotDefined;

        Assert.False(ActiveDirectory.ValidateContext(none, "WORKSTATION"));
        Assert.False(ActiveDirectory.ValidateLogin("designer", "secret", none, "WORKSTATION"));
        Assert.False(ActiveDirectory.ValidateUser("designer", none, "WORKSTATION") || ActiveDirectory.ValidateGroup("designer", none, "WORKSTATION"));
        Assert.Null(ActiveDirectory.GetCompleteUserGroups("designer", none, "WORKSTATION"));
        // The out names are set to empty strings rather than left unset.
        ActiveDirectory.GetFirstAndLastName("designer", out string firstName, out string lastName, none, "WORKSTATION");
        Assert.Equal((string.Empty, string.Empty), (firstName, lastName));
    }

    [Fact]
    public void TheMailRecipientGoesOnTheToLineUnderItsAddressAndAnEmptyAddressGivesNone()
    {
        // The recipient is disposable, so its native handle is released at the end.
        using var recipient = new MailRecipient { EmailAddress = "installer@example.test" };

        // The handle points at a native recipient structure, copied into a managed one here.
        var described = Marshal.PtrToStructure<MAPIMailHelper.MapiRecipDesc>(recipient.GetHandleOfMailRecipient());

        Assert.Equal((int)RecipientTypes.MAPI_TO, described.recipientClass);
        // The address fills both the display name and the address.
        Assert.Equal(("installer@example.test", "installer@example.test"), (described.name, described.address));

        recipient.EmailAddress = string.Empty;
        // An empty address yields a zero handle instead of a structure.
        Assert.Equal(IntPtr.Zero, recipient.GetHandleOfMailRecipient());
    }
}
