#region Header

// MultipleDaliEmergencyTestGroupDefinitions.cs // MUST have this comment here so we can catch instances where ReSharper has created //stubs for us.

#endregion

#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
	/// <summary>
	///   MultipleDaliEmergencyTestGroupDefinitions class.
	/// </summary>
	[XmlType(TypeName = "MultipleDaliEmergencyTestGroups")]
	[DataContract(Name = "MultipleDaliEmergencyTestGroups")]
	public class MultipleDaliEmergencyTestGroupDefinitions : PropertyValueObjectBase, ICommuniqueBody
	{
		/// <summary>
		/// Chains to the values constructor with null, so parameterless creation, as XmlSerializer
		/// performs, takes the same base path as a supplied dictionary.
		/// </summary>
		public MultipleDaliEmergencyTestGroupDefinitions()
			: this(null)
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="MultipleDaliEmergencyTestGroupDefinitions" /> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public MultipleDaliEmergencyTestGroupDefinitions(PropertyValueDictionary values)
			: base(values)
		{
		}
		#region DaliEmergencyTestGroups

		/// <summary>
		///   Gets or sets the DaliEmergencyTestGroups.
		/// </summary>
		/// <value>The DaliEmergencyTestGroups.</value>
		[XmlArray]
		[XmlArrayItem(ElementName = "DaliEmergencyTestGroup")]
		public List<DaliEmergencyTestGroupDefinition> DaliEmergencyTestGroups
		{
			// For XML this list is written as a DaliEmergencyTestGroups array of
			// DaliEmergencyTestGroup items. It has no DataMember, so JSON uses
			// DaliEmergencyTestGroupsForJsonSerialization.
			get { return this.GetValue<List<DaliEmergencyTestGroupDefinition>>(PropertyType.DaliEmergencyTestGroups); }
			set { this.UpdateValue(PropertyType.DaliEmergencyTestGroups, value); }
		}

		/// <summary>
		///   Indicates whether <see cref="DaliEmergencyTestGroups" /> is specified.
		/// </summary>
		/// <value>
		///   <c>true</c> if [DaliEmergencyTestGroups specified]; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
        public bool DaliEmergencyTestGroupsSpecified
		{
			// An empty list counts as not specified, so the XML array is left out and HasData
			// ignores it. Reading Count needs the list created by CreateCollections.
			get { return this.DaliEmergencyTestGroups.Count != 0; }
		}

		/// <summary>
		/// Gets or sets the DaliEmergencyTestGroups for Json Serialization.
		/// </summary>
		/// <value>
		/// The DaliEmergencyTestGroupsDefinitions.
		/// </value>
		[XmlIgnore]
		[DataMember(Name = "DaliEmergencyTestGroups", EmitDefaultValue = false)]
        public List<DaliEmergencyTestGroupDefinition> DaliEmergencyTestGroupsForJsonSerialization
		{
			get
			{
                // An empty list becomes null so that EmitDefaultValue false drops the JSON member,
                // keeping JSON in line with the omitted XML array.
                if (this.DaliEmergencyTestGroupsSpecified)
				{
                    return this.DaliEmergencyTestGroups;
				}
				else
				{
					// return null because protocol was designed before JSON serialization.
					// we need to keep JSON output consistent with caseta output.
					return null;
				}
			}

			set { this.DaliEmergencyTestGroups = value; }
		}

		#endregion

		#region HasData

		/// <summary>
		/// Gets a value indicating whether this instance has data.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has data; otherwise, <c>false</c>.
		/// </value>
		public override Boolean HasData
		{
			// Any group in the list is enough to report data, even a group whose own HasData is
			// false.
			get { return base.HasData || this.DaliEmergencyTestGroupsSpecified; }
		}

		#endregion

		#region Clone

		/// <summary>
		/// Returns a deep clone of this instance.
		/// </summary>
		/// <returns></returns>
		public override Object Clone()
		{
			// Only the group list is copied. Each group is cloned through its own Clone, so the
			// copy holds separate definitions along with their cloned switch legs.
			MultipleDaliEmergencyTestGroupDefinitions constructor = new MultipleDaliEmergencyTestGroupDefinitions();
            
			this.DaliEmergencyTestGroups.ForEach(
				daliEmergencyTestGroupDefinition => constructor.DaliEmergencyTestGroups.Add((DaliEmergencyTestGroupDefinition)daliEmergencyTestGroupDefinition.Clone()));

			return constructor;
		}

		#endregion

		#region GetAllowablePropertyTypes

		/// <summary>
		/// Gets the allowable property types.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Only the group list may be stored; no base property types are added.
			return new[]
					{
						PropertyType.DaliEmergencyTestGroups
					};
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Allow the base object to initialize first
			base.Initialize();
			// Gives DaliEmergencyTestGroups an empty list after base initialization, which Clone
			// and DaliEmergencyTestGroupsSpecified need before they touch the list.
			this.CreateCollections();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Creates the collections.
		/// </summary>
		private void CreateCollections()
		{
			// Initialize the collections
			this.DaliEmergencyTestGroups = new List<DaliEmergencyTestGroupDefinition>();
		}
		#endregion
	}
}
