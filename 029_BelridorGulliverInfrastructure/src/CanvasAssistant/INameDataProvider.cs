/*
 * Supplies name suggestions. GetNames maps each name to its SuggestionData and GetNameCount gives
 * a count, both optionally narrowed by an untyped object. SuggestionType marks a suggestion as
 * coming from CSV, from PDF or from an unknown source.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.CanvasAssistant;

/// <summary>
/// A minimal interface to provide names similairs to the name property of a domain object.
/// </summary>
/// <seealso cref="DomainObjectFramework.NameSuggestionSource" />
/// <seealso cref="DomainObjectFramework.DomainObject" />
public interface INameDataProvider
{
    Dictionary<string, SuggestionData> GetNames(object obj = null);
    int GetNameCount(object obj = null);
}

public enum SuggestionType
{
    CSV,
    PDF,
    Unknown
}
