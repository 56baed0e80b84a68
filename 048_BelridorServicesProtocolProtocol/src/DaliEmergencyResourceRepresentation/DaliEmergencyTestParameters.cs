#region Header

// DaliEmergencyTestParameters.cs // MUST have this comment here so we can catch instances where ReSharper has created //stubs for us.

#endregion

#region Using Directives

using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
	/// <summary>
	///   DaliEmergencyTestParameters class.
	/// </summary>
	[XmlType(TypeName = "DaliEmergencyTestParameters")]
	[DataContract]
	public class DaliEmergencyTestParameters : CommandParameterBase<DaliEmergencyTestCommandParameterType>
	{
		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestParameters" /> class.
		/// </summary>
		public DaliEmergencyTestParameters()
		{
		}

		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestParameters" /> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public DaliEmergencyTestParameters(PropertyValueDictionary values)
			: base(values)
		{
		}
		
		/// <summary>
		///   Initializes a new instance of the <see cref="DaliEmergencyTestParameters" /> class.
		/// </summary>
		/// <param name="parameterType">The parameter type.</param>
		/// <param name="parameterValue">The parameter value.</param>
		public DaliEmergencyTestParameters(DaliEmergencyTestCommandParameterType? parameterType, String parameterValue)
			: base(parameterType, parameterValue)
		{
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
			// ParameterType is a nullable enum, so it is copied by value. String.Clone returns the
			// same instance, which is enough because strings are immutable, and a null value stays
			// null. The copy is built through the type-and-value constructor, so only these two
			// fields carry over.
			return new DaliEmergencyTestParameters(this.ParameterType, (this.ParameterValue == null) ? null : (String)this.ParameterValue.Clone());
		}

		#endregion 
		
		#region ParameterTypeToIntegrationString
		/// <summary>
		/// Converts a 'ParameterType' object to its string representation.
		/// </summary>
		/// <param name="parameterType">The parameterType.</param>
		/// <returns>The string representation.</returns>
		protected override String ParameterTypeToIntegrationString(DaliEmergencyTestCommandParameterType parameterType)
		{
			// Supplies the enum-to-text step for the generic CommandParameterBase, using the
			// shared ToIntegrationString extension on DaliEmergencyTestCommandParameterType.
			return parameterType.ToIntegrationString();
		}
		#endregion

		#region ParseParameterTypeString

		/// <summary>
		/// Converts a string representation into a specific 'ParameterType' catagory.
		/// </summary>
		/// <param name="integrationString">The string.</param>
		/// <returns>The corresponding ParameterType.</returns>
		protected override DaliEmergencyTestCommandParameterType ParseParameterTypeIntegrationstring(String integrationString)
		{
			// Counterpart to ParameterTypeToIntegrationString: it turns text into
			// DaliEmergencyTestCommandParameterType with the matching integration-string helper.
			return integrationString.ParseIntegrationString<DaliEmergencyTestCommandParameterType>();
		}
		#endregion
	}
}
