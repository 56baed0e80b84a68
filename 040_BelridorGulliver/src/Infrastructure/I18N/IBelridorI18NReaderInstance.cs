/*
 * Declares the localization contracts. A reader reports whether its cache is loaded, hands out
 * reader instances and fills tokens into strings, and a resolver supplies that reader. A
 * disposable reader instance looks up plain strings and exception strings by key, and exception
 * strings can also be looked up from a type's name attribute. The exception-string overloads
 * combine an optional severity, a culture, a flag that controls appending the key, and token
 * values.
 */
using System;
using System.Collections.Concurrent;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;

using System.Linq.Expressions;
using System.Resources;
using System.Globalization;
using System.Reflection.Emit;

namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// I18N : An interface that defines internationalization service for the application..
    /// </summary>
    public interface IBelridorI18NReader
    {
        bool IsI18NManagerCacheLoaded { get; }

        /// <summary>
        /// The instance it returns implements IDisposable, so it can be used in a using block.
        /// </summary>
        IBelridorI18NReaderInstance GetInstance();

        string ReplaceTokens(string stringWithTokens, params object[] tokenReplacementValues);
    }
    public interface IBelridorI18NReaderResolver
    {
        IBelridorI18NReader ResolveBelridorI18NReader();
    }
    public interface IBelridorI18NReaderInstance : IDisposable
    {
        string GetExceptionString(I18NStringKey stringKey);
        /// <summary>
        /// This overload takes every option at once; the shorter overloads below leave out the
        /// culture, the flag or the tokens.
        /// </summary>
        string GetExceptionString(I18NStringKey stringKey, bool appendStringKey, CultureInfo locale, params object[] tokenReplacementValues);
        string GetExceptionString(I18NStringKey stringKey, bool appendStringKey, params object[] tokenReplacementValues);
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        string GetExceptionString(I18NStringKey stringKey, CultureInfo locale);
        string GetExceptionString(I18NStringKey stringKey, ExceptionSeverity severity);
        string GetExceptionString(I18NStringKey stringKey, ExceptionSeverity severity, params object[] tokenReplacementValues);
        string GetExceptionString(I18NStringKey stringKey, params object[] tokenReplacementValues);
        string GetNameAttribute(Type type);
        /// <summary>
        /// With only a key, C# picks this overload over the params one, because it applies without
        /// expanding a params array.
        /// A null second argument, as many callers pass, means this overload too: the priority settles
        /// the tie with the params overload.
        /// </summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        string GetString(I18NStringKey stringKey, CultureInfo locale = null);
        string GetString(I18NStringKey stringKey, CultureInfo locale, params object[] tokenReplacementValues);
        string GetString(I18NStringKey stringKey, params object[] tokenReplacementValues);
    }
}
