/*
 * Packages one firmware-upgrade progress report for the ProgressUpdate event; QSFlashTool's
 * QsFwUpdate_ProgressUpdate unpacks each property, in constructor order, into its own
 * FwUpdateStatusChanged event.
 */
using System;

namespace QS_Flash_Tool
{
    public class ProgressUpdateEventArgs : System.EventArgs
    {
        public bool UpgradeComplete { get; set; }
        public int NumDevicesBeingFlashed { get; set; }
        public int PercentCompelte { get; set; }
        public System.TimeSpan UpgradeTime { get; set; }
        /// <summary>
        /// Dropped device entries; the command-line handler prints their Count while flashing and
        /// lists each one after completion.
        /// </summary>
        public System.Collections.Generic.List<string> DroppedDevices { get; set; }

        public ProgressUpdateEventArgs(bool upgradeComplete, int numDevicesBeingFlashed, int percentCompelte, TimeSpan upgradeTime, System.Collections.Generic.List<string> droppedDevices)
        {
            this.UpgradeComplete = upgradeComplete;
            this.NumDevicesBeingFlashed = numDevicesBeingFlashed;
            this.PercentCompelte = percentCompelte;
            this.UpgradeTime = upgradeTime;
            this.DroppedDevices = droppedDevices;
        }
    }
}
