/*
 * Supplies the choice lists for the initial and delayed door-sensor timeouts, built once on first
 * read and then reused. Enablement and refresh come from GPDViewModelBase.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The attribute limits this view model to the two listed product types.
    /// </summary>
    [ValidProductTypes(ProductTypes = new Infrastructure.Configuration.ProductType[] {
                    Infrastructure.Configuration.ProductType.Horizon_GU, Infrastructure.Configuration.ProductType.Horizon_US})]
    public class GPDTimeoutViewModel : GPDViewModelBase
    {
        private List<ushort> initialGPDTimeoutCollection;
        public List<ushort> InitialGPDTimeoutCollection
        {
            get
            {
                if(initialGPDTimeoutCollection == null)
                {
                    initialGPDTimeoutCollection = new List<ushort>();
                    // Enumerable.Range takes a start and a count, so 15 with 106 gives values 15
                    // through 120.
                    initialGPDTimeoutCollection.AddRange(Enumerable.Range(15, 106).Select(number => (ushort)number));
                }
                return initialGPDTimeoutCollection;
            }
        }
        private List<ushort> delayedGPDTimeoutCollection;
        public List<ushort> DelayedGPDTimeoutCollection
        {
            get
            {
                if(delayedGPDTimeoutCollection == null)
                {
                    delayedGPDTimeoutCollection = new List<ushort>();
                    // A start of 1 and a count of 120 give values 1 through 120.
                    delayedGPDTimeoutCollection.AddRange(Enumerable.Range(1, 120).Select(number => (ushort)number));
                }
                return delayedGPDTimeoutCollection;
            }
        }
    }
}
