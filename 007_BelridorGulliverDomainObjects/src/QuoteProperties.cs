/*
 * Holds quote-related values for one design object in a dictionary keyed by QuotePropertyType. The
 * constructor fills in the keys allowed for the object's type, and only those keys are ever used.
 * SetPropertyValue and Fetch both ignore any other key, so a new property needs a default entry in
 * AddPropertiesWithDefaultValues. Fetch rebuilds an instance from the project database, Write
 * saves every entry one row at a time, and Delete removes all rows for the object id.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public class QuoteProperties : IQuoteProperties
    {
        /// <summary>
        /// Lookup of the owning object is deferred and thread-safe, and only SetPropertyValue reads
        /// it. As a result, Fetch can build instances without resolving the owner.
        /// </summary>
        private readonly Lazy<DomainObjectBase> ownerDomainObject;

        private DomainObjectBase OwnerDomainObject
        {
            get
            {
                return ownerDomainObject.Value;
            }
        }

        public uint ObjectId
        {
            get;
            private set;
        }

        public ObjectType ObjectType
        {
            get;
            private set;
        }

        System.Collections.Generic.Dictionary<QuotePropertyType, object> properties;

        public System.Collections.Generic.Dictionary<QuotePropertyType, object> Properties
        {
            get
            {
                return properties;
            }
        }

        public QuoteProperties(uint objectID, ObjectType objectType)
        {
            ObjectId      = objectID;
            ObjectType    = objectType;
            ownerDomainObject = new Lazy<DomainObjectBase>(() => { return DomainObjectUtilities.GetDomainObject(objectID, ObjectType); }, true);
            AddPropertiesWithDefaultValues();
        }

        private void AddPropertiesWithDefaultValues()
        {
            properties = new System.Collections.Generic.Dictionary<QuotePropertyType, object>();
            // Only panels get a key. For any other object type the dictionary stays empty, so Get
            // returns default, Set does nothing and Write writes no rows.
            if (ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Panel)
            {
                Properties.Add(QuotePropertyType.PanelId, String.Empty);
            }
        }

        public T GetPropertyValue<T>(QuotePropertyType propertyType)
        {
            T propertyValue = default(T);
            if (Properties.ContainsKey(propertyType))
            {
                // The stored object is cast to T. Fetch stores strings, so a loaded value read
                // with a non-string T throws InvalidCastException, and a missing key returns
                // default(T), such as null for string.
                propertyValue = (T)Properties[propertyType];
            }
            return propertyValue;
        }

        public void SetPropertyValue(QuotePropertyType propertyType, object propertyValue)
        {
            // An unknown key is ignored silently and raises no change notification.
            if (Properties.ContainsKey(propertyType))
            {
                Properties[propertyType] = propertyValue;
                // The enum member's name is used as the changed property name, and the owner is
                // marked dirty so it will be saved.
                OwnerDomainObject.RaisePropertyChangeAndMarkDirty(propertyType.ToString());
            }
        }

        /// <summary>
        /// Returns null when the procedure yields no rows. The first row supplies the object id and
        /// type that decide which keys exist. Later rows then overwrite only those keys, for
        /// example a PanelId row on a panel object.
        /// </summary>
        public static IQuoteProperties Fetch(uint objectId)
        {
            QuoteProperties quoteProperties = null;
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_DomainObjectQuoteProperties"))
            {
                dBProvider.Add("@InpObjectId", (Nullable<uint>)objectId);
                Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = dBProvider.ExecuteReader();

                while (reader.Read())
                {
                    if (quoteProperties == null)
                    {
                        quoteProperties = new QuoteProperties(reader.GetNotNullUInt32("ObjectId"), (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)(reader.GetInt16("ObjectType").Value));
                    }
                    // Nullable.Value throws if either type column is null.
                    QuotePropertyType propertyType = (QuotePropertyType)(reader.GetInt16("PropertyTypeId").Value);
                    if (quoteProperties.Properties.ContainsKey(propertyType))
                    {
                        quoteProperties.Properties[propertyType] = reader.GetString("PropertyValue");
                    }
                }
            }
            return quoteProperties;
        }

        public void Write()
        {
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("insertUpdate_DomainObjectQuoteProperties"))
            {
                // The same provider runs once per entry. ClearParameters after each run lets the
                // next entry add a fresh set of parameters without duplicating names.
                foreach (var property in Properties)
                {
                    dBProvider.Add("@ObjectId", (Nullable<uint>)ObjectId);
                    dBProvider.Add("@ObjectType", (Nullable<UInt16>)(UInt16)ObjectType);
                    dBProvider.Add("@PropertyTypeId", (Nullable<UInt16>)(UInt16)property.Key);
                    dBProvider.Add("@PropertyName", property.Key.ToString());
                    // Every value is saved as its ToString text, so a null value set through
                    // SetPropertyValue throws NullReferenceException here.
                    dBProvider.Add("@PropertyValue", property.Value.ToString());
                    dBProvider.ExecuteNonQuery();
                    dBProvider.ClearParameters();
                }
            }
        }

        public void Delete()
        {
           using(IDBProvider dBProvider = DataAccessManager.NewProjectProvider("del_DomainObjectQuoteProperties"))
            {
                // Rows are removed by object id alone, whatever the object type.
                dBProvider.Add("@ObjectId", (Nullable<uint>)ObjectId);
                dBProvider.ExecuteNonQuery();
            }
        }
    }
}
