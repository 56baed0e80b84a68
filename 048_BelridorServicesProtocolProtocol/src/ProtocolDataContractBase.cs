/*
 * Root of every contract: it requires Clone and reports no data by default.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlType]
    [DataContractAttribute]
    public abstract class ProtocolDataContractBase : ICloneable
    {
        public abstract object Clone();

        protected ProtocolDataContractBase()
        {
        }

        [XmlIgnore]
        public virtual bool HasData
        {
            get
            {
                // Subclasses override this to say whether any value is present.
                return false;
            }
        }
    }
}
