/*
 * Kind of a configuration error or warning that the shade validation service returns. Absent from the
 * first commit; no caller names a member, so the service's numbers pass through as they come.
 */
namespace Belridor.Common.DTO
{
    public enum ErrorType
    {
    }
}
