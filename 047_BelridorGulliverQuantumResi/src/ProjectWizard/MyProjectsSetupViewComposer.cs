/*
 * Hands the wizard a MyProjectsSetupView, resolved through the service locator under the ViewName
 * that the wizard composer assigns.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard;

public class MyProjectsSetupViewComposer : ViewComposer
{
    public MyProjectsSetupViewComposer(MyProjectsSetupViewModel myProjectsSetupViewModel) : base(myProjectsSetupViewModel)
    {
    }

    protected override IView CreateView()
    {
        return ServiceLocator.GetView(typeof(MyProjectsSetupView), ViewName);
    }
}
