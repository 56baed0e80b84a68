/*
 * A monitor identifier that can hold child identifiers, forming a tree that Contains searches
 * depth first. Children are added without duplicates, and a null child is only logged. Equality
 * with another identifier is by object id, object type and property number, tightened to also
 * require the same runtime type whenever either side has a child carrying gateway data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    [BelridorLogging]
    public class CompositeMonitorIdentifier : MonitorIdentifier
    {
        private List<MonitorIdentifier> childMonitorIdentifiers = new List<MonitorIdentifier>();
        /// <summary>
        /// True unless the second constructor passes false; this class only exposes the flag and
        /// leaves its use to callers.
        /// </summary>
        private bool takesPartInCompositeMonitorIdentifierHierarchy = true;
        public CompositeMonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, MonitorValueCalculatorType caculatorType)
            : base(objectId, objectType, propertyNumber, isRuntimeProperty, caculatorType)
        {
            
        }
		public CompositeMonitorIdentifier(uint objectId, ObjectType objectType, ushort propertyNumber, bool isRuntimeProperty, MonitorValueCalculatorType caculatorType, bool takesPartInCompositeMonitorIdentifierHierarchy)
			: base(objectId, objectType, propertyNumber, isRuntimeProperty, caculatorType)
		{
            this.takesPartInCompositeMonitorIdentifierHierarchy = takesPartInCompositeMonitorIdentifierHierarchy;
		}

        private static ILogger<CompositeMonitorIdentifier> Log => BelridorLogging<CompositeMonitorIdentifier>.Log;

        public ReadOnlyCollection<MonitorIdentifier> ChildMonitorIdentifiers => childMonitorIdentifiers.AsReadOnly();

        public bool TakesPartInCompositeMonitorIdentifierHierarchy => takesPartInCompositeMonitorIdentifierHierarchy;

        public void AddChild(MonitorIdentifier childMonitorIdentifier)
        {
            if(childMonitorIdentifier != null)
            {
                // Duplicates are judged by List.Contains with default equality, so an equal but
                // separate identifier is also not added again.
                if (childMonitorIdentifiers.Contains(childMonitorIdentifier) == false)
                {
                    childMonitorIdentifiers.Add(childMonitorIdentifier);
                }
            }
            else
            {
                Log.LogInformation("Child Monitoridentifier is coming null for Property Number : {PropertyNumber} | Object Id : {ObjectId} | Object Type : {ObjectType}",
                    PropertyNumber, ObjectId, ObjectType.ToString());
            }
        }

        public void RemoveChild(MonitorIdentifier childMonitorIdentifier)
        {
            // Removes the first match under the same default equality; an absent child is ignored.
            if(childMonitorIdentifiers.Contains(childMonitorIdentifier))
            {
                childMonitorIdentifiers.Remove(childMonitorIdentifier);
            }
        }

        public override bool Contains(MonitorIdentifier targetMonitorIdentifier)
        {
            bool result = false;
            // This call resolves to the protected Equals(MonitorIdentifier) override below, so the
            // node itself is matched by id, type and property number before any child is searched.
            if (Equals(targetMonitorIdentifier) == true)
            {
                return true;
            }
            for (int i = 0; i < childMonitorIdentifiers.Count; i++)
            {
                // Each child's own Contains is called, so composite children recurse into their
                // subtrees, and the first hit ends the search.
                result = childMonitorIdentifiers[i].Contains(targetMonitorIdentifier);
                if (result == true)
                {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false for a node with no children, so true means there is at least one child and
        /// every child is a non-composite.
        /// </summary>
        public bool OnlyContainsLeaf()
        {
            if(ChildMonitorIdentifiers.Count == 0)
            {
                return false;
            }
            foreach(var childMonitorIdentifier in ChildMonitorIdentifiers)
            {
                if(childMonitorIdentifier is CompositeMonitorIdentifier)
                {
                    return false;
                }
            }
            return true;
        }

        protected override bool Equals(MonitorIdentifier other)
        {
            // Checks the children of this node and, when other is composite, the children of other
            // too. Example: two identifiers with the same id, type and property number are equal,
            // unless one side holds a LeafMonitorIdentifierWithGatewayData child and the two
            // differ in runtime class.
            if(ChildMonitorIdentifiers.Any(p => p is LeafMonitorIdentifierWithGatewayData) || (other is CompositeMonitorIdentifier && ((CompositeMonitorIdentifier)other).ChildMonitorIdentifiers.Any(p => p is LeafMonitorIdentifierWithGatewayData)))
            {
                return other.ObjectId == ObjectId && other.ObjectType == ObjectType &&
                       other.PropertyNumber == PropertyNumber && GetType() == other.GetType();
            }
            
            return other.ObjectId == ObjectId && other.ObjectType == ObjectType &&
                   other.PropertyNumber == PropertyNumber;
        }
    }
}
