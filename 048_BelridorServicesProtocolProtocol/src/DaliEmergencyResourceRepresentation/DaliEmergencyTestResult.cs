#region Header

// DaliEmergencyTestResult.cs // MUST have this comment here so we can catch instances where ReSharper has created //stubs for us.

#endregion

#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
	/// <summary>
	///   DaliEmergencyTestResult class.
	/// </summary>
	[XmlType]
	[DataContract]
	public class DaliEmergencyTestResult : PropertyValueObjectBase
	{
		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestResult" /> class.
		/// </summary>
		public DaliEmergencyTestResult()
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestResult" /> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public DaliEmergencyTestResult(PropertyValueDictionary values)
			: base(values)
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestResult" /> class.
		/// </summary>
		/// <param name="functionTestTimeStamp">The Function test timestamp.</param>
		/// <param name="durationTestTimeStamp">The DurationTest timestamp.</param>
		/// <param name="functionTestGroupResult">The function test group result.</param>
		/// <param name="durationTestGroupResult">The duration test group result.</param>
		public DaliEmergencyTestResult(DateTimeForSerialization functionTestTimeStamp, DateTimeForSerialization durationTestTimeStamp, DaliEmergencyTestGroupResultType? functionTestGroupResult,
									   DaliEmergencyTestGroupResultType? durationTestGroupResult)
		{
			// Clone passes all four values back through this constructor, so the constructor must
			// stay in step with the properties below.
			this.FunctionTestTimeStamp = functionTestTimeStamp;
			this.DurationTestTimeStamp = durationTestTimeStamp;

			this.FunctionTestGroupResult = functionTestGroupResult;
			this.DurationTestGroupResult = durationTestGroupResult;
		}

		#endregion
		#region FunctionTestTimeStamp

		/// <summary>
		///   Gets or sets the FunctionTestTimeStamp.
		/// </summary>
		/// <value>The timestamp when Function Test was done last time.</value>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public DateTimeForSerialization FunctionTestTimeStamp
		{
			// JSON writes this under FunctionTestTimeStamp directly. XmlSerializer ignores it and
			// writes the same object through FunctionTestTimeStampForXmlSerializer.
			get { return this.GetValue<DateTimeForSerialization>(PropertyType.FunctionTestTimeStamp); }
			set { this.UpdateValue(PropertyType.FunctionTestTimeStamp, value); }
		}

		/// <summary>
		///   Gets or sets the Function Test time stamp for XML serializer.
		/// </summary>
		/// <value>The Function Test time stamp for XML serializer.</value>
		[XmlElement(ElementName = "FunctionTestTimeStamp")]
		public DateTimeForSerialization FunctionTestTimeStampForXmlSerializer
		{
			// Passes straight through to FunctionTestTimeStamp, so the XML element and the JSON
			// member share one stored value.
			get { return this.FunctionTestTimeStamp; }
			set { this.FunctionTestTimeStamp = value; }
		}

		/// <summary>
		///   Special parsing needed to generate a valid XML template.
		/// </summary>
		/// <value>Indicates whether [Function Test time stamp] is specified.</value>
		[XmlIgnore]
		public bool FunctionTestTimeStampForXmlSerializerSpecified
		{
			// The XML element is written only for a non-null stamp with data. HasData uses the
			// same test, so an empty stamp object does not count.
			get { return this.FunctionTestTimeStamp != null && this.FunctionTestTimeStamp.HasData; }
		}
		#endregion

		#region DurationTestTimeStamp

		/// <summary>
		/// Gets or sets the DurationTestTimeStamp.
		/// </summary>
		/// <value>
		/// The timestamp when Duration Test was done last time. 
		/// </value>
		[XmlIgnore]
		[DataMember(EmitDefaultValue = false)]
		public DateTimeForSerialization DurationTestTimeStamp
		{
			// Arranged the same way as the function test stamp, in the DurationTestTimeStamp slot.
			get { return this.GetValue<DateTimeForSerialization>(PropertyType.DurationTestTimeStamp); }
			set { this.UpdateValue(PropertyType.DurationTestTimeStamp, value); }
		}

		/// <summary>
		/// Gets or sets the Duration Test time stamp for XML serializer.
		/// </summary>
		/// <value>
		/// The Duration Test time stamp for XML serializer.
		/// </value>
		[XmlElement(ElementName = "DurationTestTimeStamp")]
		public DateTimeForSerialization DurationTestTimeStampForXmlSerializer
		{
			get { return this.DurationTestTimeStamp; }
			set { this.DurationTestTimeStamp = value; }
		}

		/// <summary>
		/// Special parsing needed to generate a valid XML template.
		/// </summary>
		/// <value>Indicates whether [Duration Test time stamp] is specified.</value>
		[XmlIgnore]
		public bool DurationTestTimeStampForXmlSerializerSpecified
		{
			// A null stamp, or one without data, leaves the DurationTestTimeStamp element out and
			// does not count toward HasData.
			get { return this.DurationTestTimeStamp != null && this.DurationTestTimeStamp.HasData; }
		}

		#endregion

		#region FunctionTestGroupResult

		/// <summary>
		/// Gets or sets the FunctionTestGroupResult of Function Test.
		/// </summary>
		/// <value>
		/// The function test group result.
		/// </value>
		[XmlIgnore]
		[StatusProperty(true)]
		public DaliEmergencyTestGroupResultType? FunctionTestGroupResult
		{
			// Marked StatusProperty(true) like the duration result, unlike the two time stamps.
			// The enum is hidden from XML and has no DataMember, so both serializers use the
			// string property below.
			get { return this.GetValue<DaliEmergencyTestGroupResultType?>(PropertyType.FunctionTestGroupResult); }
			set { this.UpdateValue(PropertyType.FunctionTestGroupResult, value); }
		}

		/// <summary>
		/// Gets or sets the Function Test Group Result Type for serialization.
		/// </summary>
		/// <value>
		/// The function test group result for serialization.
		/// </value>
		[XmlElement(ElementName = "FunctionTestGroupResult")]
		[DataMember(Name = "FunctionTestGroupResult", EmitDefaultValue = false)]
		public String FunctionTestGroupResultForSerialization
		{
			get
			{
				// Returns null when unset, so the XML element and the JSON member are both
				// omitted. Otherwise it returns the result's integration string.
				if (!this.FunctionTestGroupResult.HasValue)
				{
					return null;
				}
				else
				{
					return this.FunctionTestGroupResult.Value.ToIntegrationString();
				}
			}
			set
			{
				// Empty text clears the result instead of being passed to ParseIntegrationString.
				if (String.IsNullOrEmpty(value))
				{
					this.FunctionTestGroupResult = null;
				}
				else
				{
					this.FunctionTestGroupResult = value.ParseIntegrationString<DaliEmergencyTestGroupResultType>();
				}
			}
		}
		#endregion

		#region DurationTestGroupResult
		/// <summary>
		/// Gets or sets the DurationTestGroupResult of Duration Test.
		/// </summary>
		/// <value>
		/// The duration test group result.
		/// </value>
		[XmlIgnore]
		[StatusProperty(true)]
		public DaliEmergencyTestGroupResultType? DurationTestGroupResult
		{
			// Shares DaliEmergencyTestGroupResultType with the function result but is kept in its
			// own DurationTestGroupResult slot.
			get { return this.GetValue<DaliEmergencyTestGroupResultType?>(PropertyType.DurationTestGroupResult); }
			set { this.UpdateValue(PropertyType.DurationTestGroupResult, value); }
		}

		/// <summary>
		/// Gets or sets the Duration Test Group Result for Serialization.
		/// </summary>
		/// <value>
		/// The duration test group result for serialization.
		/// </value>
		[XmlElement(ElementName = "DurationTestGroupResult")]
		[DataMember(Name = "DurationTestGroupResult", EmitDefaultValue = false)]
		public String DurationTestGroupResultForSerialization
		{
			get
			{
				// Mirrors the function result getter: null when unset, otherwise the integration
				// string.
				if (!this.DurationTestGroupResult.HasValue)
				{
					return null;
				}
				else
				{
					return this.DurationTestGroupResult.Value.ToIntegrationString();
				}
			}
			set
			{
				if (String.IsNullOrEmpty(value))
				{
					this.DurationTestGroupResult = null;
				}
				else
				{
					this.DurationTestGroupResult = value.ParseIntegrationString<DaliEmergencyTestGroupResultType>();
				}
			}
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
			get
			{
				// Returns false only when the base has no data, neither time stamp is specified
				// and both group results are null. For example, a result holding only a
				// DurationTestGroupResult still has data.
				if (!base.HasData
					&& !this.FunctionTestTimeStampForXmlSerializerSpecified && !this.DurationTestTimeStampForXmlSerializerSpecified
					&& !this.FunctionTestGroupResult.HasValue && !this.DurationTestGroupResult.HasValue)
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
		/// Returns a deep clone of this instance.
		/// </summary>
		/// <returns>An Object representing a deep clone of this instance.</returns>
		public override Object Clone()
		{
			// Time stamps are cloned, null ones stay null, and they are passed with the two enum
			// results through the four-value constructor.
			return new DaliEmergencyTestResult(
					(this.FunctionTestTimeStamp == null) ? null : (DateTimeForSerialization)this.FunctionTestTimeStamp.Clone(),
					(this.DurationTestTimeStamp == null) ? null : (DateTimeForSerialization)this.DurationTestTimeStamp.Clone(),
					this.FunctionTestGroupResult,
					this.DurationTestGroupResult
				);
		}
		#endregion

		#region GetAllowablePropertyTypes
		/// <summary>
		/// Gets the allowable property types.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{	
			// Lists only these four types and does not add the base list, whereas the group
			// definition concatenates its types onto the base list.
			return  new List<PropertyType>
					{
						PropertyType.FunctionTestTimeStamp,
						PropertyType.DurationTestTimeStamp,
						PropertyType.FunctionTestGroupResult,
						PropertyType.DurationTestGroupResult
					};
		}
		#endregion
	}
}
