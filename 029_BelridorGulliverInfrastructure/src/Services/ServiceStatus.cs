/*
 * State of a cloud service as the shade validation manager reports it. Absent from the first commit;
 * the members are the ones that ShadeValidationServiceManager sets.
 */
namespace Belridor.Gulliver.Infrastructure.Services
{
    public enum ServiceStatus
    {
        Disabled,
        Enabled,
        NoInternet,
        // members named by 007, written here; numbers not in the first commit
        Connected,
        // named by 020 (the floor plan), written here; numbers not in the first commit
        Inactive = 4,
        Valid = 5,
    }
}
