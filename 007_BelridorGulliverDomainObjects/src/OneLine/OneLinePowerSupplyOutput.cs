/*
 * Models a power supply output on a diagram and links it both ways with the items it feeds.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLinePowerSupplyOutput : OneLineItem, IOneLinePowerSupplyOutput
    {
        
        /// <summary>
        /// powerSupplyOutput and oneLinePowerDrawingItems must not be null, since both are
        /// dereferenced here.
        /// </summary>
        public OneLinePowerSupplyOutput(DomainObjectBase powerSupplyOutput, List<IOneLineItem> oneLinePowerDrawingItems, int connectedToLoadWire, IOneLineItem device)
            : base(OneLineItemType.PowerSupplyOutput,false,true, device)
        {
            this.ID = powerSupplyOutput.Id;
            this.ConnectedToLoadWire = connectedToLoadWire;
            this.PowerSupplyAssignedTo = device;
            // AsReadOnly wraps the caller's list without copying it, so later changes to that list
            // show through.
            this.OneLinePowerDrawingItems = oneLinePowerDrawingItems.AsReadOnly();
            foreach (IOneLineItem oneLineItem in oneLinePowerDrawingItems)
            {
                // A control station itself is never linked; each of its devices is linked instead.
                // The cast requires such items to implement IOneLineControlStation.
                if (oneLineItem.OneLineItemType == OneLineItemType.ControlStation)
                {
                    foreach (IOneLineControlStationDevice csDevice in ((IOneLineControlStation)oneLineItem).ControlStationDevices)
                    {
                        csDevice.PowerSupplyOutputAssignedTo = this;
                    }
                    continue;
                }
                // Every other item points back to this output.
                oneLineItem.PowerSupplyOutputAssignedTo = this;
            }
        }
        public ReadOnlyCollection<IOneLineItem> OneLinePowerDrawingItems { get; private set; }
    }
}
