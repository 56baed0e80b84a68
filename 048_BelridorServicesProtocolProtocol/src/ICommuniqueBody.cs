/*
 * Requires message bodies to supply a copy through Clone.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary><para>Contains data for communication with Belridor.QHandler via Belridor.BelridorQProtocol.</para></summary>
    public interface ICommuniqueBody
    {
        /// <summary>
        /// Returns object, so callers cast.
        /// </summary>
        object Clone();
    }
}
