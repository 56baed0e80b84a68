using Belridor.Gulliver.UIFramework.WpfCore;
using Unity;
using Xunit;

public class LifetimeManagerTests
{
    public interface IShared
    {
    }

    public sealed class Shared : IShared, IRemoveCallable
    {
        public Func<bool> TryToRemove { get; set; }
    }

    [Fact]
    public void AnExternallyControlledSingletonLivesWhileItIsInUse()
    {
        // As the bootstrapper registers the UI event messenger.
        var container = new UnityContainer();
        container.RegisterType<IShared, Shared>(new ExternalControlledLifetimeManager());

        var first = (Shared)container.Resolve<IShared>();
        Assert.Same(first, container.Resolve<IShared>());
        Assert.NotNull(first.TryToRemove);

        // Two users took it: the first release keeps it, the second drops it from the container.
        Assert.False(first.TryToRemove());
        Assert.True(first.TryToRemove());
        Assert.Null(first.TryToRemove);
        Assert.NotSame(first, container.Resolve<IShared>());
    }
}
