/*
 * Lists what a mapped object is linked to: references to mapped users and to mapped report
 * templates, kept under the PropertyType keys UserHyperReferences and
 * ReportTemplateHyperReferences. It has no values constructor and no Initialize override; its only
 * constructor creates both lists. Each list is written as MappedUser or MappedReportTemplate items
 * in XML and under the same names in JSON. Either list is omitted from both forms when it is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
	#region MappedObjectDefinition
		[XmlType(TypeName = "MappedObject")]
		[DataContract(Name = "MappedObject")]
		public class MappedObjectDefinition : PropertyValueObjectBase, ICommuniqueBody
		{
			#region Constructors

			public MappedObjectDefinition()
			{
				// Creating the lists here keeps MappedUser and MappedReportTemplate non-null for
				// the Specified counts and for Clone.
				CreateCollections();
			}

			#endregion

			#region Public Properties and Methods

			[XmlArray]
			[XmlArrayItem(ElementName = "MappedUser")]
			public List<MappedUserHyperReference> MappedUser
			{
				get { return GetValue<List<MappedUserHyperReference>>(PropertyType.UserHyperReferences); }
				set { UpdateValue(PropertyType.UserHyperReferences, value); }
			}

			[XmlIgnore]
			public bool MappedUserSpecified
			{
				get { return MappedUser.Count > 0; }
			}

			[XmlIgnore]
			[DataMember(Name = "MappedUser", EmitDefaultValue = false)]
			public List<MappedUserHyperReference> MappedUserForJsonSerialization { get { return MappedUserSpecified ? MappedUser : null; } set { MappedUser = value; } }

			[XmlArray]
			[XmlArrayItem(ElementName = "MappedReportTemplate")]
			public List<MappedReportTemplateHyperReference> MappedReportTemplate
			{
				get { return GetValue<List<MappedReportTemplateHyperReference>>(PropertyType.ReportTemplateHyperReferences); }
				set { UpdateValue(PropertyType.ReportTemplateHyperReferences, value); }
			}

			[XmlIgnore]
			public bool MappedReportTemplateSpecified
			{
				get { return MappedReportTemplate.Count > 0; }
			}

			[XmlIgnore]
			[DataMember(Name = "MappedReportTemplate", EmitDefaultValue = false)]
			public List<MappedReportTemplateHyperReference> MappedReportTemplateForJsonSerialization { get { return MappedReportTemplateSpecified ? MappedReportTemplate : null; } set { MappedReportTemplate = value; } }

			public override bool HasData
			{
				// True when the base reports data or either list has at least one entry. Two empty
				// lists give true only if the base does.
				get { return base.HasData || MappedUserSpecified || MappedReportTemplateSpecified; }
			}

			#endregion

			#region ICloneable Implementation

			public override object Clone()
			{
				MappedObjectDefinition mappedObjectDefinition = new MappedObjectDefinition();
				// The new instance's constructor has already created its empty lists. Each user
				// reference and then each report template reference is cloned and added in order,
				// leaving no shared element objects.
				MappedUser.ForEach(mappedUserDefinition => mappedObjectDefinition.MappedUser.Add((MappedUserHyperReference) mappedUserDefinition.Clone()));
				MappedReportTemplate.ForEach(mappedReportTemplateDefinition => mappedObjectDefinition.MappedReportTemplate.Add((MappedReportTemplateHyperReference) mappedReportTemplateDefinition.Clone()));
				return mappedObjectDefinition;
			}

			#endregion

			#region Protected Methods

			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				// Allows only the two list keys; the base's keys are not included.
				return new []
				{
					PropertyType.UserHyperReferences,
					PropertyType.ReportTemplateHyperReferences
				};
			}

			#endregion

			#region Private Methods

			private void CreateCollections()
			{
				MappedUser = new List<MappedUserHyperReference>();
				MappedReportTemplate = new List<MappedReportTemplateHyperReference>();
			}

			#endregion
		}
	#endregion
}
