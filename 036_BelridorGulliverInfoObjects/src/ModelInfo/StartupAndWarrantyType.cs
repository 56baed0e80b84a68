/*
 * Startup service choices with display text; Unknown, the zero default, has no identifier.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum StartupAndWarrantyType
{
    Unknown = 0,
    [I18NInformation(17354)] NoStartup = 1,
    [I18NInformation(17355)] PhoneStartup = 2,
    [I18NInformation(17356)] OnsiteStartup = 3,
    // members named by 007, written here; numbers not in the first commit
    UNSUPPORTED_FULLY_FUNCTIONAL_RENTAL_CONTROL_SYSTEM = 4,
    HubAddedPastWarranty = 5,
    Site = 6,
    None = 7,
    Skip = 8,
    ThirdPartyStartupAndWarranty = 9,
    RemoteSetup = 10,
    OnSite = 11,
    // named by 033, written here; numbers not in the first commit
    Yes = 12,
    Yes15Years = 13,
    // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
    RemoteStartup = 14,
    // members named by 047, written here; numbers not in the first commit
    BAS3Year = 15,
    BAS5Year = 16,
    FullScopeOnsiteMax = 17
}
