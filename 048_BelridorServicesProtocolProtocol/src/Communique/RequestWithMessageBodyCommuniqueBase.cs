/*
 * Adds a typed Body to a request. BodySpecified, read by XmlSerializer by name, and
 * EmitDefaultValue=false both keep a null Body out of serialized output. HasData becomes true once
 * the base has data or Body is set, and the two-argument constructor leaves Body at default(T).
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Core.Utils.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
	[XmlType]
	[DataContract]
	public abstract class RequestWithMessageBodyCommuniqueBase<T> : RequestCommuniqueBase where T : ICommuniqueBody
	{
		#region Constructors / Destructor

		protected RequestWithMessageBodyCommuniqueBase() : base()
		{
		}

		protected RequestWithMessageBodyCommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header)
			: this(communiqueType, header, default(T))
		{
		}

		protected RequestWithMessageBodyCommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header, T body) : base(communiqueType, header)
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
