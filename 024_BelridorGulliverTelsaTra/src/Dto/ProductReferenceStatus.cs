/*
 * Product reference states, where Valid is 0 and so is the default.
 */
namespace Belridor.Gulliver.TelsaTra.Dto;

public enum ProductReferenceStatus
{
    Valid,
    Invalid,
    Draft
}
