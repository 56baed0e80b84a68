/*
 * Carries a message's text together with the running index assigned by PriorityMessageStore.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public struct MessageInfo
    {
        public int Index { get; set; }
        public string Message { get; set; }
    }
}
