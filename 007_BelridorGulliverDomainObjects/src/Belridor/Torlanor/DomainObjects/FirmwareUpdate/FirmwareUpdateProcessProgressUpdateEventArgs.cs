/*
 * Describes one step of the firmware update process for progress handlers. It derives step counts
 * from the FirmwareUpdateProcessAction enum and can split a device update bitmap into a device
 * count and per-device flags.
 */
using System;
using System.Collections;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class FirmwareUpdateProcessProgressUpdateEventArgs : EventArgs
    {
        public int TotalNumberOfActionsToBePerformed { get; private set; }
        
        public int NumberOfActionsPerformedSoFar { get; private set; }
        
        public FirmwareUpdateProcessAction CurrentAction { get; private set; }
        public int NumberOfDevicesInDeviceBitmap { get; private set; }

        public BitArray DeviceBitmap { get; private set; }
        public uint LinkId { get; private set; }
        public bool BootUpdate { get; private set; }
        public int CurrentPercentage { get; private set; }

        internal FirmwareUpdateProcessProgressUpdateEventArgs(FirmwareUpdateProcessAction currentAction)
        {
            // Every enum member but one counts as an action, so with five members the total is
            // four; an action whose numeric value is 2 then reports two performed.
            this.TotalNumberOfActionsToBePerformed = Enum
                .GetValues(typeof(FirmwareUpdateProcessAction)).Length - 1;
            
            this.NumberOfActionsPerformedSoFar = Convert.ToByte(currentAction);
            
            this.CurrentAction = currentAction;
        }
        
        internal FirmwareUpdateProcessProgressUpdateEventArgs(FirmwareUpdateProcessAction currentAction, bool bootUpdate, int currentPercentage): this(currentAction)
        {
            this.BootUpdate = bootUpdate;
            this.CurrentPercentage = currentPercentage;
        }

        
        /// <summary>
        /// This constructor does not chain, so BootUpdate and CurrentPercentage stay false and
        /// zero.
        /// </summary>
        internal FirmwareUpdateProcessProgressUpdateEventArgs(FirmwareUpdateProcessAction currentAction
            , BitArray deviceUpdateBitmap, uint linkId)
        {
            this.TotalNumberOfActionsToBePerformed = Enum
                .GetValues(typeof(FirmwareUpdateProcessAction)).Length - 1;

            this.NumberOfActionsPerformedSoFar = Convert.ToByte(currentAction);

            this.CurrentAction = currentAction;
            this.LinkId = linkId;

            // The first eight input bits hold the device count and the rest are per-device flags;
            // input shorter than eight bits makes these constructions throw.
            BitArray bitArrayNumberOfDevicesInDeviceBitmap = new BitArray(8);
            BitArray bitArrayDeviceBitmap = new BitArray(deviceUpdateBitmap.Length - 8);
            int[] valueArray = new int[1];

            for (int i = 0; i < 8; i++)
            {
                bitArrayNumberOfDevicesInDeviceBitmap[i] = deviceUpdateBitmap[i];
            }

            // CopyTo packs bit 0 as the least significant bit, so input bits 0 and 2 set give a
            // count of 5.
            bitArrayNumberOfDevicesInDeviceBitmap.CopyTo(valueArray, 0);
            
            this.NumberOfDevicesInDeviceBitmap = valueArray[0];

            // Device flags shift down eight places: input bit 8 becomes DeviceBitmap bit 0.
            for (int i=8; i<deviceUpdateBitmap.Length; i++)
            {
                bitArrayDeviceBitmap[i-8] = deviceUpdateBitmap[i];
            }

            this.DeviceBitmap = bitArrayDeviceBitmap;
        }
    }
}
