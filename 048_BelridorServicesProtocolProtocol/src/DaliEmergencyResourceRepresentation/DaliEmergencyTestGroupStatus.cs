/*
 * Reports a test group's current state: which group it is, its latest test result and whether a
 * test is running. The group is held as a hyper-reference and the result as a
 * DaliEmergencyTestResult. XML gets each of them only when it is non-null and has data. JSON gets
 * each through a separate member that turns an empty object into null. IsTestRunning is a nullable
 * flag whose XML companion is written only when the flag is set, and Clone copies each of the
 * three parts.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
	/// <summary>
	///   DaliEmergencyTestGroupStatus class.
	/// </summary>
	[XmlType]
	[DataContract]
	public class DaliEmergencyTestGroupStatus : PropertyValueObjectBase
	{
		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupStatus" /> class.
		/// </summary>
		public DaliEmergencyTestGroupStatus()
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupStatus" /> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public DaliEmergencyTestGroupStatus(PropertyValueDictionary values)
			: base(values)
		{
		}
        
		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupStatus" /> class.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="name">The name.</param>
		/// <param name="href">The href.</param>
		/// <param name="sortOrder">The sort order.</param>
		/// <param name="daliEmergencyTestResult">The DALI Emergency test result.</param>
        /// <param name="isTestRunning">Indicates if test is running.</param>
        public DaliEmergencyTestGroupStatus(Int32? id, String name, String href, Int32? sortOrder, DaliEmergencyTestResult daliEmergencyTestResult, bool? isTestRunning)
            : this(new DaliEmergencyTestGroupHyperReference(id, name, href, sortOrder), daliEmergencyTestResult, isTestRunning)
		{
		}
		
		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestGroupStatus" /> class.
		/// </summary>
		/// <param name="daliEmergencyTestGroup">The DALI Emergency test group.</param>
		/// <param name="daliEmergencyTestResult">The DALI Emergency test result.</param>
		/// <param name="isTestRunning">Indicates if test is running.</param>
        public DaliEmergencyTestGroupStatus(DaliEmergencyTestGroupHyperReference daliEmergencyTestGroup, DaliEmergencyTestResult daliEmergencyTestResult, Boolean? isTestRunning)
		{
            // Each argument is stored through its property setter into a slot listed by
            // GetAllowablePropertyTypes. The id-based constructor reaches this one after wrapping
            // its four identity values in a new DaliEmergencyTestGroupHyperReference.
            this.DaliEmergencyTestGroup = daliEmergencyTestGroup;
            this.DaliEmergencyTestResult = daliEmergencyTestResult;
            this.IsTestRunning = isTestRunning;
		}

		#endregion

		#region DALIEmergencyTestGroupHyperReference

		/// <summary>
		///   Gets or sets the DALI Emergency test group.
		/// </summary>
		/// <value>The DALI Emergency test group.</value>
		[XmlElement]
        public DaliEmergencyTestGroupHyperReference DaliEmergencyTestGroup
		{
            // XmlSerializer writes this as an element and leaves it out when
            // DaliEmergencyTestGroupSpecified is false. It has no DataMember, so JSON goes through
            // TimeclockEventForJsonSerializer.
            get { return GetValue<DaliEmergencyTestGroupHyperReference>(PropertyType.DaliEmergencyTestGroupHyperReference); }
            set { UpdateValue(PropertyType.DaliEmergencyTestGroupHyperReference, value); }
		}

		/// <summary>
		///   Gets a value indicating whether [DaliEmergencyTestGroup specified].
		/// </summary>
		/// <value>
		///   <c>true</c> if [DaliEmergencyTestGroup specified]; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
        public bool DaliEmergencyTestGroupSpecified
		{
            // A non-null reference without data counts as unspecified, the same as a null one.
            get { return (this.DaliEmergencyTestGroup != null) && this.DaliEmergencyTestGroup.HasData; }
		}


		/// <summary>
		///   Gets or sets the DALI Emergency test group for json serializer.
		/// </summary>
		/// <value>The DALI Emergency test group.</value>
		[XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestGroup", EmitDefaultValue = false)]
        public DaliEmergencyTestGroupHyperReference TimeclockEventForJsonSerializer
		{
			get
			{
				// Carries the group to JSON under the DaliEmergencyTestGroup member. An empty
				// reference becomes null, so EmitDefaultValue false drops the member.
				if (this.DaliEmergencyTestGroupSpecified)
				{
                    return this.DaliEmergencyTestGroup;
				}
				else
				{
					// return null because protocol was designed before JSON serialization.
					// we need to keep JSON output consistent with caseta output.
					return null;
				}
			}

			set { this.DaliEmergencyTestGroup = value; }
		}
		#endregion

		#region DALIEmergencyTestResult

		/// <summary>
		/// Gets or sets the DALI Emergency test result.
		/// </summary>
		/// <value>
		/// The DALI Emergency test result.
		/// </value>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		[StatusProperty(true)]
		public DaliEmergencyTestResult DaliEmergencyTestResult
		{
			// JSON carries this property directly under its own name. XmlSerializer ignores it and
			// uses DaliEmergencyTestResultForJsonSerializer, so both end up under the name
			// DaliEmergencyTestResult.
			get { return this.GetValue<DaliEmergencyTestResult>(PropertyType.DaliEmergencyTestResult); }
			set { this.UpdateValue(PropertyType.DaliEmergencyTestResult, value); }
		}

		/// <summary>
		/// Gets a value indicating whether [DALI Emergency test result specified].
		/// </summary>
		/// <value>
		///   <c>true</c> if [DALI Emergency test result specified]; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
		public bool DaliEmergencyTestResultSpecified
		{
			// A result whose four fields are all absent is treated like null, and this test also
			// drives HasData and the XML element.
			get { return this.DaliEmergencyTestResult != null && this.DaliEmergencyTestResult.HasData; }
		}

		/// <summary>
		/// Gets or sets the DALI Emergency test result for XML serializer.
		/// </summary>
        /// <value>The DALI Emergency test result.</value>
        [XmlElement(ElementName = "DaliEmergencyTestResult")]
		public DaliEmergencyTestResult DaliEmergencyTestResultForJsonSerializer
		{
			get
			{
				// XmlSerializer writes whatever this getter returns as the DaliEmergencyTestResult
				// element, so returning null for an empty result leaves the element out.
				if (this.DaliEmergencyTestResultSpecified)
				{
					return this.DaliEmergencyTestResult;
				}
				else
				{
					// return null because protocol was designed before JSON serialization.
					// we need to keep JSON output consistent with caseta output.
					return null;
				}
			}

			set { this.DaliEmergencyTestResult = value; }
		}
		#endregion

		#region IsTestRunning

		/// <summary>
		/// Gets or sets the IsTestRunning.
		/// </summary>
		/// <value>
		/// To find the status of DALI emergency test.
		/// </value>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
		public Boolean? IsTestRunning
		{
			// Stored under DaliTestRunning. A null value is left out of JSON by EmitDefaultValue
			// false and out of XML by IsTestRunningForXmlSerializerSpecified.
			get { return this.GetValue<Boolean?>(PropertyType.DaliTestRunning); }
			set { this.UpdateValue(PropertyType.DaliTestRunning, value); }
		}

		/// <summary>
		/// Gets or sets the IsTestRunning for XML serializer.
		/// </summary>
		/// <value>
		/// To find the status of DALI emergency test.
		/// </value>
		[XmlElement(ElementName = "IsTestRunning")]
		public Boolean IsTestRunningForXmlSerializer
		{
			// While writing XML, XmlSerializer calls this getter only after
			// IsTestRunningForXmlSerializerSpecified reports that IsTestRunning holds a value, so
			// Value is read only when one is present.
			get { return this.IsTestRunning.Value; }
			set { this.IsTestRunning = value; }
		}

		/// <summary>
		/// Indicates whether <see cref="IsTestRunning"/> can be serialized by the
		/// <see cref="XmlSerializer"/>.
		/// </summary>
		[XmlIgnore]
		public Boolean IsTestRunningForXmlSerializerSpecified
		{
			get { return this.IsTestRunning.HasValue; }
		}
		#endregion

		#region HasData

		/// <summary>
		///   Gets a value indicating whether this instance has data.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has data; otherwise, <c>false</c>.
		/// </value>
		public override Boolean HasData
		{
			get
			{
				// Returns false only when the base has no data, the group and result are absent or
				// empty, and IsTestRunning is null. A status holding just IsTestRunning false
				// still has data, because HasValue is true.
				if (!base.HasData
                    && !this.DaliEmergencyTestGroupSpecified
					&& !this.DaliEmergencyTestResultSpecified
                    && !this.IsTestRunning.HasValue)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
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
			// Built with the parameterless constructor and filled through setters. The group and
			// result are cloned through their own Clone methods, and the nullable flag is a value,
			// so assigning it copies it.
			var status = new DaliEmergencyTestGroupStatus();
            status.DaliEmergencyTestGroup = (this.DaliEmergencyTestGroup == null) ? null : (DaliEmergencyTestGroupHyperReference)this.DaliEmergencyTestGroup.Clone();
			status.DaliEmergencyTestResult = (this.DaliEmergencyTestResult == null) ? null : (DaliEmergencyTestResult)this.DaliEmergencyTestResult.Clone();
            status.IsTestRunning = this.IsTestRunning;
			return status;
		}

		#endregion

		#region GetAllowablePropertyTypes

		/// <summary>
		///   Gets the allowable property types.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Add all of this classes Properties to the pass in collection of properties from inheriting classes
			// Allow the base object to define allowable PropertyTypes
			return new List<PropertyType>
						   {
							   // DALIEmergencyTestGroup
                               PropertyType.DaliEmergencyTestGroupHyperReference,
							   PropertyType.DaliEmergencyTestResult,
                               PropertyType.DaliTestRunning
						   };
		}

		/// <summary>
		///   Gets the status property names.
		/// </summary>
		/// <returns></returns>
		public static ReadOnlyCollection<string> GetStatusPropertyNames()
		{
			// Delegates to the base lookup for this type with the flag set to false;
			// GetStatusPropertyNamesForSubscription differs only by passing true.
			return PropertyValueObjectBase.GetStatusPropertyNames(typeof (DaliEmergencyTestGroupStatus), false);
		}

		/// <summary>
		///   Gets the status property names for subscription.
		/// </summary>
		/// <returns></returns>
		public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
		{
			return PropertyValueObjectBase.GetStatusPropertyNames(typeof (DaliEmergencyTestGroupStatus), true);
		}
		#endregion
	}
}
