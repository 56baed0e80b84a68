/*
 * Gives every diagnostic datum a validated category and name, plus a key that joins its concrete
 * datum type, category and name with '|'. The constructor rejects null or empty strings and any
 * '|' inside them, which keeps every key split into exactly three parts. Subclasses supply
 * DiagnosticDatumType and Reset. DiagnosticDataManager uses GenerateKey both to store entries and
 * to find them, so the format must stay the same in both uses.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Diagnostics
{
    /// <summary>
    /// Used to provide a singular base class for registration with the diagnostic data manager.
    /// </summary>
    [Serializable]
    public abstract class DiagnosticDatumBase
    {
        #region constructor

        /// <summary>
        /// This constructor initializes key values for the specific diagnostic datum.
        /// </summary>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        protected DiagnosticDatumBase(string category, string name)
        {
            // stringManager is a field initializer, so it is already set when this constructor
            // body runs.
            if (string.IsNullOrEmpty(category))
                throw new ArgumentNullException(stringManager.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Category"));

            // '|' is the key separator. Allowing it would let category a|b with name c produce the
            // same key as category a with name b|c.
            if (category.Contains(keySeperator))
                throw new ArgumentException(stringManager.GetExceptionString(I18NStringKey.ERROR_CANNOT_CONTAIN_ARGUMENT, "Category", keySeperator));

            this.category = category;

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(stringManager.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Name"));

            if (name.Contains(keySeperator))
                throw new ArgumentException(stringManager.GetExceptionString(I18NStringKey.ERROR_CANNOT_CONTAIN_ARGUMENT, "Name", keySeperator));

            this.name = name;
        }

        #endregion

        #region public members

        public abstract DiagnosticDatumType DiagnosticDatumType
        {
            get;
        }

        /// <summary>
        /// The key that uniquely identifies a diagnostic datum within the manager.
        /// </summary>
        public string Key
        {
            get
            {
                // The key is computed on every read from the abstract DiagnosticDatumType, so it
                // matches the key the manager computed at registration.
                return GenerateKey(this.DiagnosticDatumType, Category, Name);
            }
        }

        /// <summary>
        /// The name of the diagnostic datum ( unique within the containing category ).
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// The category of the diagnostic datum.
        /// </summary>
        public string Category
        {
            get
            {
                return category;
            }
        }

        /// <summary>
        /// This handles resetting the datum type to it's initial state.
        /// </summary>
        public abstract void Reset();

        /// <summary>
        /// This is a utility function for generating keys given the passed in values.
        /// </summary>
        /// <param name="diagnosticDatumType">The type of the diagnostic datum.</param>
        /// <param name="category">The category of the inspected property</param>
        /// <param name="name">The name of the inspected property.</param>
        /// <returns>The generated key.</returns>
        public static string GenerateKey(DiagnosticDatumType diagnosticDatumType, string category, string name)
        {
            // The enum value converts to its member name, so IncidentCounter, Net and Sends give
            // IncidentCounter|Net|Sends. The strings are not validated again here, so callers must
            // not pass ones containing '|'.
            return diagnosticDatumType + keySeperator + category + keySeperator + name;
        }

        #endregion

        #region private members

        /// <summary>
        /// This is a string constant, so the checks above use string.Contains(string).
        /// </summary>
        private const string keySeperator = "|";
        private readonly string category;
        private readonly string name;

        /// <summary>
        /// The reader is obtained once per object at construction and is used only for the
        /// constructor's exception messages.
        /// </summary>
        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        #endregion
    }
}
