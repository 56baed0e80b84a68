/*
 * Adapts I18NUtilities.CompareCultureSpecificStrings to IComparer<string>, so culture-specific
 * ordering can be passed to sorting methods and to sorted collections that take a comparer. It
 * holds no state, so one instance can be shared.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters",
            Justification = "String resource files are localized and reviewed by localization team")]    
    [SuppressMessage("Microsoft.Design", "CA1062:DoNotPassLiteralsAsLocalizedParameters",
            Justification = "String resource files are localized and reviewed by localization team")]
    public class CultureSpecificDefaultStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return I18NUtilities.CompareCultureSpecificStrings(x, y);
        }
    }
}
