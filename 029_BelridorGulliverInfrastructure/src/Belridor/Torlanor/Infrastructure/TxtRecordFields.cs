/*
 * Field names of a discovery TXT record, numbered 0 to 8 in order; only MACADDR carries the
 * Required attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Thsi class is use to represent TXTRecord
    /// </summary>
    public enum TxtRecordFields
    {
        SERVICENAME,
        IPADDRESS,
        DEVCLASS,
        CLAIM_STATUS,
        SERNUM,
        [Required]
        MACADDR,
        CODEVER,
        FW_STATUS,
        NW_STATUS,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        ProcessorName = 14
    }
}
