/*
 * Builds the update request that sets a data shipping rule's state to "Enabled" under a processor
 * href. The constructor is private, so Create is the only way to build one.
 */
namespace Belridor.Services.Core.LAPFramework.LeapRequests
{
    public class EnableDataShippingRequest : LeapCommandRequest
    {
        private const string EnableStateValue = "Enabled";

        private EnableDataShippingRequest()
        {
        }

        public static EnableDataShippingRequest Create(string procHref, uint dataShippingRuleType)
        {
            // procHref "/device/1" with rule type 2 gives /device/1/logger/datashippingrule/2;
            // procHref is used exactly as given, with no slash added.
            return new EnableDataShippingRequest
            {
                CommuniqueType = CommuniqueTypes.UpdateRequest,
                Header = new LeapCommandRequestHeader
                    {Url = $"{procHref}/logger/datashippingrule/{dataShippingRuleType}"},
                Body = new EnableDataShippingRequestBody
                {
                    DataShippingRule = new DataShippingRule
                    {
                        EnabledState = EnableStateValue
                    }
                }
            };
        }
    }
}
