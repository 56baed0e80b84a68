using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// an interface to be implemented by T-Link Node that supports communication links
    /// </summary>
    public interface ITLinkNode : IConnectable
    {
        /// <summary>
        /// returns the type of this TLinkNode
        /// </summary>
        TLinkNodeType TLinkNodeType { get; }

        /// <summary>
        /// the device that this TLinkNode is assigned to
        /// </summary>
        DomainDeviceBase Device { get; }

        /// <summary>
        /// deletes this TLinkNode
        /// </summary>
        void Delete();
    }
}
