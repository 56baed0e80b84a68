/*
 * Holds a verification result: a VerificationState and two LightLevelState values, the level
 * actually reported and the level expected. All three are fixed by the constructor and exposed
 * only through getters, so an instance never changes after it is built.
 */
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// This class holds the custom data for the Verification state event which is raised by the QSM. for an area entering in to the Priority 
    /// Override state. This class holds
    /// 1. Verification State
    /// 2. Actual Expected light level.
    /// 3. Expected light level
    /// </summary>
    public class VerificationStateInfo
    {
        #region private variables
        /// <summary>
        /// Set only in the constructor; no member of this class writes them afterwards.
        /// </summary>
        private VerificationState verificationState;
        private LightLevelState actualLevel;
        private LightLevelState expectedLevel;
        #endregion

        #region Public Constructors
        /// <summary>
        /// This constructor takes the verification state, actual level and expected level as a parameter 
        /// from the QSM and initializes the local variable
        /// </summary>
        /// <param name="state"></param>
        /// <param name="actual"></param>
        /// <param name="expected"></param>
        public VerificationStateInfo(VerificationState state, LightLevelState actual, LightLevelState expected)
        {
            // Arguments are stored as given, with no validation, so consumers receive exactly what
            // the event source passed in.
            verificationState = state;
            actualLevel = actual;
            expectedLevel = expected;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This property let us know the if the the light level reported by the area set are within tolarence,
        /// outside tolarence but not verifiable and outside tolarence and verifiable
        /// </summary>
        public VerificationState VerificationState
        {
            get
            {
                return verificationState;
            }
        }

        /// <summary>
        /// This property lets us know the actual on and off levels of the area set undergoing verification
        /// </summary>
        public LightLevelState ActualLevel
        {
            // ActualLevel and ExpectedLevel are returned as stored; comparing them is left to the
            // consumer.
            get
            {
                return actualLevel;
            }
        }

        /// <summary>
        /// This property lets us know the expected on and off level of the area set undergoing verification
        /// </summary>
        public LightLevelState ExpectedLevel
        {
            get
            {
                return expectedLevel;
            }
        }
        #endregion
    }
}
