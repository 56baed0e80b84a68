/*
 * Maps GeometryDetails onto tblGeometryDetails, marking Coordinate as ignored before AutoMap maps
 * the remaining properties to columns.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class GeometryDetailsMapper : ClassMapper<GeometryDetails>
    {
        public GeometryDetailsMapper()
        {
            Table("tblGeometryDetails");
            Map(f => f.Coordinate).Ignore();
            AutoMap();
        }
    }
}
