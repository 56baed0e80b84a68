/*
 * Serves as the body type when a message has no body: it holds no data, reports HasData as false,
 * and Clone hands back the same instance. ResponseCommuniqueFactory closes its generic response
 * types over this class when no body type is given.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Belridor.Core.Utils;


namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	/// <summary>
	/// Provides a message body for a Communique without a body element.
	/// </summary>
	[XmlType]
	[DataContract]
	public class EmptyMessageBody : ProtocolDataContractBase, ICommuniqueBody
	{
		#region Constructors / Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="EmptyMessageBody"/> class.
		/// </summary>
		public EmptyMessageBody()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value indicating whether there is data in the instance of this ProtocolDataContractBase-derived class.
		/// </summary>
		/// <value><b>true</b> if there is data; otherwise, <b>false</b>.</value>
		public override bool HasData
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region Methods

		#region Public Methods

		/// <summary>
		/// Returns this EmptyMessageBody, which holds no data to copy.
		/// </summary>
		/// <returns>This EmptyMessageBody.</returns>
		public override object Clone()
		{
			// No state is declared, so returning this instead of a new object differs only in
			// reference identity.
			return this;
		}

		#endregion

		#endregion
	}
}
