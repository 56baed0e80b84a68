/*
 * Base class for floor plan exporters. It checks and stores the sheet and the parameters in
 * protected fields, which subclasses read when they implement the two Export overloads: one
 * returns a string, the other writes to a path.
 */
using System;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public abstract class FloorPlanExportProviderBase : IFloorPlanExportProvider
    {
        #region Fields

        protected GraphicalSheet graphicalSheet = null;
        protected FloorPlanExportPrintParameters parameters = null;

        #endregion Fields

        #region Public Methods

        public abstract string Export();

        public abstract void Export(string outputPath);

        #endregion Public Methods

        #region Constructor

        public FloorPlanExportProviderBase(GraphicalSheet graphicalSheet, FloorPlanExportPrintParameters parameters)
        {
            // If either argument is null, an ArgumentException is thrown before any field is set.
            if (graphicalSheet == null || parameters == null)
            {
                throw new ArgumentException("FloorPlanExportProviderBase constructor parameters can't be null");
            }
            this.graphicalSheet = graphicalSheet;
            this.parameters = parameters;
        }

        #endregion Constructor
    }
}
