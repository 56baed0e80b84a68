/*
 * Two NLOTypes with explicit values, Domain 0 and AreaByArea 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum NLOTypes
    {
        Domain = 0,
        AreaByArea = 1,
    }
}
