using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Xunit;

// MockMessageDialogService keeps answers of WPF's MessageBoxResult, so it is made only where WPF runs.
public class MockServiceTests
{
    [Fact]
    public void FileAndFolderDialogsAnswerWithTheScriptedResponsesInOrder()
    {
        var open = new MockOpenFileService();
        open.Enqueue();
        open.Enqueue(() => false);
        var folder = new MockFolderBrowserService();
        folder.ShowDialogResponders.Enqueue(() => FolderBrowserCustomDialogResults.Cancel);

        Assert.True(open.ShowDialog());
        Assert.False(open.ShowDialog());
        Assert.Equal(FolderBrowserCustomDialogResults.Cancel, folder.ShowDialog());
        // A dialog shown more often than it was scripted fails the test that shows it.
        Assert.Throws<ApplicationException>(() => open.ShowDialog());
        Assert.Throws<ApplicationException>(() => folder.ShowDialog());
    }

    [Fact]
    public void TheDialogServiceRecordsWhichDialogsArePreparedAndOpen()
    {
        var dialogs = new MockDialogService();
        DialogHandle handle = dialogs.PrepareDialog("Settings");

        Assert.True(dialogs.IsDialogInitialized("Settings"));
        Assert.False(dialogs.IsDialogOpen("Settings"));
        Assert.True(dialogs.ShowDialog(handle, "Settings"));
        Assert.True(dialogs.IsDialogOpen("Settings"));
        dialogs.Close("Settings");
        Assert.False(dialogs.IsDialogOpen("Settings"));
        Assert.False(dialogs.ShowDialog(null, "none"));
    }
}
