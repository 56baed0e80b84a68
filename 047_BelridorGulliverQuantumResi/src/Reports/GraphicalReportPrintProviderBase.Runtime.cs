/*
 * Abstract base for graphical report print providers, whose subclasses implement Print.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Printing;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalReportPrintProviderBase : Belridor.Gulliver.DomainObjects.FloorPlan.IFloorPlanPrintProvider
    {
        public abstract void Print();
        
    }
}
