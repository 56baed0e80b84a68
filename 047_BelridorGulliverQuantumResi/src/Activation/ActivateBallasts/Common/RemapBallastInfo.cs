/*
 * Extends BallastInfo for remapping: each ballast can point to another RemapBallastInfo as its new
 * mapping, and a shared static instance marked IsEmpty stands for no mapping.
 */
using System.Windows;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    public class RemapBallastInfo : BallastInfo
    {
        /// <summary>
        /// Starts at the shared empty instance rather than null; the empty instance itself is built
        /// while that static field is still unset, so its own field holds null.
        /// </summary>
        private RemapBallastInfo remappedBallastInfo = EmptyRemapBallastInfo;

        public bool IsEmpty { get; set; }

        public bool IsAssigned { get; set; }

        public RemapBallastInfo RemappedBallastInfo
        {
            get => this.remappedBallastInfo;

            set
            {
                if (value != this.remappedBallastInfo)
                {
                    this.remappedBallastInfo = value;
                    this.RaisePropertyChangedEvent(nameof(RemappedBallastInfo));
                }
            }
        }

        private bool needsRemapping;

        public bool NeedsRemapping
        {
            get => this.needsRemapping;
            set
            {
                if (value != this.needsRemapping)
                {
                    this.needsRemapping = value;
                    this.RaisePropertyChangedEvent(nameof(NeedsRemapping));
                }
            }
        }

        /// <summary>
        /// Single shared instance marked IsEmpty; every other RemapBallastInfo starts pointing at
        /// it.
        /// </summary>
        public static RemapBallastInfo EmptyRemapBallastInfo = new RemapBallastInfo{IsEmpty = true};
    }
}
