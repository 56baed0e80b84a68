/*
 * Common base for response messages, the type returned by
 * CommuniqueUtilities.CreateResponseCommunique and ResponseCommuniqueFactory; it only forwards the
 * message kind and header to CommuniqueBase.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Core.Utils.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	[XmlType]
	[DataContract]
	public abstract class ResponseCommuniqueBase : CommuniqueBase
	{
		#region Constructors / Destructor

		protected ResponseCommuniqueBase()
			: base()
		{
		}

		protected ResponseCommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header)
			: base(communiqueType, header)
		{
		}


		#endregion
	}
}
