/*
 * Hands out ChannelInfo values one call at a time; Reset restarts the sequence.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface INextChannelProvider
    {
        ChannelInfo GetNextChannelInfo();
        void Reset();
    }
}
