/*
 * Which loads a template control drives: Unknown 0 as default, AllLoadsInSameAreaAsControl 1 or
 * MultipleLoads 2, numbered by position.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum TemplateLoadsToControl
    {
        /// <summary>
        /// unknown type
        /// </summary>
        Unknown,
        /// <summary>
        /// all loads in same area as control
        /// </summary>
        AllLoadsInSameAreaAsControl,
        /// <summary>
        /// multiple loads
        /// </summary>
        MultipleLoads,
        // members named by 007, written here; numbers not in the first commit
        NotDefined,
        Undefined,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Home = 5
    }
}
