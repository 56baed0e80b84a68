/*
 * Kind of tutorial asked of the myBelridor service. Absent from the first commit; the service takes it
 * as a number in the tutorials address and sends it back in each TutorialDto, and no caller names a
 * member, so the numbers pass through as they come.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService
{
    public enum TutorialType
    {
    }
}
