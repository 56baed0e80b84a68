/*
 * Common base for request messages; it adds nothing to CommuniqueBase and only forwards the
 * message kind and header through its constructors.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Core.Utils.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	[XmlType]
	[DataContract]
	public abstract class RequestCommuniqueBase : CommuniqueBase
	{
		#region Constructors / Destructor

		protected RequestCommuniqueBase()
			: base()
		{
		}

		protected RequestCommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header)
			: base(communiqueType, header)
		{
		}


		#endregion
	}
}
