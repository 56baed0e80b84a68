/*
 * Response counterpart of the request base with a body: it holds a typed Body, and
 * ResponseCommuniqueFactory sets bodies by looking up a property named exactly Body. A null Body
 * is left out by both the BodySpecified convention and EmitDefaultValue=false, and HasData also
 * counts a set Body.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Core.Utils.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	[XmlType]
	[DataContract]
	public abstract class ResponseWithMessageBodyCommuniqueBase<T> : ResponseCommuniqueBase where T : ICommuniqueBody
	{
		#region Constructors / Destructor

		protected ResponseWithMessageBodyCommuniqueBase() : base()
		{
		}

		protected ResponseWithMessageBodyCommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header)
			: this(communiqueType, header, default(T))
		{
		}

		protected ResponseWithMessageBodyCommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header, T body)
			: base(communiqueType, header)
		{
			Body = body;
		}

		#endregion

		#region Properties

		[XmlElement]
		[DataMember(EmitDefaultValue = false)]
		public T Body { get; set; }

		[XmlIgnore]
		public bool BodySpecified
		{
			get { return Body != null; }
		}

		public override bool HasData
		{
			get
			{
				return base.HasData || BodySpecified;
			}
		}
		#endregion

	}
}
