/*
 * Cluster component page: a list plus the base class's continuation token.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class ClusterComponentResponseDto : ComponentResponseDtoBase
    {
        public List<ClusterComponentDto> Components { get; set; }
    }
}
