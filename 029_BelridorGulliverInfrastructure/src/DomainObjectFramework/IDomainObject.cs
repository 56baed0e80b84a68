/*
 * Read-only contract for a business-tier domain object, identified by a uint id and an ObjectType.
 * It raises change events both before and after a property changes, and exposes flags for dirty,
 * deleted, valid-id and needs-transfer states. It also links the object to its runtime
 * counterpart, its parent's id and the ids of the processors it must be transferred to.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    //This interface represents the public APIs and public readonly properties of the business tier DomainObject
    public interface IDomainObject : INotifyPropertyChanged, INotifyPropertyChanging, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>
    {
        bool IsDirty { get; }
        bool HasValidId { get; }
        ValidationStateBase ValidationState { get; }
        bool IsDeleted { get; }
        IRuntimeDomainObject RuntimeDomainObject { get; }
        bool NeedsTransfer { get; }
        /// <summary>
        /// Null means no parent id. It is distinct from every uint value, 0 included.
        /// </summary>
        uint? ParentAsIDomainObjectId { get; }
        /// <summary>
        /// Callers cannot change this list: a ReadOnlyCollection throws NotSupportedException on
        /// Add or Remove.
        /// </summary>
        ReadOnlyCollection<uint> ProcessorsToTransferToIds { get; }
        IWhereUsable WhereUsed { get; }
        string Name { get; }

        string ToString();

        /// <summary>
        /// Checkes to verify if object is StreamSerializable and set the property value without validation and syncing.
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="propertyValue">Property Value to set</param>
        /// <returns>The value being set</returns>
        object SetPropertyInternal(string propertyName, object propertyValue);

        /// <summary>
        /// Used By Processors to determine who to transfer this object to (for engineering mode)
        /// </summary>
        void CompileProcessorsToTransferTo();

        event BelridorListChangedEventHandler BelridorListChanged;
    }
}
