/*
 * Holds one progress report for reading records or activation changes. The two counts are fixed
 * when the report is built, and the percentage is worked out from them each time it is read, so it
 * always matches the counts.
 */
using System;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class ProjectSyncProgressEventArgs : System.EventArgs
    {
        /// <summary>
        /// Total count of records or activation changes (each type) to be read from BaseP.db.
        /// </summary>
        public uint Total { get; private set; }

        /// <summary>
        /// Total count of records or activation changes (each type) read so far from BaseP.db.
        /// </summary>
        public uint DoneSoFar { get; private set; }


        private int percentageDone;
        /// <summary>
        /// percentage complete of records or activation changes (each type) read so far from BaseP.db.
        /// </summary>
        public int PercentageDone
        {
            get
            {
                // A zero total would divide by zero, so that case reports 0 percent.
                if (Total > 0)
                {
                    // The value is first rounded to three decimals, and the cast to int then drops
                    // the fraction. For example, 2 of 3 gives 66.667, which becomes 66.
                    percentageDone = (int)Math.Round(((double)DoneSoFar / Total * 100), 3);
                    return percentageDone;

                }
                percentageDone = 0;
                return percentageDone;
            }
            private set
            {
                percentageDone = value;
            }
        }

        /// <summary>
        /// ctor for ProjectSyncProgressEventArgs.
        /// </summary>
        /// <param name="total">Details of "Total" property</param>
        /// <param name="doneSoFar">Details of "DoneSoFar" property</param>
        internal ProjectSyncProgressEventArgs(uint total, uint doneSoFar) : base()
        {
            this.Total = total;
            this.DoneSoFar = doneSoFar;
        }
    }
}
