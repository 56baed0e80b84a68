/*
 * Provides the project color popup's close command, which closes the popup named
 * "ProjectColorSelectionView". Its command is created after the base class has configured its own.
 */
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectColorSelection;

public class ProjectColorSelectionViewModel : ViewModelBase
{
    public ICommand CloseCommand { get; private set; }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        CloseCommand = new DelegateCommand<object>(CloseHandler);
    }

    public void CloseHandler(object parameter)
    {
        ClosePopupView("ProjectColorSelectionView");
    }
}
