/*
 * Identifies one monitor by device object ID, component number, property number and a
 * runtime-property flag, with value equality over all four fields so that instances can serve as
 * keys in hash-based collections.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Expressiing the combination of property numbers and component number that can uniquely identify a monitor
    /// </summary>
    public class ProcessorMonitorIdentifier
    {
        #region Private members

        private uint deviceObjectId;
        private ushort componentNumber;
        private ushort propertyNumber;
        private bool isRuntimeProperty;
        #endregion

        #region Constructor
        public ProcessorMonitorIdentifier(uint deviceObjectId, ushort componentNumber, ushort propertyNumber, bool isRuntimeProperty)
        {
            this.deviceObjectId = deviceObjectId;
            this.componentNumber = componentNumber;
            this.propertyNumber = propertyNumber;
            this.isRuntimeProperty = isRuntimeProperty;
        }

        #endregion

        #region Properties
        public uint DeviceObjectId
        {
            get { return this.deviceObjectId; }
            // Changing DeviceObjectId, ComponentNumber or PropertyNumber changes both equality and
            // the hash code, so an instance must not be changed while it is stored as a key in a
            // dictionary or set.
            set { if ( this.deviceObjectId != value) this.deviceObjectId = value;  }
        }

        public ushort ComponentNumber
        {
            get { return this.componentNumber; }
            set { if ( this.componentNumber != value) this.componentNumber = value; }
        }

        public ushort PropertyNumber
        {
            get { return this.propertyNumber; }
            set { if ( this.propertyNumber != value ) this.propertyNumber = value; }
        }

        public bool IsRuntimeProperty
        {
            // This flag has no setter, so it is fixed at construction; a runtime identifier and a
            // non-runtime identifier with the same numbers are never equal.
            get { return this.isRuntimeProperty;}
        }
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            ProcessorMonitorIdentifier p = obj as ProcessorMonitorIdentifier;
            if (p == null) return false;
            return this.deviceObjectId.Equals(p.DeviceObjectId) && this.componentNumber.Equals(p.ComponentNumber) && this.isRuntimeProperty.Equals(p.IsRuntimeProperty) && this.propertyNumber.Equals( p.PropertyNumber );
        }
        
        public override int GetHashCode()
        {
            // Equal instances always give equal hashes because both methods use the same four
            // fields. For example, device 5, component 1, runtime true and property 2 give 5^1^1^2
            // = 7, since uint and ushort hash to their value and true hashes to 1.
            return this.deviceObjectId.GetHashCode() ^ this.componentNumber.GetHashCode() ^ this.isRuntimeProperty.GetHashCode() ^ this.propertyNumber.GetHashCode();
        }
        #endregion
    }
}
