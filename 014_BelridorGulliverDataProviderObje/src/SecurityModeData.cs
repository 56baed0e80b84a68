/*
 * Extends SequenceData with the two fields specific to a security mode sequence: its startup
 * sequence state and a startup step ID that is 0 for every sequence. The base class gets the same
 * domain object, and this class also keeps it typed as a SecurityModeSequence.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Wrapper on the security mode seq and contain all the mapped properties 
    /// </summary>
    public class SecurityModeData : SequenceData
    {
        #region | Private Members  |

        private SecurityModeSequence securityModeSequence;

        #endregion | Private Members  |

        /// <summary>
        /// Security mode data constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public SecurityModeData(IDomainObject domainObject) : base(domainObject)
        {
            // Null for anything that is not a SecurityModeSequence, making SequenceStateStartup
            // throw; StartupStepID does not depend on it.
            this.securityModeSequence = domainObject as SecurityModeSequence;
        }

        /// <summary>
        /// Security mode sequence state startup
        /// </summary>
        public long SequenceStateStartup
        {
            get
            {
                // Copies StartupSequenceState unchanged, widened to long.
                return securityModeSequence.StartupSequenceState;
            }
        }

        /// <summary>
        /// Security mode startup step ID
        /// </summary>
        public long StartupStepID
        {
            get
            {
                // Returns 0 for every security mode; the sequence is not read.
                return 0;
            }
        }

        #region | Dispose  |

        /// <summary>
        /// Dispose all occupied resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Clears only this class's own reference, then hands on to SequenceData.Dispose so the
            // base can release its own state.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Dispose all managed resources.
                    securityModeSequence = null;
                }

                // Call dispose of base class.
                base.Dispose(disposing);
            }
        }

        #endregion | Dispose  |

    }
}
