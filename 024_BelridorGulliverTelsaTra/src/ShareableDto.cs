/*
 * Pairs a cloud DTO with the passcode response from creating its share code; T must derive from
 * CloudHrefDto.
 */
namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Just a container pairing a Cloud HrefDTO and its
    /// corresponding escalation replica.
    /// </summary>
    /// <typeparam name="T"> the derived type </typeparam>
    public class ShareableDto<T> where T: CloudHrefDto
    {
        public ShareCreateCodeResponseDTO PassCode
        {
            get; set;
        }
        public T Dto
        {
            get; set;
        }
    }
}
