/*
 * Abstract base for identifiers of one property on one specific object. It adds an object id, a
 * runtime flag and a calculator type to the object type and property number kept by
 * WildcardMonitorIdentifier. All equality entry points funnel into the protected virtual
 * Equals(MonitorIdentifier), which subclasses override to compare their own fields. Match compares
 * fully against another specific identifier. Against a wildcard it compares only object type and
 * property number.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Identifies the value monitored from a particular source 
    /// </summary>
    [Serializable]
    public abstract class MonitorIdentifier : WildcardMonitorIdentifier
    {
        private uint objectId;
        private bool isRuntimeProperty;
        private MonitorValueCalculatorType calculatorType;

        protected MonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, MonitorValueCalculatorType caculatorType)
            : base(objectType, propertyNumber)
        {
            // Object id zero is rejected with BelridorInvalidArgumentException before any field is
            // set.
            if (0 == objectId)
            {
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.TelemetryMonitorIdentifierCannotBeInstantiatedWithZeroObjectIdKey);
            }

            this.objectId = objectId;
            this.isRuntimeProperty = isRuntimeProperty;
            this.calculatorType = caculatorType;
        }

        public WildcardMonitorIdentifier WildcardMonitorIdentifier
        {
            get
            {
                // Builds a new wildcard on each call that drops the object id. It matches every
                // object with the same type and property number.
                return new WildcardMonitorIdentifier(this.ObjectType, this.PropertyNumber);
            }
        }


        /// <summary> Unique Object ID  </summary>
        public uint ObjectId
        {
            get
            {
                return objectId;
            }
            set
            {
                if (objectId != value)
                {
                    objectId = value;
                }
            }
        }            

        /// <summary> Is Runtime Property  </summary>
        public bool IsRuntimeProperty
        {
            get
            {
                return isRuntimeProperty;
            }
        }

        public MonitorValueCalculatorType MonitorValueCalculatorType
        {
            get
            {
                return this.calculatorType;
            }
        }

        /// <summary> overriding base method ToString(), this method returns object id in string form </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return objectId.ToString();
        }

        /// <summary> overriding base classe method GetHashCode </summary>
        /// <returns> Hashcode calculated by the based method with objectId as one of the argument </returns>
        public override int GetHashCode()
        {
            // Example: object id 100 hashes to 100, and shifting right by two gives 25, which is
            // added to the wildcard part's hash. Subclass fields are not mixed in.
            return (objectId.GetHashCode() >> 2) + base.GetHashCode();
        }

        protected virtual bool Equals(MonitorIdentifier other)
        {
            // The base rule ignores the runtime flag and the calculator type.
            return other.ObjectId == this.ObjectId &&
                other.ObjectType == this.ObjectType &&
                other.PropertyNumber == this.PropertyNumber;
        }        

        public override bool Equals(WildcardMonitorIdentifier other)
        {
            return other is MonitorIdentifier && this.Equals(other as MonitorIdentifier);
        }

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            // The is-test also rejects a wildcard that is not a MonitorIdentifier, so a specific
            // identifier and a bare wildcard are never equal.
            return (obj is MonitorIdentifier) && this.Equals(obj as MonitorIdentifier);
        }

        public bool Match(WildcardMonitorIdentifier other)
        {
            return (other is MonitorIdentifier) ? this.Equals(other as MonitorIdentifier) : (other.ObjectType == this.ObjectType && other.PropertyNumber == this.PropertyNumber);
        }

        public abstract bool Contains(MonitorIdentifier targetMonitorIdentifier);
    }
}
