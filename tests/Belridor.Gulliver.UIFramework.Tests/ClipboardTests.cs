/*
 * Tests the shared clipboard singleton. It keeps cut objects and their UI context, drops an object
 * that raises PropertyChanged for IsDeleted, replaces its contents on each SetData, and clears
 * both on ClearClipboard. A null object or null context is refused and the contents stay as they
 * were. The constructor registers a UIEventMessenger in a new container and sets the string
 * resources. Each test clears the clipboard at the end because Clipboard.Instance is shared.
 */
using System.ComponentModel;
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using CommunityToolkit.Mvvm.Messaging;
using Unity;
using Xunit;
using Clipboard = Belridor.Gulliver.UIFramework.WpfCore.Clipboard;

public class ClipboardTests
{
    private sealed class Fixture : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The clipboard removes an object when it raises IsDeleted.
        /// </summary>
        public void Delete() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsDeleted"));
    }

    public ClipboardTests()
    {
        // The clipboard announces its changes through the service locator's event messenger, as the
        // bootstrapper registers it.
        var container = new UnityContainer();
        // The messenger is registered in a new container that replaces the service locator's
        // container.
        container.RegisterInstance<IUIEventMessenger>(new UIEventMessenger(new StrongReferenceMessenger(), null));
        Singleton<ServiceLocator>.Instance.Container = container;
        // The refusal's text comes from the shipped string table.
        I18NConfiguration.ResourceFolderPath = Path.Combine(AppContext.BaseDirectory, I18NConfiguration.resourceFolderName);
        I18NConfiguration.CurrentUICulture = new CultureInfo("en-US");
    }

    [Fact]
    public void CutObjectsStayOnTheClipboardUntilReplacedOrDeleted()
    {
        var clipboard = Clipboard.Instance;
        var first = new Fixture();
        var second = new Fixture();

        // Here the context is passed first; the later call passes it last.
        clipboard.SetData(UIContext.Design, first, second);
        Assert.Equal(new object[] { first, second }, clipboard.ClipboardData);
        Assert.Same(UIContext.Design, clipboard.CurrentUIContext);

        first.Delete();
        Assert.Equal(new object[] { second }, clipboard.ClipboardData);

        var other = new Fixture();
        clipboard.SetData(other, UIContext.Programming);
        Assert.Equal(new object[] { other }, clipboard.ClipboardData);
        // second was dropped when other replaced it, so deleting it leaves the one item in place.
        second.Delete();
        Assert.Single(clipboard.ClipboardData);

        clipboard.ClearClipboard();
        Assert.Empty(clipboard.ClipboardData);
        Assert.Null(clipboard.CurrentUIContext);
    }

    [Fact]
    public void NothingIsCutWithoutAnObjectAndAContext()
    {
        var clipboard = Clipboard.Instance;
        var kept = new Fixture();
        clipboard.SetData(UIContext.Design, kept);

        // A single null among the objects refuses the whole call, and kept stays on the clipboard.
        Assert.Throws<BelridorInvalidArgumentException>(() => clipboard.SetData(UIContext.Design, kept, null));
        Assert.Throws<BelridorInvalidArgumentException>(() => clipboard.SetData(new Fixture(), null));
        Assert.Equal(new object[] { kept }, clipboard.ClipboardData);
        clipboard.ClearClipboard();
    }
}
