/*
 * Parses command-line arguments of the form name or name=value and answers lookups against them.
 * Every lookup scans the arguments in order, matches the name case-insensitively against the text
 * before the first '=', and converts any value with the type's TypeDescriptor converter under the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;

/// <summary>
/// Provides a standardized way to interpret background service startup arguments.
/// </summary>
/// <remarks>Instances of this class parse and expose command-line arguments for background services, supporting
/// both flag-based and key-value argument styles. Use this class to retrieve typed argument values and to check for the
/// presence of specific flags.</remarks>
[BelridorLogging]
public sealed class DesignerAsBackgroundServiceStartupArgument
{
    /// <summary>
    /// Initializes an instance so the user can retrieve specific argument(s) via the accessor methods we provide.
    /// </summary>
    /// <param name="args">The startup arguments passed to your console application.</param>
    public DesignerAsBackgroundServiceStartupArgument(string[] args)
    {
        arguments = args;
        // RawArgs is a separate copy, while lookups read the original array kept in arguments.
        RawArgs = [.. arguments];
    }

    /// <summary>
    /// Returns all arguments provided at startup.
    /// </summary>
    public IReadOnlyList<string> RawArgs { get; }

    /// <summary>
    /// Returns true if <paramref name="name"/> exists; the result will also be true if no value exist but the name exists.
    /// This means a flag can simply exist (such as '-rt') and the value will be read as true
    /// </summary>
    /// <param name="name">The key of the value we are trying to retrieve; specify the key exactly as it appears with the '-'; ex: '-rt'.</param>
    public bool HasFlag(string name)
    {
        // A bare flag counts as true and a value must parse as a bool: "-rt" and "-rt=true" give
        // true, while "-rt=false", "-rt=yes" and an absent name give false.
        if (!TryFindArgument(name, out var value))
        {
            return false;
        }

        if (value is null)
        {
            return true;
        }

        return bool.TryParse(value, out bool parsed) && parsed;
    }

    /// <summary>
    /// Retrieves the typed value for the arugment <paramref name="name"/> if it exists. If it doesn't it will return <paramref name="defaultValue"/>
    /// </summary>
    /// <typeparam name="T">The type of the returned value in <paramref name="T"/></typeparam>
    /// <param name="name">The key of the value we are trying to retrieve; specify the key exactly as it appears with the '-'; ex: '-rt='.</param>
    /// <param name="defaultValue">The fallback return value if the given argument <paramref name="name"/> cannot be found; defaults to default(<paramref name="T"/>).</param>
    /// <returns>The typed value for the specified argument.</returns>
    public T GetOptionalArgument<T>(string name, T defaultValue = default)
    {
        // A bare name without '=' also returns defaultValue; GetOptionalArgument<int>("-n=", 3)
        // gives 7 for "-n=7" and 3 for "-n" or no match.
        if (!TryFindArgument(name, out var value) || value is null)
        {
            return defaultValue;
        }

        return ConvertTo<T>(value);
    }

    /// <summary>
    /// Retrieves the typed value for the arugment <paramref name="name"/>, if it doesn't exist it will throw an exception.
    /// </summary>
    /// <typeparam name="T">The type of the value to be returned from the arguments.</typeparam>
    /// <param name="name">The key of the value we are trying to retrieve; specify the key exactly as it appears with the '-'; ex: '-op='.</param>
    /// <returns>The typed value for the specified argument.</returns>
    /// <exception cref="ArgumentException">Is thrown if the specified argument <paramref name="name"/> cannot be found.</exception>
    public T GetArgument<T>(string name)
    {
        // A missing name and a bare flag without a value both count as not found; conversion
        // errors from ConvertTo propagate unchanged.
        if (!TryFindArgument(name, out var value) || value is null)
        {
            throw new ArgumentException($"Required argument '{name}' was not found.");
        }

        return ConvertTo<T>(value);
    }

    private bool TryFindArgument(string name, out string value)
    {
        // "-op=" isn't a flag, it's an argument, so trim the trailing '=' off.
        if (name.EndsWith('='))
        {
            // Only one trailing '=' is dropped, so "-op=" and "-op" find the same argument.
            name = name[..^1];
        }

        foreach (string arg in arguments)
        {
            // Splitting at the first '=' only keeps later ones in the value: "-path=a=b" gives
            // "a=b".
            string[] parts = arg.Split('=', 2);
            if (string.Equals(parts[0], name, StringComparison.OrdinalIgnoreCase))
            {
                value = parts.Length == 2 ? parts[1] : null;
                // The first matching argument wins; later duplicates are ignored.
                return true;
            }
        }

        value = null;
        return false;
    }

    private static T ConvertTo<T>(string value)
    {
        // The invariant culture makes parsing independent of the machine's locale, so "1.5" reads
        // as 1.5 for a double; a type whose converter can't read strings fails with
        // FormatException.
        var converter = TypeDescriptor.GetConverter(typeof(T));
        if (converter.CanConvertFrom(typeof(string)))
        {
            return (T)converter.ConvertFromInvariantString(value);
        }

        throw new FormatException($"Cannot convert '{value}' to {typeof(T).Name}.");
    }
    private readonly string[] arguments;
}
