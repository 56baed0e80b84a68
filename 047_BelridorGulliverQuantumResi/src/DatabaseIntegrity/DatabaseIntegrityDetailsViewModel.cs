/*
 * The database integrity details popup's view model (written from its callers; the first commit
 * lacks it): it lists the issues that 007's DatabaseIntegrityCheckVisitor found and repaired (or
 * could not repair) in the last check of the open project, and reads them again when a check
 * completes. Close closes the popup registered as DatabaseIntegrityDetailsView.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.DatabaseIntegrity
{
    public class DatabaseIntegrityDetailsViewModel : ViewModelBase
    {
        internal const string DatabaseIntegrityDetailsViewKey = "DatabaseIntegrityDetailsView";

        private DatabaseIntegrityCheckVisitor Visitor => Singleton<DatabaseIntegrityCheckVisitor>.Instance;

        public IReadOnlyList<DatabaseIntegrityIssueDetail> IntegrityIssues => Visitor.IntegrityIssues;

        public ICommand CloseCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            CloseCommand = new DelegateCommand<object>(_ => ClosePopupView(DatabaseIntegrityDetailsViewKey));
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            Visitor.IntegrityOperationCompleted += OnIntegrityOperationCompleted;
        }

        private void OnIntegrityOperationCompleted()
        {
            RaisePropertyChangedEvent(nameof(IntegrityIssues));
        }

        protected override void Dispose(bool isDisposing)
        {
            Visitor.IntegrityOperationCompleted -= OnIntegrityOperationCompleted;
            base.Dispose(isDisposing);
        }
    }
}
