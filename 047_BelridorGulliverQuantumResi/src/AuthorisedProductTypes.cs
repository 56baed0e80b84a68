/*
 * Holds one product type name as read from settings.
 */
namespace Belridor.Gulliver.QuantumResi
{
    internal class AuthorisedProductTypes
    {
        public string AddProduct { get; set; }
    }
}
