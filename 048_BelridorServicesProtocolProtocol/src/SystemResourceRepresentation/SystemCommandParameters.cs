/*
 * Holds a list of href strings for a system command. In XML it is an hrefs element with one href
 * child per entry, and in data contracts it is the "hrefs" member. The list lives in the base
 * property store under the Hrefs key. Initialize creates an empty list, and HrefsSpecified,
 * HasData and Clone read or add to that list without a null check.
 */
using System.Collections.Generic;
using Belridor.Services.Protocol.ProtocolDataContract;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
	[XmlType(TypeName = "SystemCommandParameters")]
	[DataContract(Name = "Parameter")]
	public class SystemCommandParameters : PropertyValueObjectBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemCommandParameters"/> class.
		/// </summary>
		public SystemCommandParameters() : base() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemCommandParameters"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public SystemCommandParameters(PropertyValueDictionary values) : base(values) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemCommandParameters"/> class.
		/// </summary>
		/// <param name="hrefs">The hrefs.</param>
		public SystemCommandParameters( List<string> hrefs)
			: this((PropertyValueDictionary)null)
		{
			this.Hrefs = hrefs;
		}

		[XmlArray(ElementName = "hrefs")]
		[XmlArrayItem(ElementName = "href")]
		public List<string> Hrefs
		{
			get { return GetValue<List<string>>(PropertyType.Hrefs); }
			set { UpdateValue(PropertyType.Hrefs, value); }
		}

		[XmlIgnore]
		public bool HrefsSpecified
		{
			// An empty list counts as unspecified, so no hrefs element or member is written for
			// it.
			get { return Hrefs.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false, Name = "hrefs")]
		public List<string> HrefsForJsonSerialization
		{
			// Null for an empty list lets EmitDefaultValue = false omit the member.
			get { return HrefsSpecified ? Hrefs : null; }
			set { Hrefs = value; }
		}

		public override bool HasData
		{
			get
			{
				// Data means data in the base store or at least one href.
				return base.HasData || this.HrefsSpecified;
			}
		}

		public override object Clone()
		{
			var gatewayCommandParameters = new SystemCommandParameters();
			// Copies each href into the new instance's own list, so adding to one list leaves the
			// other unchanged; String.Clone returns the same string instance.
			this.Hrefs.ForEach(href => gatewayCommandParameters.Hrefs.Add((string)href.Clone()));

			return gatewayCommandParameters;
		}

		protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			return new PropertyType[] { PropertyType.Hrefs };
		}

		protected override void Initialize()
		{
			base.Initialize();
			// Runs the base setup first, then gives Hrefs its starting list.
			CreateCollections();
		}

		private void CreateCollections()
		{
			Hrefs = new List<string>();
		}

	}
}
