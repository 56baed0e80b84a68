/*
 * References a mapped object by two strings, a local href and a global href, kept under the
 * PropertyType keys Href and GlobalHref. Both go to XML as attributes named href and globalHref
 * and to JSON under the same names. Each is left out of both forms when it is null or empty. This
 * reference carries no id.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
	#region MappedObjectHyperReference
		[XmlType]
		[DataContract(Name = "MappedObject")]
		public class MappedObjectHyperReference : PropertyValueObjectBase
		{
			#region Constructors

			public MappedObjectHyperReference()
			{ }

			public MappedObjectHyperReference(PropertyValueDictionary values)
				: base(values)
			{ }

			/// <summary>
			/// Stores both strings as given; either may be null.
			/// </summary>
			public MappedObjectHyperReference(string href, string globalHref)
				: this()
			{
				Href = href;
				GlobalHref = globalHref;
			}

			#endregion

			#region Public Properties and Methods

			[XmlAttribute(AttributeName = "href")]
			public string Href
			{
				get { return GetValue<string>(PropertyType.Href); }  
				set { UpdateValue(PropertyType.Href, value); }
			}

			[XmlIgnore]
			public bool HrefSpecified
			{
				// An empty string counts the same as null, so an empty href is never written.
				get { return !string.IsNullOrEmpty(Href); }
			}

			[XmlIgnore]
			[DataMember(Name = "href", EmitDefaultValue = false)]
			public string HrefForJsonSerializer { get { return HrefSpecified ? Href : null; } set { Href = value; } }

			[XmlAttribute(AttributeName = "globalHref")]
			public string GlobalHref
			{
				get { return GetValue<string>(PropertyType.GlobalHref); }  
				set { UpdateValue(PropertyType.GlobalHref, value); }
			}

			[XmlIgnore]
			public bool GlobalHrefSpecified
			{
				get { return !string.IsNullOrEmpty(GlobalHref); }
			}

			[XmlIgnore]
			[DataMember(Name = "globalHref", EmitDefaultValue = false)]
			public string GlobalHrefForJsonSerializer { get { return GlobalHrefSpecified ? GlobalHref : null; } set { GlobalHref = value; } }

			public override bool HasData
			{
				get
				{
					// With Href empty and GlobalHref null, both flags are false and the result
					// rests on the base alone. Either string with at least one character makes the
					// result true.
					return base.HasData
							 || HrefSpecified
							 || GlobalHrefSpecified;
				}
			}

			#endregion

			#region ICloneable Implementation

			public override object Clone()
			{
				// Builds the copy from both strings, passing null ones through as null.
				return new MappedObjectHyperReference((string) Href?.Clone(), (string) GlobalHref?.Clone());
			}

			#endregion
			
			#region Protected Methods
			
			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				return new []
				{
					PropertyType.Href,
					PropertyType.GlobalHref
				};
			}
			
			#endregion
		}
	#endregion
}
