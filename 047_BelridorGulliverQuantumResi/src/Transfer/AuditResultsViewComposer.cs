/*
 * Pairs the audit results view model with an AuditResultsView that the service locator resolves
 * under this composer's view name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public class AuditResultsViewComposer : ViewComposer
    {
        public AuditResultsViewComposer(AuditResultsViewModel auditRulesViewModel)
            : base(auditRulesViewModel)
        {
        }

        protected override IView CreateView()
        {
            return ServiceLocator.GetView(typeof(AuditResultsView), ViewName);
        }
    }
}
