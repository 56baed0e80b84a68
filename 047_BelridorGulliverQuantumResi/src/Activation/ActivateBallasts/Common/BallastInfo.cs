/*
 * Base data for one ballast in the activation screens: its address on the loop, a count, the
 * owning zonable, selection and DALI status. Status assignments are normalized: any value without
 * Bad bits is stored as plain Good, and any value with all MIA bits as MIA. BallastStatusErrors
 * turns the stored flags into a readable list.
 */
using System.Windows;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    /// <summary>
    /// Represents Ballast
    /// </summary>
    public class BallastInfo : NotifiableDependencyObjectBase 
    {
        /// <summary>
        /// Gets or sets the address of the ballast
        /// </summary>
        private int address;

        private bool isSelected;

        private IZonableModelView ownerZonable;

        public IZonableModelView OwnerZonable
        {
            get => ownerZonable;
            set
            {
                if (value != ownerZonable)
                {
                    ownerZonable = value;
                    this.RaisePropertyChangedEvent(nameof(OwnerZonable));
                }
            }
        }

        /// <summary>
        /// Gets or sets the address of the template light fixture
        /// </summary>
        public int Address
        {
            get { return this.address; }
            set
            {
                if (value != this.address)
                {
                    this.address = value;
                }

                // ZeroBasedAddress is notified alongside Address because it is derived from it.
                this.RaisePropertyChangedEvent(nameof(Address));
                RaisePropertyChangedEvent(nameof(ZeroBasedAddress));
            }
        }

        /// <summary>
        /// ZeroBasedAddress for DALI device.
        /// </summary>
        /// <returns>ushort.</returns>
        /// <remarks>Added to support Ballast's Zero based address.</remarks>
        public ushort ZeroBasedAddress
        {
            get
            {
                // One-based to zero-based: Address 1 gives 0 and Address 64 gives 63.
                return (ushort)(this.Address - 1);
            }
        }

        /// <summary>
        /// Gets or sets the count of the ballast
        /// </summary>
        private int count;
        public int Count
        {
            get
            {
                return this.count;
            }

            set
            {
                if (value != this.count)
                {
                    this.count = value;
                    this.RaisePropertyChangedEvent(nameof(Count));
                }
            }
        }

        private DaliBallastStatus status;

        public DaliBallastStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (value != this.status)
                {
                    // Good is tested first, so a value with no Bad bits becomes Good even if it
                    // carries other flags; only after that are full MIA bits collapsed to MIA.
                    if (value.IsGood())
                    {
                        this.status = DaliBallastStatus.Good;
                    }
                    else if (value.IsMIA())
                    {
                        this.status = DaliBallastStatus.MIA;
                    }
                    else
                    {
                        this.status = value;
                    }

                    // BallastStatusErrors is derived from Status, so it is notified too.
                    this.OnPropertyChanged(nameof(Status));
                    this.OnPropertyChanged(nameof(BallastStatusErrors));
                }
            }
        }        

        public string BallastStatusErrors
        {
            // Lists the names of the flags set in Status, other than Good and Bad, joined by
            // commas.
            get => Status.GetErrorString();
        }

        public bool IsSelected
        {
            get => isSelected; 
            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    
                }

                RaisePropertyChangedEvent(nameof(IsSelected));
            }
        }
    }
}
