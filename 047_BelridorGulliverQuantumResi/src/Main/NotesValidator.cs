/*
 * Checks save notes against an allowed character set and a length limit. It throws a
 * PreValidationException carrying a localized message key for the first rule that is broken.
 */
using System;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Main;

public static class NotesValidator
{
	/// <summary>
	/// Negated character class: any single character outside SupportedCharacters counts as a match,
	/// and a match rejects the notes.
	/// </summary>
	private const string unsupportedCharactersPattern = $@"[^{SupportedCharacters}]";
	public const string SupportedCharacters = @"""A-Z a-z0-9-+._: /@";

	public static int MaxNotesLength { get; } = 256;

	public static void Validate(string notes)
	{
		// Characters are checked before length, so a note that is too long and also has a bad
		// character reports the character error. Empty notes pass both checks.
		if (Regex.IsMatch(notes, unsupportedCharactersPattern, RegexOptions.NonBacktracking, TimeSpan.FromMilliseconds(100)))
		{
			throw new PreValidationException(I18NStringKey.GulliverQuantumSaveWithNotesUnsupportedCharactersTooltip);
		}

		if (notes.Length > MaxNotesLength)
		{
			throw new PreValidationException(I18NStringKey.GulliverQuantumSaveWithNotesMaxLengthReachedError, MaxNotesLength);
		}

	}
}
