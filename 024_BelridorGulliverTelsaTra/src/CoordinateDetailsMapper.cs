/*
 * Maps CoordinateDetails onto tblCoordinateDetails, and AutoMap maps all of its properties by
 * naming convention.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class CoordinateDetailsMapper : ClassMapper<CoordinateDetails>
    {
        public CoordinateDetailsMapper()
        {
            Table("tblCoordinateDetails");
            AutoMap();
        }
    }
}
