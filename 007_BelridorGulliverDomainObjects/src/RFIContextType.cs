/*
 * Context levels: Unknown 0, then Project 1, Floor 2, Area 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum RFIContextType
    {
        Unknown = 0,
        Project = 1,
        Floor = 2,
        Area = 3
    }
}
