/*
 * Builds the response to a create request: the constructors fix the communique type to
 * CreateResponse and hand header and body to the base, and Clone rebuilds one from clones of both,
 * keeping a null header or body null.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Create;

[XmlType]
[DataContract]
public class CreateResponseCommunique<T>:ResponseWithMessageBodyCommuniqueBase<T> where T:ICommuniqueBody
{
    #region Constructors

    public CreateResponseCommunique()
    {
    }

    public CreateResponseCommunique(CommuniqueHeader? header):this(header,default(T))
    {}

    public CreateResponseCommunique(CommuniqueHeader? header,T? messageBody):base(TypeOfCommunique.CreateResponse,header,messageBody)
    {
    }

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        return new CreateResponseCommunique<T>(Header is null?null:(CommuniqueHeader)Header.Clone(),Body is null?default(T):(T)Body.Clone());
    }
    #endregion
}
