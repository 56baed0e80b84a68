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
        // members named by 047, written here; numbers not in the first commit
        Best = 6,
        Down = 7,
        InternetNotAvailable = 8,
        Processing = 9,
        ServiceCanAcceptRequest = 10,
        ServiceNotAvailable = 11,
        ServiceUnavailable = 12,
        Up = 13,
        // members named by 047, written here; numbers not in the first commit
        Offline = 14,
        Online = 15,
    }
}
