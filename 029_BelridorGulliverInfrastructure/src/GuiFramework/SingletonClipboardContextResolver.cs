/*
 * Default resolver. It creates one ClipboardContext along with itself and hands that same instance
 * to every caller on any thread, so all users of this resolver share one copy/paste state.
 */
using System.Collections.Concurrent;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    /// <summary>
    /// Singleton implementation of IClipboardContextResolver
    /// This implementation referenes a single ClipboardContext and
    /// will return that instance reference on any threads
    /// </summary>
    public class SingletonClipboardContextResolver : IClipboardContextResolver
    {
        private readonly IClipboardContext clipboardContext = new ClipboardContext();

        /// <summary>
        /// Resolves a ClipboardContext for all ClipboardManager.Instance 
        /// property calls.
        /// </summary>
        /// <returns></returns>
        public IClipboardContext ResolveClipboardContext()
        {
            return this.clipboardContext;
        }
    }
}
