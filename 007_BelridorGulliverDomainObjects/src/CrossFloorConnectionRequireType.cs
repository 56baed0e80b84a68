/*
 * Flag set of cross-floor connection needs that can be combined; All is 15, every other flag OR'd
 * together.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;

    #region public enums

    [Flags]
    public enum CrossFloorConnectionRequireType : ushort
    {
        None = 0,
        InputOutput = 1,
        Link = 2,
        ShadeReferences = 4,
        Ttap = 8,
        All = 15
    }

    #endregion public enums
}
