/*
 * Identifies what to monitor by object type and property number alone, so one instance can match
 * every object of a type. Equality and hashing both use exactly these two fields, which keeps
 * equal identifiers in the same hash bucket. If the object type hashes to 20 and the property
 * number is 7, the hash is (20 >> 2) + 7 = 12. Both fields have public setters, so an identifier
 * must not be changed while it is a key in a dictionary or set, or lookups will miss it.
 */
using System;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// A WildcardMonitorIdentifier differs from a MonitorIdentifier in that a wildcard
    /// monitor is only concerned with what object type and property it is monitoring, rather 
    /// than specific runtime objects.
    /// </summary>
    [Serializable]
    public class WildcardMonitorIdentifier : IEquatable<WildcardMonitorIdentifier>
    {
        #region Public Properties
        #region ObjectType
        /// <summary>
        /// ObjectType - The monitored object's type
        /// </summary>
        public ObjectType ObjectType
        {
            get { return this.objectType; }
            set { 
                // Assignment is skipped when the value is unchanged; apart from that the setter
                // has no side effects.
                if (this.objectType != value)
                {
                    this.objectType = value;
                }
            }
        }
        #endregion

        #region PropertyNumber
        /// <summary>
        /// Property Number - The monitored object's property number
        /// </summary>
        public UInt16 PropertyNumber
        {
            get { return this.propertyNumber; }
            set {
                if (this.propertyNumber != value)
                {
                    this.propertyNumber = value;
                }
            }
        }
        #endregion
        #endregion

        #region Public Constructors
        /// <summary>
        /// Initializes the new instance of <see cref ="WildcardMonitorIdentifier" />
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="propertyNumber"></param>
        public WildcardMonitorIdentifier(ObjectType objectType, UInt16 propertyNumber)
        {
            this.objectType = objectType;
            this.propertyNumber = propertyNumber;
        }
        #endregion

        #region IEquatable<WildcardMonitorIdentifier> Members
        /// <summary>
        /// Compares the given object with current monitor identifier and return true if both of them are same.
        /// </summary>
        /// <param name="other">The other monitor identifier to be compared with</param>
        /// <returns>True if the monitor identifiers are found to be same,false otherwise</returns>
        public virtual bool Equals(WildcardMonitorIdentifier other)
        {
            // We can't use this.GetType() == other.GetType() because then the Wildcard version of the MonitorIdentifier 
            // will never compare equal to a Wildcard monitor
            if(other == null || other is MonitorIdentifier) return false;

            // Reached only when other is not a MonitorIdentifier, so a MonitorIdentifier argument
            // never equals a wildcard here, whatever its type and property. Otherwise both fields
            // must match: type X with property 7 equals another type X with property 7 and nothing
            // else.
            return ((other.objectType == this.objectType) &&
                    (other.propertyNumber == this.propertyNumber));
        }

        /// <summary>
        /// Overrides the default Equals method for equal checking
        /// </summary>
        /// <param name="obj">The object to compared with </param>
        /// <returns>true if both of them are equal, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Null and objects of other types give false before the typed Equals runs. A
            // MonitorIdentifier passed as object still reaches the typed check and gets false
            // there.
            return (obj is WildcardMonitorIdentifier) && this.Equals(obj as WildcardMonitorIdentifier);
        }

        /// <summary>
        /// Overriding the default object.GetHashCode
        /// </summary>
        /// <returns>The computed hash code</returns>
        public override int GetHashCode()
        {
            // This is probably not optimal
            return (objectType.GetHashCode() >> 2) + propertyNumber.GetHashCode();
        }
        #endregion
        #region Private Members
        /// <summary>
        /// Holds the object type
        /// </summary>
        private ObjectType objectType;

        /// <summary>
        /// Holds the property number
        /// </summary>
        private ushort propertyNumber;
        #endregion
    }
}
