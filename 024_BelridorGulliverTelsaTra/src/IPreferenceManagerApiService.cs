/*
 * Fetches an anonymized reference for the current user; the result may be null.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public interface IPreferenceManagerApiService
    {
        Task<AnonymizeUserDto?> GetUserReferenceAsync(CancellationToken cancellationToken = default);
    }
}
