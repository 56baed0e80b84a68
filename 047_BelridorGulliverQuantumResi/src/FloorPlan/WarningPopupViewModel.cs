/*
 * Holds the header and warning lines for the warning popup. Both stay null until Initialize is
 * called, and each assignment raises its own change notification.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class WarningPopupViewModel : ViewModelBase
    {
        public void Initialize(string header, IEnumerable<string> warnings)
        {
            Initialize();
            this.Header = header;
            OnPropertyChanged(nameof(Header));

            // Null, empty and duplicate warnings are dropped, so {"A", "", "A", "B"} shows as A
            // and B. The query is deferred and runs again each time the view enumerates it.
            Warnings = warnings.Where(item => !string.IsNullOrEmpty(item)).Distinct();            
            OnPropertyChanged(nameof(Warnings));
        }

        public IEnumerable<string> Warnings
        {
            get;
            private set;
        }

        public string Header
        {
            get;
            private set;
        }
    }
}
