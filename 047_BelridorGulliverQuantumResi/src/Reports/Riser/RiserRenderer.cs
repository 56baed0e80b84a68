/*
 * Builds a tree of riser views from nested view data through one shared instance, using a creation
 * strategy chosen by drawing type. CreateRisers records the page size in ReportSize and fetches
 * the strategy from RiserViewCreatorFactory. It then recurses depth-first, so each view receives
 * its children already built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserRenderer : Singleton<RiserRenderer>
    {
        public Size ReportSize { private set; get; }
        public ScaleFactor RiserGridScaleFactor { get; set; }
        public ScaleFactor RiserNetworkItemScaleFactor { get; set; }

        public ScaleFactor RiserWiringNotesScaleFactor { get; set; }

        private RiserRenderer()
        {
        }

        public IRiserView CreateRisers(IRiserViewData riserViewData, ReportDrawingType drawingType, Size size)
        {
            ReportSize = size;

            IRiserViewCreator controlCreatorStrategy =
                Singleton<RiserViewCreatorFactory>.Instance.GetControlDrawingStrategy(drawingType);

            //Create the Top riser control
            return CreateRiserControl(riserViewData, controlCreatorStrategy);
        }
        /// <summary>
        /// Children are built in ascending SortOrder, and OrderBy is stable, so equal orders keep
        /// their data order. If the strategy returns null for a node, its whole subtree is skipped
        /// and null is returned.
        /// </summary>
        private IRiserView CreateRiserControl(IRiserViewData riserViewData, IRiserViewCreator controlCreatorStrategy)
        {
            IRiserView riserViewControl = controlCreatorStrategy.GetRiserView(riserViewData);

            if (riserViewControl != null)
            {
                List<IRiserView> items = new List<IRiserView>();
                foreach (var item in riserViewData.ChildViewData.OrderBy(item => item.SortOrder))
                {
                    IRiserView child = CreateRiserControl(item, controlCreatorStrategy);
                    if (child != null)
                    {
                        items.Add(child);
                    }
                }

                if (items.Any())
                {
                    riserViewControl.AddChildRange(items);
                }
            }
            return riserViewControl;
        }
    }
}
