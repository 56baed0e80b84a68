/*
 * Holds the four delegates an association uses to reach the back-reference on its item: read the
 * item's current owner, set it, unassign it, and set it during a load. The association hands this
 * holder to the item through SetAssociationCallback and then invokes whichever delegates it holds.
 * A delegate that has not been set stays null.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class encapsulates the relationship association.
    /// It contains generic delegate types to handle the assignment, deassignment, and reading of the association.
    /// </summary>
	public sealed class AssociationCallbackMethods<C, P> 
        where C : IDomainObject, IAssociationObject<C, P> 
        where P : DomainObjectBase
	{
        /// <summary>
        /// The fields are private and exposed read-only, so only SetCallbackMethods changes them.
        /// </summary>
        private AssociationBase<C, P>.GetAssignedObjectMethod methodToGetAssignedObject;
        private AssociationBase<C, P>.SetAssignedObjectMethod methodToSetAssignedObject;
        private AssociationBase<C, P>.UnassignObjectMethod methodToUnassignObject;
        private AssociationBase<C, P>.LoadAssignedObjectMethod methodToLoadAssignedObject;

        internal  AssociationBase<C, P>.UnassignObjectMethod NullUnassignDelegate;

		/// <summary>
		/// All delegates start null, so invoking one before SetCallbackMethods runs throws
		/// NullReferenceException.
		/// </summary>
		internal AssociationCallbackMethods()
		{
			methodToGetAssignedObject = null;
			methodToSetAssignedObject = null;
			methodToUnassignObject = null;
			methodToLoadAssignedObject = null;
		}
		internal AssociationBase<C, P>.GetAssignedObjectMethod GetAssignedObject
		{
			get { return methodToGetAssignedObject;}
        }
        internal AssociationBase<C, P>.SetAssignedObjectMethod SetAssignedObject
		{
			get { return methodToSetAssignedObject;}
        }
        internal AssociationBase<C, P>.UnassignObjectMethod UnassignObject
		{
			get { return methodToUnassignObject;}
        }
        internal AssociationBase<C, P>.LoadAssignedObjectMethod LoadAssignedObject
		{
			get { return methodToLoadAssignedObject;}
        }
        /// <summary>
        /// The three-delegate overload leaves the load delegate as it was, so a value stored
        /// earlier by the four-delegate overload survives.
        /// </summary>
        internal void SetCallbackMethods(AssociationBase<C, P>.GetAssignedObjectMethod getAssignedObjectMethod,
				AssociationBase<C, P>.SetAssignedObjectMethod setAssignedObjectMethod,
                AssociationBase<C, P>.UnassignObjectMethod unassignObjectMethod)
		{
			methodToGetAssignedObject = getAssignedObjectMethod;
			methodToSetAssignedObject = setAssignedObjectMethod;
			methodToUnassignObject = unassignObjectMethod;
		}

        /// <summary>
        /// Replaces all four delegates, including the load delegate that Association.LoadItem
        /// invokes.
        /// </summary>
        internal void SetCallbackMethods(AssociationBase<C, P>.GetAssignedObjectMethod getAssignedObjectMethod,
				AssociationBase<C, P>.SetAssignedObjectMethod setAssignedObjectMethod,
				AssociationBase<C, P>.UnassignObjectMethod unassignObjectMethod,
                AssociationBase<C, P>.LoadAssignedObjectMethod loadAssignedObjectMethod)
		{
			methodToGetAssignedObject = getAssignedObjectMethod;
			methodToSetAssignedObject = setAssignedObjectMethod;
			methodToUnassignObject = unassignObjectMethod;
			methodToLoadAssignedObject = loadAssignedObjectMethod;
		}

	}
}
