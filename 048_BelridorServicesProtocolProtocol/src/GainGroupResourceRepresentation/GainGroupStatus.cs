/*
 * Reports the current gain of one gain group. It pairs a GainGroupHyperReference that identifies
 * the group with a nullable Gain value, both kept in the inherited property dictionary. The
 * reference follows the Specified and ForJsonSerializer pattern, so an empty reference is left out
 * of both formats. Gain is written to XML through a non-nullable int twin and to JSON through the
 * nullable property itself. Gain carries the StatusProperty attribute, which the static name
 * lookups at the end expose for this concrete type.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Status object for a gain group.
    /// </summary>
    [XmlType]
    [DataContract]
    public class GainGroupStatus : PropertyValueObjectBase
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public GainGroupStatus() 
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public GainGroupStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public GainGroupStatus(int? id, string name, string href, int? sortOrder, int? gain)
        {
            // The four reference values are wrapped in a new GainGroupHyperReference; for example,
            // (3, name, href, 1, 80) gives a reference with id 3 and sort order 1, plus a Gain of
            // 80.
            GainGroup = new GainGroupHyperReference(id, name, href, sortOrder);
            Gain = gain;
        }

        #region Documented properties

        /// <summary>
        /// GainGroup associated with this status.
        /// </summary>
        [XmlElement]
        public GainGroupHyperReference GainGroup
        {
            get
            {
                return GetValue<GainGroupHyperReference>(PropertyType.GainGroupHyperReference);
            }

            set
            {
                UpdateValue(PropertyType.GainGroupHyperReference, value);
            }
        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GainGroupSpecified
        {
            get
            {
                // An empty reference counts as unspecified, so the GainGroup element is skipped in
                // XML and, through the JSON twin below, in JSON.
                return GainGroup != null && GainGroup.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GainGroup", EmitDefaultValue = false)]
        public GainGroupHyperReference GainGroupForJsonSerializer
        {
            get
            {
                // Null for an unspecified reference lets EmitDefaultValue = false drop the
                // GainGroup member from JSON.
                if (GainGroupSpecified)
                {
                    return GainGroup;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                GainGroup = value;
            }
        }
        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        [StatusProperty(true)]
        public int? Gain
        {
            get
            {
                return GetValue<int?>(PropertyType.Gain);
            }
            set
            {
                UpdateValue(PropertyType.Gain, value);
            }

        }

        /// <summary>
        /// XmlSerializer class info for value set in inherited HasData implementation. This is used only when DataContractSerialization is not used. XmlSerializer needs it for setting attributes as required.
        /// </summary>
        [XmlElement(ElementName="Gain")]
        public int GainForXmlSerializer
        {
            get
            {
                // Reading Value on an empty nullable throws InvalidOperationException, so
                // XmlSerializer reads this getter only when GainForXmlSerializerSpecified is true.
                return Gain.Value;
            }
            set
            {
                Gain = value;
            }

        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GainForXmlSerializerSpecified
        {
            get
            {
                // Paired with GainForXmlSerializer by name; a null Gain writes no Gain element,
                // while zero is still written because HasValue is true.
                return Gain.HasValue;
            }
        }
        #endregion

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Data exists if the group reference has data or a gain is set; for example, a
                // status whose only value is Gain = 0 still reports true.
                return GainGroupSpecified || Gain.HasValue;
            }
        }
        
        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Rebuilds through the five-value constructor rather than cloning the reference,
            // reading each reference field only when GainGroup is non-null; when it is null, all
            // four arrive as null and the copy still gets a new, empty reference.
            return new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupStatus(((GainGroup == null) ? default(int?) : GainGroup.Id), (GainGroup == null || GainGroup.Name == null) ? null : ((string)(GainGroup.Name.Clone())), (GainGroup == null || GainGroup.Href == null) ? null : ((string)(GainGroup.Href.Clone())), (GainGroup == null) ? default(int?) : GainGroup.SortOrder, Gain);
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] 
            {
                PropertyType.GainGroupHyperReference,
                PropertyType.Gain,};
        }

        /// <summary>
        /// Return a ReadOnlyCollection of all properties in this object type marked as status properties.
        /// This collection is a snapshot of the properties at the time this method is called.
        /// </summary>
	public new static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // Passes this concrete type so the lookup reflects GainGroupStatus's own attributed
            // properties; new hides the inherited static of the same name, and false selects the
            // plain form.
            return GetStatusPropertyNames(typeof(Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupStatus), false);
        }
        
        /// <summary>
        /// Return a ReadOnlyCollection of all properties in this object type marked as status properties to be correctly serialized for Subscritpion management.
        /// This collection is a snapshot of the properties at the time this method is called.
        /// </summary>
	public new static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            // Same lookup with true, which selects the form used for subscription management.
            return GetStatusPropertyNames(typeof(Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupStatus), true);
        }
    }
}
