/*
 * Maps PlaceDto onto tblPlace. MetaData, Location, CreationPrincipalOverride and Tag are marked
 * ignored first, so AutoMap never turns them into columns.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class PlaceDtoMapper : ClassMapper<PlaceDto>
    {
        public PlaceDtoMapper()
        {
            Table("tblPlace");
            Map(f => f.MetaData).Ignore();
            Map(f => f.Location).Ignore();
            Map(f => f.CreationPrincipalOverride).Ignore();
            Map(f => f.Tag).Ignore();
            AutoMap();
        }
    }
}
