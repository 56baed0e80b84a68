/*
 * Maps AddressDetails onto the tblAddressDetails table, letting AutoMap map every property to a
 * column by name.
 */
using DapperExtensions.Mapper;

namespace Belridor.Gulliver.TelsaTra
{
    public class AddressDetailsMapper : ClassMapper<AddressDetails>
    {
        public AddressDetailsMapper()
        {
            Table("tblAddressDetails");
            AutoMap();
        }
    }
}
