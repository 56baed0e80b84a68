/*
 * Exception raised when a property value is not valid for a given load type. It carries the load
 * type and the property name, and keeps both across serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    [Serializable]
    public class InvalidLoadTypePropertyException : BelridorException
    {
        /// <summary>
        /// Keys under which the two fields are stored in SerializationInfo; the deserializing
        /// constructor and GetObjectData must use the same ones.
        /// </summary>
        private const string propertyNamepropertyName = "propertyName";
        private const string propertyNameloadType = "LoadType";
        #region Fields

        private string propertyName;
        private LoadType loadType;

        #endregion

        #region Properties
        public string PropertyName
        {
            get { return propertyName; }
            set { this.propertyName = value; }
        }

        public LoadType LoadType
        {
            get { return loadType; }
            set { this.loadType = value; }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// The localized message key receives the property name and the load type's text as its
        /// arguments, in that order.
        /// </summary>
        public InvalidLoadTypePropertyException(LoadType loadType, string propertyName)
        : base(I18NStringKey.Exception_NotValidPropertyValueForLoadType,
                new object[] { propertyName, loadType.ToString() })
        {
            this.loadType = loadType;
            this.propertyName = propertyName;
		
        }

        /// <summary>
        /// Restores both fields from the keys that GetObjectData writes; a null info leaves them at
        /// their defaults.
        /// </summary>
        [Obsolete]
        protected InvalidLoadTypePropertyException(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
            if(info != null)
            {
                this.loadType = (LoadType) info.GetValue(propertyNameloadType, typeof(LoadType));
                this.propertyName = info.GetString(propertyNamepropertyName);
            }
        }

        /// <summary>
        /// Adds the two fields to the serialized data before the base class adds its own.
        /// </summary>
        [Obsolete]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                info.AddValue(propertyNameloadType, this.LoadType);
                info.AddValue(propertyNamepropertyName, this.PropertyName);
            }
            base.GetObjectData(info, context);
        }

        #endregion

    }
}
