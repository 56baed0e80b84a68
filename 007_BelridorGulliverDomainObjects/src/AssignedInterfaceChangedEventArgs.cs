/*
 * Event data naming a device and the power booster models it had before and after its assigned
 * interface changed.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class AssignedInterfaceChangedEventArgs : EventArgs
    {
        public DomainDeviceBase Device { get; set; }
        public List<ModelInfo> OldPowerBoosterList { get; set; }
        public List<ModelInfo> NewPowerBoosterList { get; set; }

        /// <summary>
        /// Both lists start empty, so handlers can read them without null checks unless a caller
        /// sets them to null.
        /// </summary>
        public AssignedInterfaceChangedEventArgs()
        {
            this.OldPowerBoosterList = new List<ModelInfo>();
            this.NewPowerBoosterList = new List<ModelInfo>();
        }
    }
}
