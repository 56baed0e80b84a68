/*
 * Composes the report preferences screen: the base class takes the view model, and the view is
 * fetched from the service locator by its type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting {
    public class ReportPreferencesViewComposer : ViewComposer {
    public ReportPreferencesViewComposer (ReportPreferencesViewModel reportPreferencesViewModel) : base((IViewModel) reportPreferencesViewModel) {
    }
    protected override IView CreateView () {
        return this.ServiceLocator.GetView(typeof(ReportPreferencesView));
    }
}
}
