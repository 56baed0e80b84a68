/*
 * Stands in for the cloud flag service in tests by routing flag queries through a Moq mock whose
 * answers each test configures. Setup creates the mocks; until it runs, IsFeatureFlagEnabled falls
 * back to each flag's default value and the other mock-backed methods throw. Register keeps a list
 * of flags that EnableFlags and DisableFlags switch together. SetFeatureFlagStatus,
 * SetFeatureFlagValue and SetFeatureFlagStringValue adjust single flags, and a later setup for the
 * same flag replaces an earlier one. System properties live in a plain dictionary that is separate
 * from the mocks.
 */
using Moq;

namespace Belridor.Gulliver.FeatureFlagServiceProvider
{
    public class MockFeatureFlagService : IFeatureFlagService
    {
        private Mock<IFeatureFlagService> moqService;
        private Mock<IFeatureFlagOverrideService> moqOverrideService;
        private IList<FeatureFlagType> featureFlagTypes; //used for enable and disable flags each listed FFT
        private bool isDisposed;
        /// <summary>
        /// Exposed through SytemPropertiesDictionary, so entries a caller adds there are also seen
        /// by GetProperty.
        /// </summary>
        private readonly Dictionary<SystemPropertyType, object> sytemPropertiesDictionary = new Dictionary<SystemPropertyType, object>();

        public Mock<IFeatureFlagService> MoqService => moqService;

        public Mock<IFeatureFlagOverrideService> MoqOverrideService => moqOverrideService;

        public Dictionary<SystemPropertyType,object> SytemPropertiesDictionary => sytemPropertiesDictionary;

        #region IFeatureFlagService Members

        /// <summary>
        /// The arguments are ignored, and each call replaces both mocks, which discards every flag
        /// and override setup made before it.
        /// </summary>
        public void Setup(string environmentKey
                        , string appSemanticVersion = null
                        , string appDataLocation = null)
        {
            moqService = new Mock<IFeatureFlagService>();
            moqOverrideService = new Mock<IFeatureFlagOverrideService>();
        }

        /// <summary>
        /// Register given list of feature flag types
        /// </summary>
        /// <param name="featureFlagTypes"></param>
        public void Register(IList<FeatureFlagType> featureFlagTypes)
        {
            // EnableFlags and DisableFlags loop over this list, so Register must supply one before
            // either of them is called.
            this.featureFlagTypes = featureFlagTypes;
            // Before Setup there is no mock to configure, so the list is only kept; after Setup,
            // every listed flag starts disabled.
            if (moqService != null)
            {
                DisableFlags();
            }
        }

        /// <summary>
        /// Get override service
        /// </summary>
        /// <returns></returns>
        public IFeatureFlagOverrideService GetOverrideService()
        {
            // Setup, ResetOverrideService or LoadSavedOverrides must have run first, because the
            // field stays null until one of them assigns it.
            return moqOverrideService.Object;
        }

        public void ResetOverrideService(string appDataLocation = null)
        {
            // An override object obtained earlier is no longer the one GetOverrideService returns
            // after this replacement.
            moqOverrideService = new Mock<IFeatureFlagOverrideService>();
        }

        /// <summary>
        /// Load saved overrides
        /// </summary>
        /// <param name="appDataLocation">Path where settings to be saved, should pass blank if use default</param>
        public void LoadSavedOverrides(string appDataLocation = null)
        {
            // Nothing is read from appDataLocation; this starts a fresh override mock, just as
            // ResetOverrideService does.
            moqOverrideService = new Mock<IFeatureFlagOverrideService>();
        }

        /// <summary>
        /// Set property using string
        /// </summary>
        /// <param name="type">Property type</param>
        /// <param name="value">value to be saved, it should be proper value as per property</param>
        public void SetProperty(SystemPropertyType type, object value)
        {
            sytemPropertiesDictionary[type] = value;
        }

        /// <summary>
        /// Get saved property value as string
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public object GetProperty(SystemPropertyType type)
        {
            // A missing key and a stored null value both come back as null.
            if (!sytemPropertiesDictionary.ContainsKey(type))
            {
                return null;
            }

            return sytemPropertiesDictionary[type];
        }

