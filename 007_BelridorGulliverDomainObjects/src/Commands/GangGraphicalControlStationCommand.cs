/*
 * Gangs several graphical control stations into one host. Every device of the other stations moves
 * into the host's control station, each emptied station is deleted, and cross-sheet references on
 * the host are refreshed once at the end.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class GangGraphicalControlStationCommand : CommandBase
    {
        internal IEnumerable<GraphicalControlStation> GraphicalControlStations { get { return graphicalControlStations; } } 

        private IEnumerable<GraphicalControlStation> graphicalControlStations;

        public GangGraphicalControlStationCommand(GraphicalControlStation parent, IEnumerable<GraphicalControlStation> graphicalControlStations) 
            : base(parent)
        {
            // Stored as given and enumerated only when ExecuteDo runs. The host must not appear in
            // it, because every listed station is deleted after its devices move.
            this.graphicalControlStations = graphicalControlStations;
        }

        protected override void ExecuteDo()
        {
            GraphicalControlStation destGraphicalControlStation = (GraphicalControlStation)Target;

            /* Move all Control Station devices into the host control station from the others. This should also 
             * move the GraphicalControlStations and switch buttons */
            List<ControlStation> controlStations = graphicalControlStations.Select(gcs => gcs.AssociatedDomainObject).ToList();

            foreach (ControlStation controlStation in controlStations)
            {
                // ToList copies the device collection first, so moving devices does not alter the
                // sequence being looped over.
                foreach (ControlStationDevice csdToMove in controlStation.ObservableControlStationDevices.ToList())
                {
                    destGraphicalControlStation.AssociatedDomainObject.MoveControlStationDevice(csdToMove);
                }

                // Deleted only after all of its devices are in the host.
                controlStation.Delete();
            }

            destGraphicalControlStation.UpdateAllCrossSheetReferences();
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return "GangGraphicalControlStationCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, graphicalControlStations }; }
        }
    }
}
