/*
 * Abstract base for domain objects that supplies change notification and leaves identity, dirty,
 * deletion, validation and transfer state to subclasses. Property changed and changing events go
 * through private backing delegates, and both are muted while SuppressEvent is set. List change
 * events are muted separately by SuppressListChangedEvent, and both flags can be set only from
 * this assembly. Subclasses call SetProperty from a setter to store a value and raise
 * PropertyChanged under the caller's name only when the value differs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using myBelridor = Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is an implementation of the IDomainObject interface.  This class
    /// is useful for creating other DomainObjects that want to derive from the base
    /// methods that are shared in other DomainObjects.
    /// </summary>
    public abstract class BindableBase : IDomainObject, INotifyPropertyChanged, INotifyPropertyChanging, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>
    {
        #region Properties

        #region Field: suppressEvents
        /// <summary>
        /// One gate for both OnPropertyChanged and OnPropertyChanging; while true, notifications
        /// are dropped, not queued, so nothing is replayed when it is cleared.
        /// </summary>
        private bool suppressEvent;
        internal bool SuppressEvent
        {
            get { return suppressEvent; }
            set { suppressEvent = value; }
        }
        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// The explicit add/remove accessors below route subscriptions to this private delegate, so
        /// the raise method can test it for null and honour the suppress flag.
        /// </summary>
        private event PropertyChangedEventHandler propertyChangedHandler;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (!SuppressEvent)
            {
                if (this.propertyChangedHandler != null)
                {
                    propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChangedHandler += value; }
            remove { propertyChangedHandler -= value; }
        }

        #endregion

        #region INotifyPropertyChanging
        /// <summary>
        /// SetProperty never raises this; a subclass that wants PropertyChanging must call
        /// OnPropertyChanging itself before assigning.
        /// </summary>
        private event PropertyChangingEventHandler propertyChangingHandler;

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                this.propertyChangingHandler += value;
            }
            remove
            {
                this.propertyChangingHandler -= value;
            }
        }

        /// <summary>
        /// Fires the event to notify that a property is about to be changed
        /// </summary>
        /// <param name="propertyName">PropertyName of Property that is changing</param>
        protected virtual void OnPropertyChanging(string propertyName)
        {
            if (!this.SuppressEvent)
            {
                // Raise the event
                if (this.propertyChangingHandler != null)
                {
                    this.propertyChangingHandler(this, new PropertyChangingEventArgs(propertyName));
                }
            }
        }
        #endregion

        #region BelridorListChanged

        /// <summary>
        /// Independent of SuppressEvent, so property notifications can keep flowing while list
        /// notifications are muted, and the reverse.
        /// </summary>
        private bool suppressListChangedEvent;
        internal bool SuppressListChangedEvent
        {
            get { return suppressListChangedEvent; }
            set { suppressListChangedEvent = value;}
        }

        private event BelridorListChangedEventHandler belridorListChangedHandler;
        public event BelridorListChangedEventHandler BelridorListChanged
        {
            add { belridorListChangedHandler += value; }
            remove { belridorListChangedHandler -= value; }
        }

        /// <summary>
        /// Raised with the collection as sender, while the event args carry this object as owner,
        /// together with the list name, change kind, index and affected object.
        /// </summary>
        internal virtual void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName,
            BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected) where C : IDomainObject
        {
            if (!this.SuppressListChangedEvent && null != this.belridorListChangedHandler)
            {
                this.belridorListChangedHandler(sender,
                    new BelridorListChangedEventArgs(belridorListChangedType, listName, this, index, objectAffected));
            }
        }

        /// <summary>
        /// Same as the single-index overload but passes both a new and an old index into the event
        /// args, under the same suppression and null checks.
        /// </summary>
        internal virtual void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName,
            BelridorListChangedType belridorListChangedType, int newIndex, int oldIndex, IDomainObject objectAffected) where C : IDomainObject
        {
            if (!this.SuppressListChangedEvent && null != this.belridorListChangedHandler)
            {
                this.belridorListChangedHandler(sender,
                    new BelridorListChangedEventArgs(belridorListChangedType, listName, this, newIndex, oldIndex,
                        objectAffected));
            }
        }
        #endregion

        /// <summary>
        /// Builds a fresh empty read-only list on every call; being virtual, subclasses may
        /// override it to supply real ids.
        /// </summary>
        public virtual ReadOnlyCollection<uint> ProcessorsToTransferToIds
        {
            get { return new List<uint>().AsReadOnly(); }
        }
        #endregion

        #region Functions

        #region SetProperty
        /// <summary>
        /// Sets the property using reflection
        /// </summary>
        /// <param name="propertyName">The name of the property that is being set</param>
        /// <param name="propertyValue">The value that the property is to be set to</param>
        /// <returns>A value inidicating the prior value of the property being set </returns>
        public abstract object SetPropertyInternal(string propertyName, object propertyValue);
        #endregion

        #region SetProperty
        /// <summary>
        /// Compares with static object.Equals, so null on either side is handled and value types
        /// are compared by value after boxing. For example, with field 5, passing 5 returns false
        /// and raises nothing, while passing 6 stores 6, raises PropertyChanged and returns true.
        /// With SuppressEvent set, the field is still updated and true is still returned, but no
        /// event is raised. CallerMemberName fills in the name of the calling property, so call it
        /// from that setter or pass a name.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T newValue, [CallerMemberName] string propertyName = null)
        {
            if (!Equals(field, newValue))
            {
                field = newValue;
                OnPropertyChanged(propertyName);
                return true;
            }
            return false;
        }
        #endregion SetProperty

        #endregion

        #region Abstract Functions/Properties

        #region Id/IWhereUsed
        /// <summary>
        /// The setter is protected, so only subclasses assign the identifier, while WhereUsed can
        /// be set from anywhere in this assembly.
        /// </summary>
        public abstract uint Id { get; protected set;}
        public abstract IWhereUsable WhereUsed { get; internal set; }
        #endregion

        #region IsDirty
        public abstract bool IsDirty { get; }
        #endregion

        #region NeedsTransfer
        public abstract bool NeedsTransfer { get; internal set; }
        #endregion

        #region HasValidID
        public abstract bool HasValidId { get; }
        #endregion

        #region ObjectType
        public abstract ObjectType ObjectType { get; protected set; }
        #endregion

        #region ValidationState
        public abstract ValidationStateBase ValidationState { get; }
        #endregion

        #region IsDeleted
        public abstract bool IsDeleted { get; }
        #endregion

        #region CompileProcessorsToTransferTo
        public abstract void CompileProcessorsToTransferTo();
        #endregion

        public abstract IRuntimeDomainObject RuntimeDomainObject { get; }

        public abstract uint? ParentAsIDomainObjectId { get; }

        public abstract string Name { get; set; }

        #endregion
    }
}
