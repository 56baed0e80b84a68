/*
 * Models a project group that holds members of type C, each of which points back to a group of
 * type P. The members live in an AssociationList that the derived class supplies through Members.
 * The framework's AssignItemInternal and UnassignItemInternal calls arrive here, are cast to C and
 * are forwarded to that list. IsDefaultGroup separates the default group from user-defined ones
 * and starts as true. A change made through SetPropertyInternal is pre-validated by the business
 * rule manager before anything is written.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// This class represents a group with members for the project.
    /// </summary>
    /// <typeparam name="C">associated group member type.</typeparam>
    /// <typeparam name="P">associated group type.</typeparam>
    public abstract class DomainObjectGroupBase<C, P> : ConditionDomainObjectBase
        where C : ProjectDomainObjectBase, IAssociationObject<C, P>
        where P : DomainObjectGroupBase<C, P>
    {
        /// <summary>
        /// True means it is the default group
        /// False means it is a user defined group
        /// </summary>
        protected bool isDefaultGroup = true;

        /// <summary>
        /// Initializes a new instance of the DomainObjectGroupBase class.
        /// </summary>
        protected DomainObjectGroupBase()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DomainObjectGroupBase class.
        /// </summary>
        /// <param name="objectType">object type.</param>
        /// <param name="name">display name.</param>
        /// <param name="parent">parent project domain object.</param>
        protected DomainObjectGroupBase(ObjectType objectType, string name, ProjectDomainObjectBase parent)
            : base(objectType, name, parent)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this is the default group.
        /// </summary>
        public bool IsDefaultGroup
        {
            get
            {
                return this.isDefaultGroup;
            }

            protected set
            {
                // Assigning the value it already has does nothing, so no change notification fires
                // and the object is not marked dirty.
                if (this.isDefaultGroup != value)
                {
                    this.isDefaultGroup = value;
                    this.RaisePropertyChangeAndMarkDirty("IsDefaultGroup");
                }
            }
        }

        /// <summary>
        /// Gets the list containing group members.
        /// </summary>
        internal abstract AssociationList<C, P> Members { get; }

        /// <summary>
        /// Gets the group members.
        /// </summary>
        /// <returns>read only collection of group members.</returns>
        public ReadOnlyCollection<C> GetMembers()
        {
            // Returns a read-only view over the derived class's association list, so callers
            // cannot add or remove members through it.
            return this.Members.GetContents();
        }

        /// <inheritdoc/>
        internal override void AssignItemInternal(ProjectDomainObjectBase newMember)
        {
            // The cast throws InvalidCastException if the framework passes an object that is not a
            // C; UnassignItemInternal below has the same rule.
            this.AddMember((C)newMember);
        }

        /// <inheritdoc/>
        internal override void UnassignItemInternal(ProjectDomainObjectBase member)
        {
            this.RemoveMember((C)member);
        }

        /// <summary>
        /// Adds a member to the group.
        /// </summary>
        /// <param name="newMember">new members to the group.</param>
        private void AddMember(C newMember)
        {
            this.Members.AddItem(newMember);
        }

        /// <summary>
        /// Removes a member from the group.
        /// </summary>
        /// <param name="member">a member for delete.</param>
        private void RemoveMember(C member)
        {
            this.Members.RemoveItem(member);
        }

        /// <inheritdoc/>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs against this generic group type before any property is touched, so
            // if it throws, neither IsDefaultGroup nor any base property changes.
            BusinessRuleManager.GetInstance().PreValidate(typeof(DomainObjectGroupBase<C, P>), this, propertyName, propertyValue);
            object retVal;

            if (propertyName == "IsDefaultGroup")
            {
                // The current value is captured before the setter runs, so the method returns the
                // previous value, not the one just written.
                retVal = this.IsDefaultGroup;
                // The unboxing cast needs a boxed bool; null or any other type throws here before
                // the property changes.
                this.IsDefaultGroup = (bool)propertyValue;
            }
            else
            {
                // Every other property name goes to the base class, and its return value is passed
                // through unchanged.
                retVal = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return retVal;
        }

        /// <summary>
        /// Fills list with member objects.
        /// </summary>
        protected abstract void FetchGroupMembers();
    }
}
