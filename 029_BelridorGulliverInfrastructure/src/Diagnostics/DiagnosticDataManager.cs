/*
 * Keeps a process-wide registry of diagnostic data (incident counters and high-water-mark
 * trackers) keyed by the type, category and name string from DiagnosticDatumBase.GenerateKey. A
 * single eagerly created instance holds a dictionary for lookup and a list snapshot, which is
 * rebuilt whenever an entry is added or removed. GetData returns a read-only view of that
 * snapshot. Registering an existing key resets and returns the existing object, so callers using
 * the same category and name share one datum. ClearAllData resets values but keeps registrations;
 * Unregister removes them.
 */
using System;
using System.Collections.ObjectModel;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Diagnostics
{
    /// <summary>
    /// This is used for collecting diagnostical data about system performance.
    /// </summary>
    public class DiagnosticDataManager
    {
        #region constructor

        /// <summary>
        /// Private constructor since this class is a singleton.
        /// </summary>
        private DiagnosticDataManager()
        {
            // The dictionary is the source of truth; the list only copies its values for GetData.
            this.diagnosticDataDictionary = new System.Collections.Generic.Dictionary<string, DiagnosticDatumBase>();
            this.diagnosticDataList = new System.Collections.Generic.List<DiagnosticDatumBase>();
            // AsReadOnly wraps the list without copying, so the view follows this list until
            // RegenerateList replaces it.
            this.readOnlyDiagnosticDataList = this.diagnosticDataList.AsReadOnly();
        }

        #endregion

        #region public members

        /// <summary>
        /// This clears out all the data that has been registered with the manager.
        /// </summary>
        public static void ClearAllData()
        {
            // Registrations are kept; only their values return to the initial state: zero counts,
            // default marks and cleared timers.
            foreach (DiagnosticDatumBase diagnosticDatum in instance.diagnosticDataDictionary.Values)
            {
                diagnosticDatum.Reset();
            }
        }

        /// <summary>
        /// This walks all of the data registered with the manager.
        /// </summary>
        public static void DebugDump()
        {
            foreach (DiagnosticDatumBase diagnosticDatum in Instance.diagnosticDataDictionary.Values)
            {
            }
        }

        /// <summary>
        /// This returns a list of all the data that has been registered with the manager.
        /// </summary>
        /// <returns></returns>
        public static ReadOnlyCollection<DiagnosticDatumBase> GetData()
        {
            // Each RegenerateList builds a new list, so a collection returned earlier keeps
            // showing the entries present when it was obtained.
            return Instance.readOnlyDiagnosticDataList;
        }

        /// <summary>
        /// This registers a high watermark tracker from the diagnostic data manager.
        /// </summary>
        /// <typeparam name="T">The type of the object to track, which must be comparable.</typeparam>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <returns>The high watermark tracker that was registered.</returns>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        public static HighWaterMarkTracker<T> RegisterHighWaterMarkTracker<T>(string category, string name) where T : IComparable<T>
        {
            // This reader supplies the localized text for the exceptions thrown below.
            IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

            // Null and empty strings both throw ArgumentNullException. A '|' in either string is
            // rejected later by the DiagnosticDatumBase constructor, and only when a new tracker
            // is created.
            if (string.IsNullOrEmpty(category))
                throw new ArgumentNullException(stringReader.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Category"));

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(stringReader.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Name"));

            DiagnosticDataManager diagnosticDataManager = Instance;
            HighWaterMarkTracker<T> highWaterMarkTracker;
            // Example: category Net and name Queue give the key HighWaterMarkTracker|Net|Queue, so
            // an incident counter with the same category and name is a separate entry.
            string key = DiagnosticDatumBase.GenerateKey(DiagnosticDatumType.HighWaterMarkTracker, category, name);

            if (diagnosticDataManager.diagnosticDataDictionary.ContainsKey(key))
            {
                //
                // We're just going to reset the HighWaterMarkTracker.
                // Because this will destroy what it contained, is there a potential
                // issue here with clients tracking this?
                //
                highWaterMarkTracker = (HighWaterMarkTracker<T>)diagnosticDataManager.diagnosticDataDictionary[key];
                // The key does not include T, so the cast above throws InvalidCastException if the
                // stored tracker was created with a different T. The same instance is returned, so
                // earlier holders and the new caller now share it.
                highWaterMarkTracker.Reset();
            }
            else
            {
                // The two-argument constructor starts the mark at default(T), for example 0 for
                // int.
                highWaterMarkTracker = new HighWaterMarkTracker<T>(category, name);
                diagnosticDataManager.diagnosticDataDictionary.Add(key, highWaterMarkTracker);
                // The list is rebuilt after every add so that GetData includes the new entry.
                diagnosticDataManager.RegenerateList();
            }

            return highWaterMarkTracker;
        }

        /// <summary>
        /// This registers an incident counter from the diagnostic data manager.
        /// </summary>
        /// <param name="category">The category the counter belongs to.</param>
        /// <param name="name">The name of the counter (must be unique within the category).</param>
        /// <returns>The incident counter that was registered.</returns>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        public static IncidentCounter RegisterIncidentCounter(string category, string name)
        {
            IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

            if (string.IsNullOrEmpty(category))
                throw new ArgumentNullException(stringReader.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Counter category"));

            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(stringReader.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Counter name"));

            DiagnosticDataManager diagnosticDataManager = Instance;
            IncidentCounter incidentCounter;
            // Example: category Net and name Sends give the key IncidentCounter|Net|Sends.
            string key = DiagnosticDatumBase.GenerateKey(DiagnosticDatumType.IncidentCounter, category, name);

            if (diagnosticDataManager.diagnosticDataDictionary.ContainsKey(key))
            {
                //
                // We're just going to reset the IncidentCounter.
                // Because this will destroy what it contained, is there a potential
                // issue here with clients tracking this?
                //
                incidentCounter = (IncidentCounter)diagnosticDataManager.diagnosticDataDictionary[key];
                // The count goes back to 0, and the same counter object is returned to the new
                // caller.
                incidentCounter.Reset();
            }
            else
            {
                // New counters created here always start at 0.
                incidentCounter = new IncidentCounter(category, name);
                diagnosticDataManager.diagnosticDataDictionary.Add(key, incidentCounter);
                diagnosticDataManager.RegenerateList();
            }

            return incidentCounter;
        }

        /// <summary>
        /// This function unregisters the registered diagnostic datum with the manager.
        /// </summary>
        /// <param name="diagnosticDatum">The diagnostic datum to unregister.</param>
        /// <exception cref="ArgumentNullException">Thrown when diagnosticDatum is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the key is not found in the dictionary.</exception>
        public static void Unregister(DiagnosticDatumBase diagnosticDatum)
        {
            IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

            if (diagnosticDatum == null)
                throw new ArgumentNullException(stringReader.GetExceptionString(I18NStringKey.ERROR_NULL_ARGUMENT, "diagnosticDatum"));

            // This delegates with the datum's computed key, so the datum must still be registered
            // under that key or ArgumentException follows.
            Unregister(diagnosticDatum.Key);
        }

        /// <summary>
        /// This function unregisters the registered diagnostic datum with the manager.
        /// </summary>
        /// <param name="key">The key to unregister.</param>
        /// <exception cref="ArgumentNullException">Thrown when key is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if the key is not found in the dictionary.</exception>
        public static void Unregister(string key)
        {
            IBelridorI18NReaderInstance stringReader = BelridorI18NReader.GetReader().GetInstance();

            // An empty key throws ArgumentNullException, as the register methods do.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(stringReader.GetExceptionString(I18NStringKey.ERROR_ARGUMENT_NULL, "Key"));

            DiagnosticDataManager diagnosticDataManager = Instance;
            // An unknown key throws instead of being ignored, so unregistering the same datum
            // twice fails the second time.
            if (!diagnosticDataManager.diagnosticDataDictionary.ContainsKey(key))
                throw new ArgumentException(stringReader.GetExceptionString(I18NStringKey.ERROR_DIAGNOSTIC_DATA_NOT_REGISTERED, key));

            diagnosticDataManager.diagnosticDataDictionary.Remove(key);
            // Removal also rebuilds the snapshot, so later GetData calls no longer list the entry.
            diagnosticDataManager.RegenerateList();
        }

        #endregion

        #region private members

        /// <summary>
        /// The static field is set by its initializer before any static member runs, so this never
        /// returns null.
        /// </summary>
        private static DiagnosticDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        private void RegenerateList()
        {
            // The values are copied into a fresh list in dictionary enumeration order, which is
            // not guaranteed to match registration order.
            this.diagnosticDataList = new System.Collections.Generic.List<DiagnosticDatumBase>(diagnosticDataDictionary.Values);
            this.readOnlyDiagnosticDataList = this.diagnosticDataList.AsReadOnly();
        }

        /// <summary>
        /// This field is readonly: the dictionary object is never replaced, only changed in place.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, DiagnosticDatumBase> diagnosticDataDictionary;
        private System.Collections.Generic.List<DiagnosticDatumBase> diagnosticDataList;
        /// <summary>
        /// This field is replaced together with diagnosticDataList in RegenerateList.
        /// </summary>
        private ReadOnlyCollection<DiagnosticDatumBase> readOnlyDiagnosticDataList;

        /// <summary>
        /// The instance is created when the type is first used, and the private constructor
        /// prevents any other instance.
        /// </summary>
        private static DiagnosticDataManager instance = new DiagnosticDataManager();

        #endregion
    }
}
