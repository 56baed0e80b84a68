/*
 * System component page: a list plus the inherited continuation token.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class SystemComponentResponseDto : ComponentResponseDtoBase
    {
        public List<SystemComponentDto> Components { get; set; }
    }
}
