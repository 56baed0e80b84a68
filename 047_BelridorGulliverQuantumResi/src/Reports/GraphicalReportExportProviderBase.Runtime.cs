/*
 * Base for graphical report exporters. It stores the print parameters that subclasses read, and
 * leaves both Export overloads abstract.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public abstract class GraphicalReportExportProviderBase : IFloorPlanExportProvider
    {
        protected GraphicalReportExportPrintParameters parameters;

        public abstract string Export();
        public abstract void Export(string outputPath);

        public GraphicalReportExportProviderBase(GraphicalReportExportPrintParameters parameters)
        {
            // Rejecting null here lets subclasses use the parameters field without checking it
            // again.
            if (parameters == null)
            {
                throw new ArgumentException("GraphicalReportExportProviderBase constructor parameters can't be null");
            }

            this.parameters = parameters;
        }
    }
}
