/*
 * A whole-number flag, stored like RoxDouble as invariant strings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Io.Braledex.Rox.Core.Entities;

namespace Io.Braledex.Rox.Client.Flags
{
    /// <summary>
    /// Inherits RoxString's evaluation, so freezing and developer overrides apply unchanged and
    /// values come back as strings.
    /// </summary>
    public class RoxInt : RoxString
    {
        /// <summary>
        /// Passes NUMBER rather than STRING as the flag type; null variations stay null through the
        /// ?. call.
        /// </summary>
        public RoxInt(int defaultValue, IEnumerable<int> variations, Freeze? freeze = default)
            : base(defaultValue.ToString(CultureInfo.InvariantCulture), RoxFlagType.NUMBER,
                variations?.Select(i => i.ToString(CultureInfo.InvariantCulture)), freeze)
        { }
    }
}
