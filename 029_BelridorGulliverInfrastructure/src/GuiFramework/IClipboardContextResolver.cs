/*
 * Single-method contract that yields an IClipboardContext on request.
 */
namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public interface IClipboardContextResolver
    {
        IClipboardContext ResolveClipboardContext();
    }
}
