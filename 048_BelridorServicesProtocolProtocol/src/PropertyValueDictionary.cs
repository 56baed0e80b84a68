/*
 * A serializable map from PropertyType to an untyped value, used as the store of each contract
 * object.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [Serializable]
    public class PropertyValueDictionary : Dictionary<PropertyType, object>
    {
        public PropertyValueDictionary()
        {
        }

        /// <summary>
        /// Needed to rebuild the dictionary contents under [Serializable] deserialization.
        /// </summary>
        protected PropertyValueDictionary(System.Runtime.Serialization.SerializationInfo info,
                             System.Runtime.Serialization.StreamingContext context) :
        base(info, context) { }
    }
}
