/*
 * Links the import summary view model to its view: the base class receives the view model, and
 * CreateView asks the service locator for the view under this composer's ViewName.
 */
namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public class MyProjectsImportSummaryViewComposer : UIFramework.WpfCore.ViewComposer
{
    public MyProjectsImportSummaryViewComposer(MyProjectsImportSummaryViewModel myProjectsImportSummaryViewModel)
        : base(myProjectsImportSummaryViewModel)
    { }

    /// <summary>
    /// Creates the view.
    /// </summary>
    /// <returns>IView reference</returns>
    protected override UIFramework.WpfCore.IView CreateView() => ServiceLocator.GetView(typeof(MyProjectsImportSummaryView), ViewName);
}
