/*
 * Supplies the fixture-assignment limit from the /configuration/scaleEntries section of the
 * configuration XML through one shared instance. GetAppSettingsNode is overridden so that
 * base-class key lookups search scaleEntries. MaxFixtureAssignment reads its key once and caches
 * it. When the stored text does not parse it keeps 5000 and asks the base class to add the entry.
 * Reset clears the cache so the next read goes back to the configuration.
 */
using System;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// ScaleEntriesConfiguration repository.
    /// </summary>
    public class ScaleEntriesConfiguration : ConfigurationBase
    {
        #region Fields

        /// <summary>
        /// The lazily created shared instance, and the lock object that guards its creation.
        /// </summary>
        static ScaleEntriesConfiguration instance;
        static object instanceLocker = new object();
        /// <summary>
        /// Null until the first read or an assignment. It holds the cached limit afterwards.
        /// </summary>
        private ushort? maxFixtureAssignment;


        #endregion //Fields


        #region Constants

        public const int DefaultMaxFixtureAssignment = 5000;
        public const string MaxFixtureAssignmentKey = "MaxFixtureAssignment";
        #endregion

        #region Properties

        public static ScaleEntriesConfiguration Instance
        {
            // Double-checked locking. The outer test skips the lock once the instance exists, and
            // the inner test keeps two threads that both saw null from each creating one.
            get
            {
                if (instance == null)
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                        {
                            instance = new ScaleEntriesConfiguration();
                        }
                    }
                }
                return instance;
            }
        }

        #region Xml reading 3C.4.4.7
        /// <summary>
        /// Add a entry into the AppSettings node if it doesn't exist.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void AddMissingScaleEntriesKeyValuePair(string key, string value)
        {
            const string XmlNodeName = "/configuration/scaleEntries";
            AddMissingKeyValuePair(key, value, XmlNodeName);
        }

        #endregion

        /// <summary>
        /// Resetting the variables.
        /// </summary>
        public void Reset()
        {
            // Clearing the cache makes the next MaxFixtureAssignment read parse the configuration
            // again.
            this.maxFixtureAssignment = null;

            ConfigAgent.Reset();
        }

        protected override XmlNode GetAppSettingsNode(string key)
        {
            // The key is spliced into the XPath. For example, MaxFixtureAssignment becomes
            // /configuration/scaleEntries/add[@key='MaxFixtureAssignment'].
            string path = "/configuration/scaleEntries/add[@key='" + key + "']";
            return GetNode(path);
        }


        /// <summary>
        /// MaxFixtureAssignment for mapping.
        /// </summary>
        public UInt16 MaxFixtureAssignment
        {
            get
            {
                lock (instanceLocker)
                {
                    if (!this.maxFixtureAssignment.HasValue)
                    {
                        // The default is cached first, so a failed parse still leaves 5000.
                        this.maxFixtureAssignment = DefaultMaxFixtureAssignment;
                        UInt16 FixtureAssignmentValue = 0;
                        string FixtureAssignment = this.GetAppSettingKeyValue(MaxFixtureAssignmentKey);
                        // The value must fit UInt16. For example, "4000" gives 4000, while "70000",
                        // "-1", empty or missing text all fail and keep 5000.
                        if (UInt16.TryParse(FixtureAssignment, out FixtureAssignmentValue))
                            this.maxFixtureAssignment = FixtureAssignmentValue;
                        else
                            this.AddMissingScaleEntriesKeyValuePair(ScaleEntriesConfiguration.MaxFixtureAssignmentKey, ScaleEntriesConfiguration.DefaultMaxFixtureAssignment.ToString());

                    }

                    return this.maxFixtureAssignment.Value;
                }
            }
            set
            {
                // The assigned value overrides the configured one until Reset. It is never written
                // back to the configuration.
                this.maxFixtureAssignment = value;
            }
        }
        #endregion //Properties

        #region Constructor

        /// <summary>
        /// ScaleEntriesConfiguration constructor.
        /// </summary>
		public ScaleEntriesConfiguration() : base()
        {
        }
        #endregion //Constructor

    }
}
