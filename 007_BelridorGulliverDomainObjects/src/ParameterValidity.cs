/*
 * Byte validity of a plugin parameter: Valid 0 is the default, Inaccessible 1 and Deleted 2 follow
 * by position, and Unknown takes the top byte value 255.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum ParameterValidity : byte
    {
        /// <summary>
        /// Parameter is OK
        /// </summary>
        Valid = 0,
        /// <summary>
        /// Some part of the parameter may have been deleted
        /// </summary>
        Inaccessible,
        /// <summary>
        /// Parameter was found to be deleted
        /// </summary>
        Deleted,
        /// <summary>
        /// Cannot determine parameter validity
        /// </summary>
        Unknown = 255,
    }
}
