/*
 * Checks user-entered names against ordered regex rule lists and file-name limits, throwing
 * PreValidationException with the message key of the first failed check instead of returning
 * false. ValidateName applies the strict rule list. The project and my-project validators add
 * their own length or character checks around ValidateName, while the revision validator has its
 * own checks only. Each rule tuple pairs a pattern with an alert message key and an error code, of
 * which only the pattern and key are read here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public static class NameValidationHelper
    {
        #region Members

        /// <summary>
        /// Built into the length patterns of both rule lists, so changing it changes the length
        /// rule in each.
        /// </summary>
        public const int MaxNameLength = 50;

        private const string emojiRegex = @"(([^\p{Cc}\p{Cn}\p{Cs}])|(\u000D\u200D\uFE0F)|[\u2328\u23BA\u23C9\u2190-\u21FF\u2600-\u27BF\u2B00-\u2BFF\uFE0E\uFE0F\u003A\u003B\u003C\u003D\u007B-\u007E\u22EF\u200B\u2024\ud800-\udfff])";
        /// <summary>
        /// Order matters because the first failing pattern decides the message; an empty name meets
        /// the blank rule before any other.
        /// </summary>
        private static readonly List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>> relaxedNameValidationRulesWithStringKey = new List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>>()
        {
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>("^.+$", I18NStringKey.AlertBox_Description_BlankNotAllowed, BusinessRulesErrorCodeEnum.VALID),
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>($"^(([^\\p{{Cc}}\\p{{Cn}}\\p{{Cs}}])|(\uD83C[\uDC00-\uDFFF]|\uD83D[\uDC00-\uDFFF]|\uD83E[\uDC00-\uDFFF])){{1,{MaxNameLength}}}$", I18NStringKey.AlertBox_Description_QAneed_TooManyChar_And_Emojis, BusinessRulesErrorCodeEnum.VALID),
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>(@"^\S.*\S$|^\S$", I18NStringKey.AlertBox_Description_WhiteSpaceAtBeginandEndNotAllowed, BusinessRulesErrorCodeEnum.DEVICENAME_WHITESPACE_CHECK),
        };
        /// <summary>
        /// Example through this list: " abc" passes the blank and character rules, then fails the
        /// whitespace rule, while a 51-character name passes the first four and fails the length
        /// rule.
        /// </summary>
        private static readonly List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>> nameValidationRulesWithStringKey = new List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>>()
        {
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>("^.+$", I18NStringKey.AlertBox_Description_BlankNotAllowed, BusinessRulesErrorCodeEnum.VALID),
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>(@"^[\w\p{P}\s\p{S}]*$", I18NStringKey.AlertBox_Description_SpecialCharNotAllowed, BusinessRulesErrorCodeEnum.VALID),
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>(@"^\S.*\S$|^\S$", I18NStringKey.AlertBox_Description_WhiteSpaceAtBeginandEndNotAllowed, BusinessRulesErrorCodeEnum.DEVICENAME_WHITESPACE_CHECK),
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>(@"^[^\\]*$", I18NStringKey.AlertBox_Description_BackSlashCharNotAllowed, BusinessRulesErrorCodeEnum.VALID),
            new Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>($"^.{{0,{MaxNameLength}}}$", I18NStringKey.AlertBox_Description_MaxLengthAllowed, BusinessRulesErrorCodeEnum.VALID)
        };
        #endregion

        #region Properties

        /// <summary>
        /// Returns the live list instance, so entries that callers add or remove change what
        /// ValidateName checks.
        /// </summary>
        public static List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>> NameValidationRulesWithStringKey
        {
            get { return NameValidationHelper.nameValidationRulesWithStringKey; }
        }

        public static List<Tuple<string, I18NStringKey, BusinessRulesErrorCodeEnum>> RelaxedNameValidationRulesWithStringKey
        {
            get { return NameValidationHelper.relaxedNameValidationRulesWithStringKey; }
        }

        #endregion

        #region Functions
        public static bool ValidateName(string name)
        {
            bool isValid = true;
            // Stops at the first failing rule, so true is returned only when every pattern
            // matches; a null name makes Regex.IsMatch throw ArgumentNullException.
            foreach (var pair in NameValidationHelper.NameValidationRulesWithStringKey)
            {
                if (!Regex.IsMatch(name, pair.Item1))
                {
                    throw new PreValidationException(pair.Item2);
                }
            }
            return isValid;
        }

        /// <summary>
        /// True when the name contains none of the platform's invalid file-name characters; this
        /// check throws nothing.
        /// </summary>
        public static bool ValidateNameForInvalidCharacters(string name) {
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) == -1;
        }

        public static void ValidateMyProjectName(string name, int maxMyProjectNameLength)
        {
            // The caller's limit is checked first, but ValidateName still caps at MaxNameLength:
            // with a limit of 80, a 60-character name passes here and fails later on length.
            if (name.Length > maxMyProjectNameLength)
            {
                throw new PreValidationException(I18NStringKey.AlertBox_MyProjectDescription_Notlikely, maxMyProjectNameLength);
            }

            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                throw new PreValidationException(I18NStringKey.AlertBox_Description_FileNameCharacterCheck);
            }

            // Allows only ASCII letters, digits, space and the listed punctuation; the *
            // quantifier lets an empty name through to ValidateName's blank rule.
            if (!Regex.IsMatch(name, @"^[a-zA-Z0-9\'\~\!\@\#\$\%\^\&\(\)\-_\+\=\{\}\[\]\;\'\,\.\ ]*$"))
            {
                throw new PreValidationException(I18NStringKey.AlertBox_MyProjectDescription_File_Chk);
            }

            ValidateName(name);
        }

        /// <summary>
        /// Returns true or throws; length is tested before blankness, so an empty name, within any
        /// non-negative limit, gets the blank message.
        /// </summary>
        public static bool ValidateRevisionName(string name, int maxRevisionLength)
        {
            bool isValid = true;
            if (name.Length > maxRevisionLength)
            {
                throw new PreValidationException(I18NStringKey.AlertBox_MyProjectDescription_Notlikely, maxRevisionLength);
            }

            if (!Regex.IsMatch(name, @"^.+$"))
            {
                throw new PreValidationException(I18NStringKey.AlertBox_Description_BlankNotAllowed);
            }

            return isValid;
        }

        public static void ValidateProjectName(string name)
        {
            ValidateName(name);
            // Runs after ValidateName, so a name containing a slash passes the punctuation rule
            // there and is rejected here with the file-name message, while a backslash is caught
            // earlier by ValidateName's backslash rule.
            if (!ValidateNameForInvalidCharacters(name))
            {
                throw new PreValidationException(I18NStringKey.AlertBox_Description_FileNameCharacterCheck);
            }
        }
        #endregion
    }
}
