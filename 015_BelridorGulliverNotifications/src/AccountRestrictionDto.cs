/*
 * Carries three text fields that identify a customer account; it has no logic of its own.
 */
namespace Belridor.Gulliver.Notifications
{
    public struct AccountRestrictionDto
    {
        public string CustomerAccountNumber { get; set; }

        public string BelridorSellingCompany { get; set; }

        public string AccountName { get; set; }
    }
}
