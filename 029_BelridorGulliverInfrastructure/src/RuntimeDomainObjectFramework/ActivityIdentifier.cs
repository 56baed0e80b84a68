/*
 * Identifies one activity by object id, object type and activity type, for use as a key. An object
 * id of 0 is treated as invalid: Equals, GetHashCode and ToString all throw
 * BelridorInvalidArgumentException for it, so an identifier needs a real id before it is compared,
 * hashed or printed.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using CoreException = Belridor.Gulliver.Infrastructure.ExceptionFramework;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    public class ActivityIdentifier
    {
        #region Member Variables
        private uint objectId;
        private ObjectType objectType;
        private ActivityType activityType;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of ActivityIdentifier class
        /// </summary>
        /// <param name="objectId">Object Identifier</param>
        /// <param name="objectType">Object Type</param>
        /// <param name="activityType">Activity Type</param>
        public ActivityIdentifier(uint objectId, ObjectType objectType, ActivityType activityType)
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.activityType = activityType;
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets and sets Activity Type value
        /// </summary>
        public ActivityType ActivityType
        {
            get
            {
                return activityType;
            }
            set
            {
                // The change check only skips a same-value assignment. All three properties are
                // settable, so changing one while the instance is a dictionary or set key leaves
                // it filed under its old hash or equality.
                if (activityType != value)
                {
                    activityType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Object Identifier of the ActivityIdentifier object
        /// </summary>
        public uint ObjectId
        {
            get
            {
                return this.objectId;
            }
            set
            {
                if (this.objectId != value)
                {
                    this.objectId = value;
                }
            }
        }


        /// <summary>
        /// Retrieves the Object Type of the ActivityIdentifier object
        /// </summary>
        public ObjectType ObjectType
        {
            get
            {
                return this.objectType;
            }
            set
            {
                if (this.objectType != value)
                {
                    this.objectType = value;
                }
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Object equality method
        /// </summary>
        /// <param name="obj">The object to compare</param>
        /// <returns>true, when both objects are same.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as ActivityIdentifier;
            // Null, or an object of another type, returns false before the zero check. Only this
            // instance's id is tested for zero, so comparing a nonzero id with one whose id is 0
            // simply returns false.
            if (other != null == true)
            {
                if (this.objectId == 0)
                {
                    throw new CoreException.BelridorInvalidArgumentException(I18NStringKey.ObjectIDCantBeZero);
                }
                return
                    (other.objectId.Equals(this.objectId)) &&
                    (other.objectType.Equals(this.objectType)) &&
                    (other.activityType.Equals(this.activityType));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a hash code for this instance
        /// </summary>
        /// <returns>A hash code for this instance</returns>
        public override int GetHashCode()
        {
            if (this.objectId == 0)
            {
                throw new CoreException.BelridorInvalidArgumentException(I18NStringKey.ObjectIDCantBeZero);
            }
            // Object type is left out, which still keeps equal identifiers hashing alike; the
            // object id's hash is shifted right by 2 and the activity type's hash is added.
            // Example: objectId 12 gives 12 >> 2 = 3, so ids 12 to 15 with the same activity type
            // share a hash.
            return ((this.objectId.GetHashCode() >> 2) + this.activityType.GetHashCode());
        }

        /// <summary>
        /// Returns a string representation of Activity Identifier
        /// </summary>
        /// <returns>A string representation of this Object</returns>
        public override string ToString()
        {
            if (this.objectId == 0)
            {
                throw new CoreException.BelridorInvalidArgumentException(I18NStringKey.ObjectIDCantBeZero);
            }
            // Only the object id is printed, so identifiers that differ in object type or activity
            // type show the same text.
            return this.objectId.ToString();
        }

        #endregion
    }
}
