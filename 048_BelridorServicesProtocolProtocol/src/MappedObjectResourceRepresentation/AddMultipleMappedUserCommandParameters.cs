/*
 * Batches several add-mapped-user commands into one message body under the PropertyType key
 * AddMappedUsersCommandParameters. In XML each command is an AddMappedUserCommandParameters item.
 * The array is left out of XML and JSON when it is null or empty. Initialize creates the empty
 * list, and Clone copies every command deeply.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
	#region AddMultipleMappedUserCommandParameters
		[XmlType(TypeName = "AddMultipleMappedUserCommandParameters")]
		[DataContract(Name = "AddMultipleMappedUserCommandParameters")]
		public class AddMultipleMappedUserCommandParameters : PropertyValueObjectBase, ICommuniqueBody
		{
			public AddMultipleMappedUserCommandParameters()
			{ }
			
			public AddMultipleMappedUserCommandParameters(PropertyValueDictionary values)
				: base(values)
			{ }
			
			
			#region Public Properties and Methods
			
			[XmlArray]
			[XmlArrayItem(ElementName = "AddMappedUserCommandParameters")]
			public List<AddMappedUserCommandParameters> AddMappedUsersCommandParameters
			{
				get { return GetValue<List<AddMappedUserCommandParameters>>(PropertyType.AddMappedUsersCommandParameters); }  
				set { UpdateValue(PropertyType.AddMappedUsersCommandParameters, value); }
			}
			
			[XmlIgnore]
			public bool AddMappedUsersCommandParametersSpecified
			{
				// Checks for null before counting, so a list set to null gives false instead of an
				// exception.
				get { return ((AddMappedUsersCommandParameters != null) && (AddMappedUsersCommandParameters.Count > 0)); }
			}
			
			[XmlIgnore]
			[DataMember(Name = "AddMappedUsersCommandParameters", EmitDefaultValue = false)]
			public List<AddMappedUserCommandParameters> AddMappedUsersCommandParametersForJsonSerialization { get { return (AddMappedUsersCommandParametersSpecified ? AddMappedUsersCommandParameters : null); } set { AddMappedUsersCommandParameters = value; } }
			
			public override bool HasData
			{
				// True when the base reports data or at least one command is listed.
				get { return base.HasData || AddMappedUsersCommandParametersSpecified; }
			}
			
			#endregion
			
			#region ICloneable Implementation
			
			public override object Clone()
			{
				AddMultipleMappedUserCommandParameters multipleAddMappedUserCommandParameters = new AddMultipleMappedUserCommandParameters();
				// The Specified guard skips the loop for a null or empty list. Otherwise each
				// command, with its mapped user and user, is cloned into the new instance's list,
				// which must already have been created during construction.
				if (AddMappedUsersCommandParametersSpecified)
				{
					AddMappedUsersCommandParameters.ForEach(addMappedUserCommandParameters => multipleAddMappedUserCommandParameters.AddMappedUsersCommandParameters.Add((AddMappedUserCommandParameters) addMappedUserCommandParameters.Clone()));
				}
				return multipleAddMappedUserCommandParameters;
			}
			
			#endregion
			
			#region Protected Methods
			
			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				// Only the command list key is allowed; base keys are not added.
				return new PropertyType[] { PropertyType.AddMappedUsersCommandParameters};
			}
			
			protected override void Initialize()
			{
				base.Initialize();
				// Runs after the base setup and replaces the list with an empty one.
				CreateCollections();
			}
			#endregion
			
			#region Private Methods
			
			private void CreateCollections()
			{
				AddMappedUsersCommandParameters = new List<AddMappedUserCommandParameters>();
			}
			#endregion
		}
	#endregion
}
