/*
 * Pairs an LED logic type with its display text, which is looked up once at construction.
 */
using System.Globalization;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// LED Logic
    /// </summary>
    public class LedLogic
    {
        /// <summary>
        /// LedLogicType
        /// </summary>
        public LedLogicType LedLogicType { get; }
        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// LedLogic constructor
        /// </summary>
        /// <param name="ledLogicType"></param>
        public LedLogic(LedLogicType ledLogicType)
        {
            LedLogicType = ledLogicType;
            // The explicit CultureInfo cast selects that overload with a null culture. The text is
            // fixed at construction and is not refreshed if the UI language changes later.
            Description = ledLogicType.GetValueString((CultureInfo)null);
        }
    }
}
