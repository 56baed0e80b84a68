/*
 * Device activation results numbered like the matching HTTP status codes, so a raw code such as
 * 404 casts directly to NotFound.
 */
namespace Belridor.Gulliver.QuantumResi.Activation
{
    public enum DeviceActivationStatusCode
    {
        Processing = 102,
        Ok = 200,
        Created = 201,
        Accepted = 202,
        NoContent = 204,
        BadRequest = 400,
        Forbidden = 403,
        NotFound = 404,
        MethodNotAllowed = 405,
        InternalServerError = 500
    }
}
