/*
 * A flag whose evaluated value can be frozen; the freeze manager pushes levels and thaw requests.
 */
namespace Io.Braledex.Rox.Client.Flags
{
    interface IFreezable
    {
        void SetFreezeLevel(Freeze freeze);

        void Unfreeze(Freeze freeze);
    }
}
