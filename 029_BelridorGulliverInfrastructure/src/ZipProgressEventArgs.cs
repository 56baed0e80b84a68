using System;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Progress for one zip step: an item name, how much is done and the total.
    /// </summary>
    public class ZipProgressEventArgs : EventArgs
    {
        private string name;
        private long processed;
        private long target;


        public ZipProgressEventArgs(string name, long processed, long target)
        {
            this.name = name;
            this.processed = processed;
            this.target = target;
        }

        public string Name { get { return name; } }
        /// <summary>
        /// For example, processed 3 of target 4 gives 75; a target of zero or less gives 0 instead
        /// of dividing by zero.
        /// </summary>
        public float PercentComplete { get { return target <= 0 ? 0 : (float)processed / target * 100; }}
            
        public long Processed { get { return processed; } }
        public long Target { get { return target; } }
    }
}
