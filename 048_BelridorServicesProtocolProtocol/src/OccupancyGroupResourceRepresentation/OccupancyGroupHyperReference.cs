/*
 * References one occupancy group by its inherited id and href only, with none of the lists a full
 * definition carries. Clone builds a new reference from the same id and a copied href.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.OccupancyGroupResourceRepresentation
{
	#region OccupancyGroupHyperReference
		[XmlType]
		[DataContract(Name = "OccupancyGroup")]
		public class OccupancyGroupHyperReference : IdHyperReferenceBase
		{
			#region Constructors
			
			public OccupancyGroupHyperReference()
			{ }
			
			public OccupancyGroupHyperReference(PropertyValueDictionary values)
				: base(values)
			{ }
			
			public OccupancyGroupHyperReference(int? id, string href)
				: this()
			{
				Id = id;
				Href = href;
			}
			
			#endregion
			
			#region ICloneable Implementation
			
			public override object Clone()
			{
				return new OccupancyGroupHyperReference(Id, (string) Href?.Clone());
			}
			
			#endregion
		}
	#endregion
}
