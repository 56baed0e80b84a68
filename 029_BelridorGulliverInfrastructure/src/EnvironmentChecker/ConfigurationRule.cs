/*
 * Base for every configuration rule. Each instance binds one application and a vital flag, and
 * subclasses decide how to report errors for a key and how to repair its value. The manager picks
 * a rule with AppliesFor and calls FindVitalErrors before Fix, passing null for an absent key. The
 * static helpers provide a case-insensitive value match and the shared application lists used when
 * registering rules.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal abstract class ConfigurationRule
    {
        #region Lifecycle (construction and destruction)
        public ConfigurationRule(GulliverApplicationId application, bool isVital)
        {
            this.application = application;
            this.isVital = isVital;
        }
        #endregion

        #region Static members
        protected static bool Find(string actualValue, string[] expectedValues)
        {
            foreach(string expectedValue in expectedValues)
            {
                // Case is ignored, so "true" matches bool.TrueString; an empty expectedValues
                // array always gives false.
                if (String.Compare(expectedValue, actualValue, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        public static string[] booleanExpectedValues = new string[] { bool.FalseString, bool.TrueString };
        /// <summary>
        /// Lacks MyRoom, MergedQuantum and StandaloneQS, which appear only in
        /// allApplicationsIncludingMergedQuantum, so keys registered with this list are never
        /// checked for those three.
        /// </summary>
        public static GulliverApplicationId[] allApplications = new[] { GulliverApplicationId.DesignAndSetup,
																		GulliverApplicationId.ControlAndMonitoring,
																		GulliverApplicationId.LoggingClient,
																        GulliverApplicationId.RuntimeService,
                                                                        GulliverApplicationId.QuantumResi,
																		GulliverApplicationId.ServiceManager,
																		GulliverApplicationId.ServiceManagerUI,
                                                                        GulliverApplicationId.RadioRA2EssentialsInclusive,
																	    GulliverApplicationId.RadioRA2Designer};
		public static GulliverApplicationId[] allApplicationsIncludingMergedQuantum = new[] { GulliverApplicationId.DesignAndSetup,
																		GulliverApplicationId.ControlAndMonitoring,
																		GulliverApplicationId.LoggingClient,
																        GulliverApplicationId.RuntimeService,
                                                                        GulliverApplicationId.QuantumResi,
																		GulliverApplicationId.ServiceManager,
																		GulliverApplicationId.ServiceManagerUI,
                                                                        GulliverApplicationId.RadioRA2EssentialsInclusive,
																	    GulliverApplicationId.RadioRA2Designer, GulliverApplicationId.MyRoom,
																		GulliverApplicationId.MergedQuantum, GulliverApplicationId.StandaloneQS};
        #endregion


        #region Members

        private GulliverApplicationId application;
        private bool isVital;

        #endregion

        #region Properties
        public abstract List<string> FindVitalErrors(string key, string actualValue);
        public abstract void Fix(string key, string actualValue);

        /// <summary>
        /// Used by AbsoluteValueConfigurationRule to decide whether an empty value is reported.
        /// </summary>
        public bool IsVital
        {
            get
            {
                return isVital;
            }
        }

        #endregion

        #region Helper Functions
        /// <summary>
        /// Matches exactly one application, which is why each key holds a list with one rule per
        /// application.
        /// </summary>
        public bool AppliesFor(GulliverApplicationId currentApplication)
        {
            return application == currentApplication;
        }
        #endregion
    }
}
