/*
 * Maps AreaSummaryDTO onto table tblArea, with the properties matched to columns by name.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra.DtoMapper;

public class AreaSummaryDtoMapper : ClassMapper<AreaSummaryDTO>
{
    public AreaSummaryDtoMapper()
    {
        Table("tblArea");
        AutoMap();
    }
}
