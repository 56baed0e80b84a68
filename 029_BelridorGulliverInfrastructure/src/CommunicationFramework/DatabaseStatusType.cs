/*
 * Outcomes of loading a database, each tied to a localized I18NString entry through
 * I18NInformation. Numbering starts at 1, so a field left at its default of 0 matches no named
 * member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework;

public enum DatabaseStatusType
{
    [I18NInformation((int)I18NString.Unknown_494)]
    Unknown = 1,

    [I18NInformation((int)I18NString.Complete_3454)]
    Complete = 2,

    [I18NInformation((int)I18NString.NotCompatible_32915)]
    NotCompatible = 3,

    [I18NInformation((int)I18NString.DatabaseLinkingFailed_32912)]
    LinkingFailure = 4,

    [I18NInformation((int)I18NString.DatabaseObjectCreationFailed_32921)]
    ObjectCreationFailure = 5,
    // named by 033 (ModelViews), written here; numbers not in the first commit
    CONSISTENT = 6
}
