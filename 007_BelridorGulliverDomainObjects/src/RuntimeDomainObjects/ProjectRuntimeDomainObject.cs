/*
 * Holds project-wide runtime identity: the current application id, the logged-in user's name and
 * id, and the database Guid and last tweak timestamp reported by connected hardware. The
 * constructor takes the initial user name from the project's first user or falls back to "Admin".
 * Ping results arrive through UpdateCurrentGuidAndLastTweakTimeStampStatus, which records the
 * hardware Guid and only ever moves the timestamp forward. This object has no monitorable
 * properties, so Update and GetPropertyName always throw.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Runtime Domain Object for Project
    /// </summary>
    public class ProjectRuntimeDomainObject : RuntimeDomainObjectBase
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        internal ProjectRuntimeDomainObject(IDomainObject domainObject)
            : base(domainObject)
        {
            // stringManager is declared further down, but its initializer runs before this
            // constructor body, so the assertion message can use it.
            Trace.Assert(domainObject is Project, this.stringManager.GetString(I18NStringKey.InvalidType, new Object[] { "Project" }));

            // The first user's name is used only when none of the product or application checks
            // match and the project has at least one user; every other case falls to "Admin".
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()&&
                GulliverConfiguration.Instance.ProductType.GetCurrentApplicationID() != GulliverApplicationId.Phoenix &&
                GulliverConfiguration.Instance.ProductType.GetCurrentApplicationID() != GulliverApplicationId.RPM &&
                ((Project)this.DomainObject).GetUsers().Count > 0)
            {
                // The Count check in the condition guarantees that index 0 exists here.
                this.currentUserName = ((Project)this.DomainObject).GetUsers()[0].Name;
            }
            else
            {
                this.currentUserName = "Admin";
            }
        }
        #endregion

        #region Private Members
        
        /// <summary>
        /// Nullable, so a value that was never set falls back to the configured application id.
        /// </summary>
        private GulliverApplicationId? currentApplicationId;
        private string currentUserName;
        /// <summary>
        /// Only ever increases; see the internal setter of CurrentLastTweakTimestamp.
        /// </summary>
        private uint currentLastTweakTimestamp;
        /// <summary>
        /// Stays 0 until a caller sets CurrentLoggedInUserId.
        /// </summary>
        private uint currentUserId;
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Id of the current application.
        /// </summary>
        public GulliverApplicationId CurrentApplicationId
        {
            get
            {
                // Until a value has been assigned, GulliverConfiguration's current application id
                // is returned; after any assignment, the stored id wins.
                return this.currentApplicationId ?? GulliverConfiguration.Instance.CurrentApplicationId;
            }

            set
            {
                this.currentApplicationId = value;
            }
        }

        /// <summary>
        /// gets and sets currently running user's name
        /// </summary>
        public string CurrentLoggedInUserName
        {
            get
            {
                return this.currentUserName;
            }

            set
            {
                this.currentUserName = value;
            }
        }

        /// <summary>
        /// gets and sets currently running user's Id
        /// </summary>
        public uint CurrentLoggedInUserId
        {
            get
            {
                return this.currentUserId;
            }

            set
            {
                this.currentUserId = value;
            }
        }

        /// <summary>
        /// Gets last tweak timestamp found in connected hardware
        /// </summary>
        public uint CurrentLastTweakTimestamp
        {
            get
            {
                return this.currentLastTweakTimestamp;
            }

            internal set
            {
                // Values that are not larger are ignored. For example, with 100 stored, 90 leaves
                // it at 100 and 120 replaces it, so the value cannot be lowered through this
                // setter.
                if (this.currentLastTweakTimestamp < value)
                {
                    this.currentLastTweakTimestamp = value;
                }
            }
        }

        /// <summary>
        /// Gets Guid found in connected hardware
        /// </summary>
        public Guid CurrentGuid { get; internal set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Override this Update method for Project RunntimeDomain Object
        /// </summary>
        /// <param name="value"></param>
        /// <exception cref="BelridorException">BelridorException(I18NStringKey.SHOULDNOTARRIVEHERE,"Project RDO, Update");</exception>
        public override void Update(MonitorValue value)
        {
            // This object is never meant to receive monitor values, so the call always throws.
            throw new BelridorException(I18NStringKey.SHOULDNOTARRIVEHERE, "ProjectRuntimeDomainObject", "Update");
        }
        #endregion Public Methods
        #region Protected Methods

        /// <summary>
        /// Get Property Name for runtime property number
        /// </summary>
        /// <returns>Property name</returns>
        /// <exception cref="BelridorException">BelridorException(I18NStringKey.SHOULDNOTARRIVEHERE,"Project RDO, GetPropertyName");</exception>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            // No property numbers are registered for this object, so every lookup throws.
            throw new BelridorException(I18NStringKey.SHOULDNOTARRIVEHERE, "ProjectRuntimeDomainObject", "GetPropertyName");
        }
        #endregion

        /// <summary>
        /// Checks if the currentGuid stored in project runtime object is
        /// matching with common project guid.
        /// </summary>
        /// <returns>return true if the guids are matching else false</returns>
        public bool IsGuidMatching()
        {
            // Delegates entirely to GuidManager; CurrentGuid is not read by this method.
            return GuidManager.Instance.IsRuntimeGuidMatching();
        }

        /// <summary>
        /// Updates the CurrentGuid and CurrentLastTweakTimeStamp for the project
        /// </summary>
        /// <param name="deviceFirmwareInfo">device info</param>
        public void UpdateCurrentGuidAndLastTweakTimeStampStatus(DeviceFirmwareInfo deviceFirmwareInfo)
        {
            // Reads the Guid straight from the firmware info that Ping passed in.
            Guid guid = deviceFirmwareInfo.DatabaseGUID;

            //this is for devices not sending databaseGuuid
            if (guid != new Guid(new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 }))
            {
                // Both values are taken only when the Guid differs from the fixed value built from
                // the byte array above; otherwise the call leaves the Guid and the timestamp
                // unchanged.
                this.CurrentLastTweakTimestamp = deviceFirmwareInfo.LastTweakTimestamp;
                // The Guid is replaced outright, while the timestamp just above goes through its
                // setter, so a smaller timestamp is dropped even when the Guid changes.
                this.CurrentGuid = guid;
            }

        }
    }
}
