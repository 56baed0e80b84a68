/*
 * Abstract base for communication ports. It stores login details, packs the monitoring options
 * into one flags value and owns a lazily fetched list of port subscriptions. Property setters go
 * through SetPropertyInternal, either directly or through SetProperty. That method runs
 * business-rule pre-validation and updates a field or flag bit only on a real change. It then
 * marks the object dirty and returns the old value. The public add and move methods wrap each
 * change in a command and then read the result back from a port's subscription list. Concrete port
 * types supply multi-area integration, command processor data and monitorable objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
namespace Belridor.Gulliver.DomainObjects
{
    public abstract class Port : ProjectDomainObjectBase
    {
        #region Local fields

        /// <summary>
        /// Loaded from the Password column and changed only through SetPropertyInternal.
        /// </summary>
        protected string password;
        /// <summary>
        /// Loaded from the UserName column and changed only through SetPropertyInternal.
        /// </summary>
        protected string userName;
        /// <summary>
        /// Built on first access through ChildPortSubscriptions.
        /// </summary>
        private PortSubscriptionList childPortSubscriptions;
        /// <summary>
        /// Starts at the default flag set until InitializeFromDatabase replaces it. Each monitoring
        /// property below reads one bit of it.
        /// </summary>
        protected PortMonitoringFlags portMonitoringFlags = PortMonitoringFlags.DefaultPortMonitoringFlags;

        #endregion Local fields

        #region Constructors
        internal Port() : base() { }
        internal Port(ObjectType type, string name, ProjectDomainObjectBase belridorParent) : base(type, name, belridorParent) { }
        #endregion Constructors

        #region Public properties
        /// <summary>
        /// Supplied by each concrete port type.
        /// </summary>
        public abstract MultiAreaIntegration MultiAreaIntegration { get; set; }

        internal abstract byte ActualNumberOfCommandProcessors { get; }

        internal abstract Dictionary<int, uint> CommandProcessorsValues { get; }

        internal abstract HashSet<uint> GetMonitorableObjects();

        #region ProtocolMonitoring        
        public string Password
        {
            get { return password; }
            // Unlike the monitoring properties below, which use SetProperty, this setter calls
            // SetPropertyInternal directly.
            set { SetPropertyInternal(nameof(Password), value); }
        }

        public string UserName
        {
            get { return userName; }
            set { SetPropertyInternal(nameof(UserName), value); }
        }

        public bool IsSystemPromptOn
        {
            // Reports true only when every bit of the PromptState mask is set. The other
            // monitoring getters work the same way with their own bits.
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.PromptState); }
            set { SetProperty(nameof(IsSystemPromptOn), value); }
        }
        /// <summary>
        /// Property indicates if system reply monitoring monitoring is on
        /// </summary>
        public bool IsSystemReplyOn
        {
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.ReplyState); }
            set { SetProperty(nameof(IsSystemReplyOn), value); }
        }

        public bool IsButtonMonitoringOn
        {
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.ButtonMon); }
            set { SetProperty(nameof(IsButtonMonitoringOn), value); }
        }

        public bool IsLEDMonitoringOn
        {
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.LedMon); }
            set { SetProperty(nameof(IsLEDMonitoringOn), value); }
        }

        public bool IsZoneMonitoringOn
        {
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.ZoneMon); }
            set { SetProperty(nameof(IsZoneMonitoringOn), value); }
        }

        public bool IsSceneMonitoringOn
        {
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.SceneMon); }
            set { SetProperty(nameof(IsSceneMonitoringOn), value); }
        }

        public bool IsOccupancyMonitoringOn
        {
            get { return portMonitoringFlags.IsSet(PortMonitoringFlags.OccMon); }
            set { SetProperty(nameof(IsOccupancyMonitoringOn), value); }
        }

        private PortSubscriptionList ChildPortSubscriptions
        {
            get
            {
                // Created and fetched once per instance on first access, then reused.
                if (this.childPortSubscriptions == null)
                {
                    this.childPortSubscriptions = new PortSubscriptionList(this, nameof(ChildPortSubscriptions));
                    childPortSubscriptions.Fetch();
                }
                return this.childPortSubscriptions;
            }
        }

        /// <summary>
        /// Read-only access to the raw flags for this assembly.
        /// </summary>
        internal PortMonitoringFlags PortMonitoringFlags
        {
            get => portMonitoringFlags;
        }

        #endregion
        #endregion Public properties

        #region Protected Methods
        /// <summary>
        /// Reads only the port's own columns. Password and UserName may come back null. The flags
        /// column must be non-null, and its unsigned value is cast straight to the enum.
        /// </summary>
        protected override void InitializeFromDatabase(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            
            this.password = reader.GetString("Password");
            this.userName = reader.GetString("UserName");
            this.portMonitoringFlags = (PortMonitoringFlags)reader.GetNotNullUInt32("PortMonitoringFlags");
        }

        /// <summary>
        /// Deleting a port deletes its subscriptions.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildPortSubscriptions.DeleteAll();
        }
        #endregion Protected Methods

        #region Business Logic Methods
        /// <summary>
        /// Each case follows the same steps: capture the old value, compare, update, raise the
        /// change and mark dirty, then return the old value. For example, with button monitoring on
        /// and false passed in, true is captured, the ButtonMon bit is cleared, the change is
        /// raised and true is returned. Passing the current value changes nothing and does not mark
        /// the object dirty. The casts throw InvalidCastException for a value of the wrong type.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case nameof(Password):
                    var retVal = (object)Password;
                    // String != compares by value, so assigning an equal string does not mark the
                    // object dirty.
                    if (password != (string)propertyValue)
                    {
                        this.password = (string)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(nameof(Password));
                    }
                    return retVal;
                case nameof(UserName):
                    retVal = (object)UserName;
                    if (userName != (string)propertyValue)
                    {
                        userName = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty(nameof(UserName));
                    }
                    return retVal;
                case nameof(IsSystemPromptOn):
                    retVal = (object)IsSystemPromptOn;
                    if(IsSystemPromptOn != (bool)propertyValue)
                    {
                        // The flags are a value type, so Set returns a new value that must be
                        // stored back.
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.PromptState, (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsSystemPromptOn));
                    }
                    return retVal;
                case nameof(IsSystemReplyOn):
                    retVal = (object)IsSystemReplyOn;
                    if(IsSystemReplyOn != (bool)propertyValue)
                    {
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.ReplyState, (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsSystemReplyOn));
                    }
                    return retVal;
                case nameof(IsButtonMonitoringOn):
                    retVal = (object)IsButtonMonitoringOn;
                    if(IsButtonMonitoringOn != (bool)propertyValue)
                    {
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.ButtonMon , (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsButtonMonitoringOn));
                    }
                    return retVal;
                case nameof(IsLEDMonitoringOn):
                    retVal = (object)IsLEDMonitoringOn;
                    if(IsLEDMonitoringOn != (bool)propertyValue)
                    {
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.LedMon , (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsLEDMonitoringOn));
                    }
                    return retVal;
                case nameof(IsOccupancyMonitoringOn):                    
                    retVal = (object)IsOccupancyMonitoringOn;
                    if(IsOccupancyMonitoringOn != (bool)propertyValue)
                    {
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.OccMon , (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsOccupancyMonitoringOn));
                    }
                    return retVal;
                case nameof(IsSceneMonitoringOn):                    
                    retVal = (object)IsSceneMonitoringOn;
                    if(IsSceneMonitoringOn != (bool)propertyValue)
                    {
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.SceneMon , (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsSceneMonitoringOn));
                    }
                    return retVal;
                case nameof(IsZoneMonitoringOn):                    
                    retVal = (object)IsZoneMonitoringOn;
                    if(IsZoneMonitoringOn != (bool)propertyValue)
                    {
                        portMonitoringFlags = portMonitoringFlags.Set(PortMonitoringFlags.ZoneMon , (bool)propertyValue);
                        RaisePropertyChangeAndMarkDirty(nameof(IsZoneMonitoringOn));
                    }
                    return retVal;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        #region GRAFIK port subscriptions
        /// <summary>
        /// Accepts only the PortSubscription type. Any other type throws NotSupportedException with
        /// a localized message, and the three overloads below follow the same rule. This overload
        /// and the next append, while the index overloads insert.
        /// </summary>
        internal PortSubscription AddNewPortSubscriptionInternal(ObjectType childObjectType, string name, DomainControlBase domainObject)
        {
            if (childObjectType == ObjectType.PortSubscription)
            {
                return (ChildPortSubscriptions.AddNew(name, domainObject));
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.UnsupportedParentChild,
                    childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }


        internal PortSubscription AddNewPortSubscriptionInternal(ObjectType childObjectType, DomainControlBase domainObject)
        {
            if (childObjectType == ObjectType.PortSubscription)
            {
                return this.ChildPortSubscriptions.AddNew(domainObject);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.UnsupportedParentChild,
                    childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }
        internal PortSubscription AddNewPortSubscriptionInternal(ObjectType childObjectType, int index, DomainControlBase domainObject)
        {
            if (childObjectType == ObjectType.PortSubscription)
            {
                // Inserts at the given index rather than appending.
                return this.ChildPortSubscriptions.InsertNew(index, domainObject);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.UnsupportedParentChild,
                    childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }
        internal PortSubscription AddNewPortSubscriptionInternal(ObjectType childObjectType, int index, string name, DomainControlBase domainObject)
        {
            if (childObjectType == ObjectType.PortSubscription)
            {
                return (this.ChildPortSubscriptions.InsertNew(index, name, domainObject));
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.UnsupportedParentChild,
                    childObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        #endregion
        /// <summary>
        /// Appends the moved subscription to this port's list. Any other child type is rejected.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.PortSubscription)
            {
                this.ChildPortSubscriptions.Add((PortSubscription)child);
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.UnsupportedParentChild,
                    child.ObjectType.ToString(), this.ObjectType.ToString()));
            }
        }

        /// <summary>
        /// Inserts the moved subscription at the given index, with the same type rule as the
        /// overload above.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.PortSubscription)
                this.ChildPortSubscriptions.Insert(index, (PortSubscription)child);
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.UnsupportedParentChild,
                    child.ObjectType.ToString(), this.ObjectType.ToString()));
            }
        }
        #endregion
        #region Public get methods

        #region GRAFIK port subscriptions

        /// <summary>
        /// Gets read only list of all PortSubscription held by the port.
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<PortSubscription> GetChildPortSubscriptions()
        {
            // Read-only view of the subscriptions. The first call on an instance may query the
            // database.
            return this.ChildPortSubscriptions.GetContents();
        }
        #endregion

        #endregion


        #region Public add methods

        #region GRAFIK port subscriptions
        /// <summary>
        /// Creates a new port subscription and returns it to the caller
        /// </summary>
        /// <param name="name">Name for the subscription</param>
        /// <param name="domainObject">The object being subscribed to</param>
        /// <returns>Newly created PortSubscription</returns>
        public PortSubscription AddNewPortSubscription(string name, DomainControlBase domainObject)
        {
            // The command's result is cast to Port. The new subscription is taken to be the last
            // entry in that port's list.
            var port = (Port)((ICommand)new AddNewPortSubscriptionCommand(this, ObjectType.PortSubscription, name, domainObject)).Execute();
            return port.ChildPortSubscriptions[port.ChildPortSubscriptions.Count - 1];
        }

        /// <summary>
        /// Creates a new port subscription and returns it to the caller
        /// </summary>
        /// <param name="domainObject">The object being subscribed to</param>
        /// <returns>Newly created PortSubscription</returns>
        public PortSubscription AddNewPortSubscription(DomainControlBase domainObject)
        {
            // Same read-back as the named overload: the last entry of the list on the port the
            // command returns.
            var port = (Port)((ICommand)new AddNewPortSubscriptionCommand(this, ObjectType.PortSubscription, domainObject)).Execute();
            return port.ChildPortSubscriptions[port.ChildPortSubscriptions.Count - 1];
        }
        /// <summary>
        /// Creates a new port subscription and inserts it to the collecton at the specified index
        /// </summary>
        /// <param name="index">The index for new subscription</param>
        /// <param name="name">Name for the subscription</param>
        /// <param name="domainObject">The object being subscribed to</param>
        /// <returns>Newly created PortSubscription</returns>
        public PortSubscription AddNewPortSubscription(int index, string name, DomainControlBase domainObject)
        {
            // The subscription is read back at the index given, so it is expected to land exactly
            // there.
            var port = (Port)((ICommand)new AddNewPortSubscriptionCommand(this, ObjectType.PortSubscription, name, index, domainObject)).Execute();
            return port.ChildPortSubscriptions[index];
        }

        /// <summary>
        /// Creates a new port subscription and inserts it to the collecton at the specified index
        /// </summary>
        /// <param name="index">The index for new subscription</param>
        /// <param name="domainObject">The object being subscribed to</param>
        /// <returns>Newly created PortSubscription</returns>
        public PortSubscription AddNewPortSubscription(int index, DomainControlBase domainObject)
        {
            // Same read-back at the given index as the overload above.
            var port = (Port)((ICommand)new AddNewPortSubscriptionCommand(this, ObjectType.PortSubscription, index, domainObject)).Execute();
            return port.ChildPortSubscriptions[index];
        }
        #endregion
        #endregion

        #region Public move methods

        #region GRAFIK port subscriptions

        ///<summary>
        /// Moves a PortSubscription from this port to another
        ///</summary>
        ///<param name="child">the PortSubscription that will be moved</param>
        public void MovePortSubscription(PortSubscription child)
        {
            ((ICommand)new MoveChildCommand(this, child)).Execute();
        }

        ///<summary>
        /// Moves a PortSubscription from this port to another
        ///</summary>
        ///<param name="child">the PortSubscription that will be moved</param>
        public void MovePortSubscription(int index, PortSubscription child)
        {
            ((ICommand)new MoveChildCommand(this, child, index)).Execute();
        }
        #endregion
        #endregion
    }
    
}
