/*
 * Five destination kinds named by single letters, with implicit values 0 through 4.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public enum DestinationType
    {
        T,
        R,
        P,
        Q,
        D
    }
}
