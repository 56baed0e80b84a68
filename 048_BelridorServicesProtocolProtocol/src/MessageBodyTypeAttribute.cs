/*
 * Attribute that tags a message body class with a DXL name, kept as given and exposed through Name
 * for code that reads the attribute.
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Use this attribute to map a class in the assembly to the MessageBody MessageType's of each protocol message being sent
    /// over the wire. It is mapped to DXL associated with each message.
    /// </summary>
    public class MessageBodyTypeAttribute : Attribute
    {
        /// <summary>
        /// Constructor for mapping the Message body object to the DXL associated with the message being sent over the wire.
        /// </summary>
        /// <param name="name"> Name of the dxl using which the messagetypes are defined for categorizing the messages</param>
        public MessageBodyTypeAttribute(string name)
        {
            // The name is stored without any check, so null or empty is accepted, and the setter
            // can change it later.
            this.Name = name;
        }

        /// <summary>
        /// Name of the dxl using which the messagebodytypes are defined for categorizing the messages
        /// </summary>
        public string Name { get; set; }
    }
}
