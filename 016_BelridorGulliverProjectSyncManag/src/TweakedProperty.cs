/*
 * Pairs a change type with the old and new values of one property or child object, which the mock
 * objects use to record, compare and apply incoming changes.
 */
using System;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class TweakedProperty
    {
        #region Properties
        public TweakType TweakType
        {
            get;
            set;
        }

        public object OldValue
        {
            get;
            set;
        }

        public object NewValue
        {
            get;
            set;
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// True when the values differ by Equals: old 5 with new 7 is true, 5 with 5 false, null
        /// with null false, and null with 7 true.
        /// </summary>
        internal virtual bool IsUpdated
        {
            get
            {
                bool returnValue = false;
                if (OldValue != null)
                {
                    if (!OldValue.Equals(NewValue))
                        returnValue = true;
                }
                else if (NewValue != null && !NewValue.Equals(OldValue))
                    returnValue = true;

                return returnValue;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Lets derived types set only the change type and fill in the values themselves.
        /// </summary>
        protected TweakedProperty(TweakType tweakType)
        {
            this.TweakType = tweakType;
        }
        public TweakedProperty(TweakType tweakType, object oldValue, object newValue = null) : this(tweakType)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Two tweaks are equal only when they have the same runtime type and both NewValues are
        /// mock objects with the same DomainObjectId, whatever their change types; tweaks holding
        /// any other values, such as plain numbers, never compare equal.
        /// </summary>
        public override bool Equals(object tweakedProperty)
        {
            bool returnValue = base.Equals(tweakedProperty);
            if (tweakedProperty == null ||
                GetType() != tweakedProperty.GetType())
                returnValue = false;
            else
            {
                MockObject tweakedEntityProperty = NewValue as MockObject;
                MockObject inComingEntityProperty = (tweakedProperty as TweakedProperty).NewValue as MockObject;

                if (tweakedEntityProperty != null && inComingEntityProperty != null)
                {
                    returnValue = tweakedEntityProperty.DomainObjectId.Equals(inComingEntityProperty.DomainObjectId);
                }
                else
                {
                    returnValue = false;
                }
                    
            }
            return returnValue;
        }

        public override int GetHashCode()
        {
            MockObject tweakedEntityProperty = NewValue as MockObject;
            if (tweakedEntityProperty != null)
                return tweakedEntityProperty.DomainObjectId.GetHashCode();
            return base.GetHashCode();
        }
        #endregion
    }
}
