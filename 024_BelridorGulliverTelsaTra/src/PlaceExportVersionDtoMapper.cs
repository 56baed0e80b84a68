/*
 * Maps PlaceExportVersionDto onto the tblVersion table, and every property is auto-mapped to a
 * column by name.
 */
using Belridor.Gulliver.Infrastructure;
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class PlaceExportVersionDtoMapper : ClassMapper<PlaceExportVersionDto>
    {
        public PlaceExportVersionDtoMapper()
        {
            Table("tblVersion");
            AutoMap();
        }
    }
}
