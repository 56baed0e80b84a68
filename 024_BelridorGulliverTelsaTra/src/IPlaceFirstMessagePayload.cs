/*
 * Lets each place-first message payload report whether its contents are valid.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface IPlaceFirstMessagePayload
    {
        bool Validate();
    }
}
