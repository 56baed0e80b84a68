/*
 * Result of validating a token: whether it authenticated and whether it has expired.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.AuthenticationService
{
    public class ValidatedTokenIdentity
    {
        public bool IsAuthenticated { get; set; }
        public bool IsTokenExpired { get; set; }      
    }
}
