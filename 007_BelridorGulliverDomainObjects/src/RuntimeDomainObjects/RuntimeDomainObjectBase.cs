/*
 * Holds the design object that a runtime wrapper is attached to, and gives derived wrappers the
 * shared pieces: identity read from that object, a property-changed event raised by name, and a
 * static helper that reports user activity to the activity server. Derived classes supply Update,
 * which applies values pushed by the server, and GetPropertyName, which maps property numbers to
 * names. Runtime properties call OnRuntimePropertyChanged after storing a new value, and this is
 * how the user interface learns of changes.
 */
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Net;
using Belridor.Gulliver.RuntimeServerProxy;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public abstract class RuntimeDomainObjectBase : IRuntimeDomainObject, INotifyPropertyChanged
    {
        #region Instance Variables

        /// <summary>
        /// The domain object instance to which this runtime domain object is attached.
        /// </summary>
        private IDomainObject domainObject;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance and associates the provided domain object with it.
        /// </summary>
        /// <param name="domainObject">Domain Object</param>
        public RuntimeDomainObjectBase(IDomainObject domainObject)
        {
            // Passing null throws the project's invalid-argument exception, so every later getter
            // finds a domain object.
            if (domainObject == null) { throw new BelridorInvalidArgumentException(I18NStringKey.None_0400); }

            this.domainObject = domainObject;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property: Object ID
        /// </summary>
        public uint ObjectId
        {
            get
            {
                if (this.domainObject != null)
                {
                    // Id and ObjectType are read from the wrapped object on every access rather
                    // than copied, so they always reflect its current state.
                    return this.domainObject.Id;
                }
                else
                {
                    throw new BelridorException(I18NStringKey.None_0400);
                }
            }
        }

        /// <summary>
        /// Property: Object Type
        /// </summary>
        public ObjectType ObjectType
        {
            get
            {
                if (this.domainObject != null)
                {
                    return this.domainObject.ObjectType;
                }
                else
                {
                    throw new BelridorException(I18NStringKey.None_0400);
                }
            }
        }

        /// <summary>
        /// Not supported for this object; always throws.
        /// </summary>
        public IPAddress DeviceIPAddress
        {
            get { throw new BelridorException(I18NStringKey.None_0400); }
        }

        /// <summary>
        /// The DomainObject operated upon by this configuration Domain Object.
        /// </summary>
        public IDomainObject DomainObject
        {
            get
            {
                if (this.domainObject != null)
                {
                    return this.domainObject;
                }
                else
                {
                    throw new BelridorException(I18NStringKey.None_0400);
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates a runtime property value.
        /// </summary>
        /// <param name="value"></param>
        public abstract void Update(MonitorValue value);

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Handlers run synchronously on the calling thread before this returns; with no
        /// subscribers the call does nothing.
        /// </summary>
        public void OnRuntimePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Abstract Method for every derived class to implement
        /// </summary>
        /// <param name="propertyNumber"></param>
        /// <param name="isRuntimeProperty"></param>
        /// <returns></returns>
        protected abstract string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty);

        /// <summary>
        /// Actual Event to nofify a property change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Static Methods

        /// <summary>
        /// Api To Raise the activity.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <param name="activityType"></param>
        /// <param name="value"></param>
        internal static void RaiseActivity(IDomainObject domainObject, ActivityType activityType, Object value)
        {
            // The activity is identified by the object's id, its object type and the kind of
            // activity.
            ActivityIdentifier activityIdentifier = new ActivityIdentifier(domainObject.Id, domainObject.ObjectType, activityType);            

            Project tempProject = Project.Fetch();

            // The current project's runtime object must be a ProjectRuntimeDomainObject; any other
            // type makes this cast throw InvalidCastException.
            ProjectRuntimeDomainObject projectRuntimeDomainObject = (ProjectRuntimeDomainObject)tempProject.RuntimeDomainObject;
            string currentUserName = projectRuntimeDomainObject.CurrentLoggedInUserName;

            ActivityValue activityValue = new ActivityValue(activityIdentifier);
            // Every activity carries the current application id, the logged-in user name and the
            // new value as its parameters.
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ApplicationId, projectRuntimeDomainObject.CurrentApplicationId);
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.UserName, currentUserName);
            activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.Value, value);

            // The proxy is obtained with the monitor client singleton. Nothing is returned to the
            // caller, and an exception from Notify propagates out of this method.
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetActivityServer().Notify(activityValue);
        }

        #endregion
    }
}
