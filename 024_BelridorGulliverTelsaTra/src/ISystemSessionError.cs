/*
 * The details of a system session error: the type that each error-details class carries under
 * error_details of a SystemSessionError (communication, database generation, firmware update).
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface ISystemSessionError
    {
    }
}
