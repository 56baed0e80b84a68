/*
 * Holds only a DALI emergency test group's identity: id, name, href and sort order, with no
 * schedule. The definition class extends it with the schedule fields, and the status class uses it
 * to name the group a status belongs to. This type and the definition both use the data contract
 * name DaliEmergencyTestGroup.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
	/// <summary>
	///   DaliEmergencyTestGroupHyperReference class.
	/// </summary>
	[XmlType]
	[DataContract(Name = "DaliEmergencyTestGroup")]
	public class DaliEmergencyTestGroupHyperReference : IdHyperReferenceBase
	{
		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupHyperReference" /> class.
		/// </summary>
		public DaliEmergencyTestGroupHyperReference()
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupHyperReference" /> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public DaliEmergencyTestGroupHyperReference(PropertyValueDictionary values)
			: base(values)
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupHyperReference" /> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="name">The name.</param>
		/// <param name="href">The href.</param>
		/// <param name="sortOrder">The sort order.</param>
		public DaliEmergencyTestGroupHyperReference(Int32? id, String name, String href, Int32? sortOrder)
		{
			// No base constructor receives these values; they are stored through the inherited
			// property setters.
			this.Id = id;
			this.Name = name;
			this.Href = href;
			this.SortOrder = sortOrder;
		}

		#endregion

		#region Clone

		/// <summary>
		///   Returns a deep clone of this instance.
		/// </summary>
		/// <returns>
		///   An Object representing a deep clone of this instance.
		/// </returns>
		public override Object Clone()
		{
			// Copies only the four identity fields, and String.Clone returns the same immutable
			// string instance.
			return new DaliEmergencyTestGroupHyperReference(this.Id, (this.Name == null) ? null : (String)this.Name.Clone(),
				(this.Href == null) ? null : (String)this.Href.Clone(), this.SortOrder);
		}

		#endregion

		#region GetAllowablePropertyTypes

		/// <summary>
		///   Gets the allowable property types.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Adds no property types of its own, so it allows exactly what IdHyperReferenceBase
			// allows.
			return base.GetAllowablePropertyTypes();
		}

		#endregion
	}
}
