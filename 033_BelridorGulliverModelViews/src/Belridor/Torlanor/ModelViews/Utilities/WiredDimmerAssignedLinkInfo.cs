/*
 * Pairs a link with an address on it; the address may be null.
 */
namespace Belridor.Gulliver.ModelViews.Utilities
{
    public struct WiredDimmerAssignedLinkInfo
    {
        public uint? AddressOnLink { get; set; }
        public LinkModelView Link { get; set; }
    }
}
