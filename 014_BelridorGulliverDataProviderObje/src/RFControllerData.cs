/*
 * Exposes an RF controller as flat numbers: its component number, its component number inside its
 * communications master, that master's ID, its RF channel and its desense-radio flag. Each getter
 * reads the wrapped controller when it is called, so the values follow later edits to the
 * controller. Once Dispose has cleared the reference, reading any getter throws a
 * NullReferenceException.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the RF controller and contain all the mapped properties 
    /// </summary>
    public class RFControllerData : DataObjectBase
    {
        #region | Private Members  |

        /// <summary>
        /// Typed copy of the object handed to the base constructor, kept so the getters can reach
        /// RFController members without casting each time.
        /// </summary>
        private RFController rfController;

        #endregion | Private Members  |

        /// <summary>
        /// RFControllerData constructor
        /// </summary>
        /// <param name="rFController"></param>
        public RFControllerData(IDomainObject rFController) : base(rFController)
        {
            // The as cast gives null for any object that is not an RFController, so callers must
            // pass one; otherwise every getter fails on first read.
            this.rfController = rFController as RFController;
        }

        /// <summary>
        /// Device Component Number
        /// </summary>
        public long DeviceComponentNumber
        {
            get
            {
                return rfController.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Communications Master Component Number
        /// </summary>
        public long CommmunicationsMasterComponentNumber
        {
            get
            {
                return rfController.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// Communications Master ID
        /// </summary>
        public long CommunicationsMasterDeviceID
        {
            get
            {
                // The master device is turned into a number by the base's GetDefaultID rather than
                // read as an ID here.
                return GetDefaultID(rfController.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// RF Channel
        /// </summary>
        public long RfChannel
        {
            get
            {
                // Cast to uint and then widened to long, so the stored value always lies between 0
                // and 4294967295.
                return (uint)rfController.RFChannelNumber;
            }
        }

        /// <summary>
        /// Desnese Radio
        /// </summary>
        public long DesenseRadio
        {
            get
            {
                // Convert.ToUInt32 stores a boolean flag as 1 for true and 0 for false.
                return Convert.ToUInt32(rfController.DesenseRadio);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, this guard makes later calls do nothing.
            // The base class is therefore disposed once, and clearing the reference stops the
            // wrapper from keeping the controller reachable.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    rfController = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
