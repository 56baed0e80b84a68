/*
 * Event data for overall progress of a firmware task: totals, the count done, a percentage
 * supplied by the caller rather than computed here, the progress entries, and the number of
 * commands to send.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public class ProgressEventArgs : EventArgs
    {
        public int Total { get; private set; }

        public int DoneSoFar { get; private set; }

        public double PercentageDone { get; private set; }

        public TaskTypeOfProgress TaskType { get; private set; }

        public List<ProgressInfo> ProgressData { get; private set; }

        public int TotalCommandsToSend { get; private set; }

        internal ProgressEventArgs(TaskTypeOfProgress task, int total, int doneSoFar, double percentageDone, List<ProgressInfo> progressData, int commandsToSend)
        {
            this.TaskType = task;
            this.Total = total;
            this.DoneSoFar = doneSoFar;
            this.PercentageDone = percentageDone;
            // The list is stored by reference, not copied.
            this.ProgressData = progressData;
            this.TotalCommandsToSend = commandsToSend;
        }
    }
}
