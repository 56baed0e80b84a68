using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Xunit;

// Execute reaches WPF's MouseEventArgs (it skips logging mouse events), so it runs only on Windows;
// the can-execute rules below run anywhere.
public class DelegateCommandTests
{
    [Fact]
    public void CanExecuteAsksThePredicate()
    {
        var command = new DelegateCommand<int>(_ => { }, value => value > 0);

        Assert.True(command.CanExecute(3));
        Assert.False(command.CanExecute(-1));
        Assert.True(new DelegateCommand<int>(_ => { }).CanExecute(-1));
    }

    [Fact]
    public void APreValidationFailureDisablesUnlessTheViolationDelegateAllowsIt()
    {
        Func<int, bool> refuses = _ => throw new PreValidationException("not yet");

        Assert.False(new DelegateCommand<int>(_ => { }, refuses).CanExecute(1));
        Assert.True(new DelegateCommand<int>(_ => { }, refuses, (value, _) => value == 1).CanExecute(1));
        Assert.False(new DelegateCommand<int>(_ => { }, refuses, (value, _) => value == 1).CanExecute(2));
        // Any other failure of the predicate leaves the command enabled.
        Assert.True(new DelegateCommand<int>(_ => { }, _ => throw new InvalidOperationException()).CanExecute(1));
    }

    [Fact]
    public void ACommandNeedsAnExecuteOrACanExecuteDelegate()
    {
        Assert.Throws<ArgumentNullException>(() => new DelegateCommand<int>(null, null));
        Assert.True(new DelegateCommand<int>(null, _ => true).CanExecute(0));
    }
}
