/*
 * Body of the data shipping update, holding the rule whose EnabledState string is sent as given.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class EnableDataShippingRequestBody : LeapCommandRequestBody
    {
        public DataShippingRule DataShippingRule { get; set; }
    }

    public class DataShippingRule
    {
        public string EnabledState { get; set; }
    }
}