        public bool IsFeatureFlagEnabled(FeatureFlagType featureFlagType)
        {
            var enabled = false;
            if (moqService == null)
            {
                // Resolve from the flag's default value when Setup has not been called.
                switch (featureFlagType.GetDefaultValue())
                {
                    // A bool default is used as it is; a string default counts as enabled when
                    // HasValue accepts it; a null default or one of any other type matches neither
                    // case and leaves the flag disabled.
                    case bool value:
                        enabled = value;
                        break;
                    case string value:
                        enabled = value.HasValue();
                        break;
                }
            }
            else
            {
                // A loose Moq mock returns false for any flag that has no setup, so flags that
                // were never configured read as disabled.
                enabled = moqService.Object.IsFeatureFlagEnabled(featureFlagType);
            }

            return enabled;
        }

        /// <summary>
        /// Get the string value of a feature flag.
        /// </summary>
        /// <param name="featureFlagType"></param>
        /// <returns>Flag's string value, or <c>null</c> if the mock service has no value configured.</returns>
        public string GetFeatureFlagStringValue(FeatureFlagType featureFlagType)
        {
            this.HandleServiceInitializeError();

            return this.moqService.Object.GetFeatureFlagStringValue(featureFlagType);
        }

        /// <summary>
        /// Set the string value of a feature flag.
        /// </summary>
        /// <param name="featureFlagType"></param>
        /// <param name="value"></param>
        public void SetFeatureFlagStringValue(FeatureFlagType featureFlagType, string value)
        {
            this.HandleServiceInitializeError();

            this.moqService.Setup(x => x.GetFeatureFlagStringValue(featureFlagType)).Returns(value);
            // This keeps the enabled state in step with the value: a value HasValue accepts
            // enables the flag, and one it rejects disables it. Either way it replaces any earlier
            // EnableFlags or SetFeatureFlagStatus setup for that flag.
            if (value.HasValue())
                this.moqService.Setup(x => x.IsFeatureFlagEnabled(featureFlagType)).Returns(true);
            else
                this.moqService.Setup(x => x.IsFeatureFlagEnabled(featureFlagType)).Returns(false);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // The isDisposed flag makes repeat calls do nothing. The mocked Dispose has no
                // effect unless a test set one up, and disposal does not stop later calls on this
                // object.
                if (disposing && moqService != null)
                {
                    moqService.Object.Dispose();
                }

                isDisposed = true;
            }
        }
        #endregion

        public void EnableFlags()
        {
            this.HandleServiceInitializeError();

            foreach (var featureFlagType in featureFlagTypes)
            {
                moqService.Setup(x => x.IsFeatureFlagEnabled(featureFlagType)).Returns(true);
            }
        }

        public void DisableFlags() 
        {
            this.HandleServiceInitializeError();

            foreach (var featureFlagType in featureFlagTypes)
            {
                moqService.Setup(x => x.IsFeatureFlagEnabled(featureFlagType)).Returns(false);
            }
        }

        public void SetFeatureFlagStatus(FeatureFlagType featureFlagType, bool status)
        {
            this.HandleServiceInitializeError();

            this.moqService.Setup(x => x.IsFeatureFlagEnabled(featureFlagType)).Returns(status);
        }

        /// <summary>
        /// Unlike SetFeatureFlagStringValue, this changes only the returned string and leaves the
        /// flag's enabled state as it was.
        /// </summary>
        public void SetFeatureFlagValue(FeatureFlagType featureFlagType, string value) 
        {
            this.HandleServiceInitializeError();

            this.moqService.Setup(x => x.GetFeatureFlagStringValue(featureFlagType)).Returns(value);
        }

        private void HandleServiceInitializeError() 
        {
            if(moqService == null)
            {
                // Every mock-backed method raises this before Setup, so callers get this exception
                // instead of a NullReferenceException from the null mock.
                throw new TypeLoadException("MockService is not initialized, Call 'Setup' method");
            }
        }
    }
}
