/*
 * Turns a short-form property address map into stored numbers. These are the map's component
 * numbers, its communications master and linked object IDs, and its property address. Type, size
 * and reference component number come from the map's ShortFormPropertyAddressMapInfo. Every getter
 * reads the wrapped map when called. The info-based getters also need that info object to be
 * present, because they dereference it directly.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the short form property address map and contain all the mapped properties 
    /// </summary>
    public class RFPropertyAddressData : DataObjectBase
    {
        #region | Private Members  |

        /// <summary>
        /// Holds the wrapped object as a ShortFormPropertyAddressMap, even though the class and
        /// constructor names say RF property address.
        /// </summary>
        private ShortFormPropertyAddressMap rfPropertyAddress;

        #endregion | Private Members  |

        /// <summary>
        /// RFPropertyAddressData constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public RFPropertyAddressData(IDomainObject domainObject) : base(domainObject)
        {
            // Null when the object is not a ShortFormPropertyAddressMap, in which case every
            // getter throws on first read.
            this.rfPropertyAddress = domainObject as ShortFormPropertyAddressMap;
        }

        /// <summary>
        /// RF Device Component Number
        /// </summary>
        public long DeviceComponentNumber
        {
            get
            {
                return rfPropertyAddress.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Device Component Number in communcation master
        /// </summary>
        public long CommMasterComponentNumber
        {
            get
            {
                return rfPropertyAddress.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// Communcation Master Device Id
        /// </summary>
        public long CommMasterDeviceID
        {
            get
            {
                // The master device and, below, the linked object are both reduced to numbers
                // through the base's GetDefaultID.
                return GetDefaultID(rfPropertyAddress.CommunicationsMasterDevice);
            }
        }

        /// <summary>
        /// LinkAssignedToID
        /// </summary>
        public long LinkAssignedToID
        {
            get
            {
                // Reads the same LinkAssignedTo that PropertyAddress tests, so both fields
                // describe the same link.
                return GetDefaultID(rfPropertyAddress.LinkAssignedTo);
            }
        }

        /// <summary>
        /// Property Address
        /// </summary>
        public long PropertyAddress
        {
            get
            {
                // With no linked object the address is written as 255 whatever PropertyAddress
                // holds. For example, LinkAssignedTo null gives 255, while a link with
                // PropertyAddress 12 gives 12. The uint cast then widening to long keeps the
                // result non-negative.
                return (uint)(rfPropertyAddress.LinkAssignedTo == null ? 255 : rfPropertyAddress.PropertyAddress);
            }
        }

        /// <summary>
        /// Property Type
        /// </summary>
        public long PropertyType
        {
            get
            {
                // The enum RuntimePropertyNumber is stored as its underlying integer, so
                // renumbering that enum changes the stored value.
                return (int)rfPropertyAddress.ShortFormPropertyAddressMapInfo.RuntimePropertyNumber;
            }
        }

        /// <summary>
        /// RF Property Size
        /// </summary>
        public long PropertySize
        {
            get
            {
                return (int)rfPropertyAddress.ShortFormPropertyAddressMapInfo.PropertySize;
            }
        }

        /// <summary>
        /// Reference component number
        /// </summary>
        public long RefComponentNumber
        {
            get
            {
                // Taken from the info object, not from the map itself.
                return rfPropertyAddress.ShortFormPropertyAddressMapInfo.ReferenceComponentNumber;
            }
        }

        /// <summary>
        /// ShortFormPropertyAddressMapInfo
        /// </summary>
        public long RFPropertyAddressInfoID
        {
            get
            {
                // Stores the info object's own ID, so readers can rejoin the type, size and
                // reference component number above to their source.
                return GetDefaultID(rfPropertyAddress.ShortFormPropertyAddressMapInfo);
            }
        }

        #region | Override Functions  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Once the base marks the object disposed, later calls do nothing. The map reference
            // is cleared only when called from Dispose(), and the base is disposed once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    rfPropertyAddress = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Override Functions  |
    }
}
