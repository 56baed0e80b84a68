/*
 * Extends the add-user command parameters with a mapped user reference and an optional
 * verification code. Both extra values are kept under their own PropertyType keys, which are added
 * to the base's allowed keys, and both take part in HasData and Clone. The long constructor passes
 * the e-mail flag, user, reset and forgot password URLs and culture name through to the base, so
 * Clone can rebuild every value in one call.
 */
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
	#region AddMappedUserCommandParameters
		[XmlType]
		[DataContract]
		public class AddMappedUserCommandParameters : AddUserCommandParameters
		{
			#region Constructors

			public AddMappedUserCommandParameters()
			{ }

			public AddMappedUserCommandParameters(PropertyValueDictionary values)
				: base(values)
			{ }

			public AddMappedUserCommandParameters(MappedUserHyperReference mappedUser)
				: this(mappedUser, null)
			{ }

			/// <summary>
			/// The cast picks the values constructor. A bare null would fit both the values
			/// constructor and the mapped-user constructor and would not compile.
			/// </summary>
			public AddMappedUserCommandParameters(MappedUserHyperReference mappedUser, string verificationCode)
				: this((PropertyValueDictionary) null)
			{
				MappedUser = mappedUser;
				VerificationCode = verificationCode;
			}

			public AddMappedUserCommandParameters(MappedUserHyperReference mappedUser, string verificationCode, 
																						bool? sendEmail, UserDefinition user, string resetPasswordUrl, string forgotPasswordUrl, string cultureName) : base(sendEmail, user, resetPasswordUrl, forgotPasswordUrl, cultureName)
			{
				MappedUser = mappedUser;
				VerificationCode = verificationCode;
			}

			#endregion

			#region Public Properties and Methods

			[XmlElement]
			public MappedUserHyperReference MappedUser 
			{ 
				get { return GetValue<MappedUserHyperReference>(PropertyType.MappedUser); }  
				set { UpdateValue(PropertyType.MappedUser, value); }
			}

			[XmlAttribute(AttributeName = "MappedUser")]
			public bool MappedUserSpecified
			{
				// Counts a present mapped user only when its own HasData is true, so an empty
				// reference is treated as absent.
				get { return (MappedUser is not null) && MappedUser.HasData; }
			}

			[XmlIgnore]
			[DataMember(Name = "MappedUser", EmitDefaultValue = false)]
			public MappedUserHyperReference MappedUserForJsonSerializer { get { return MappedUserSpecified ? MappedUser : null; } set { MappedUser = value; } }

			[XmlElement]
			public string VerificationCode
			{
				get { return GetValue<string>(PropertyType.VerificationCode); }  
				set { UpdateValue(PropertyType.VerificationCode, value); }
			}

			[XmlIgnore]
			public bool VerificationCodeSpecified
			{
				// Null and the empty string both count as no code, so neither is written to XML or
				// JSON.
				get { return !string.IsNullOrEmpty(VerificationCode); }
			}

			[XmlIgnore]
			[DataMember(Name = "VerificationCode", EmitDefaultValue = false)]
			public string VerificationCodeForJsonSerializer { get { return VerificationCodeSpecified ? VerificationCode : null; } set { VerificationCode = value; } }

			public override bool HasData
			{
				// True when base data, a mapped user with data or a non-empty code is present.
				get { return base.HasData || MappedUserSpecified || VerificationCodeSpecified; }
			}

			#endregion

			#region ICloneable Implementation

			public override object Clone()
			{
				// Rebuilds through the full constructor so the base's e-mail flag, user, URLs and
				// culture name are carried along. The mapped user and user are deep-copied through
				// their own Clone, and null values stay null.
				return new AddMappedUserCommandParameters((MappedUserHyperReference)MappedUser?.Clone(), VerificationCode == null ? null : (string) VerificationCode.Clone(),
															 SendEmail, User == null ? null : (UserDefinition) User.Clone(), ResetPasswordUrl == null ? null : (string) ResetPasswordUrl.Clone(),
															 ForgotPasswordUrl == null ? null : (string) ForgotPasswordUrl.Clone(), CultureName == null ? null : (string) CultureName.Clone());
			}

			#endregion

			#region Protected Methods

			protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
			{
				// Adds the two keys to the base set so the inherited user keys remain allowed.
				return base.GetAllowablePropertyTypes().Concat(new []
				{
					PropertyType.MappedUser,
					PropertyType.VerificationCode
				});
			}

			#endregion
		}
	#endregion
}
