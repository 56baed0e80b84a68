/*
 * Immutable record of a scene selection: the scene number plus the OriginatorFeature that asked
 * for it. It is marked serializable and compared by value in Equals.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// contais selected scenenumber as well as the origin of request.
    /// </summary>
    [Serializable]
    public class SelectSceneInfo
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectSceneInfo(ushort sceneNumber, OriginatorFeature originatorFeature)
        {
            // The constructor takes a plain ushort, so SceneNumber is never null for an instance
            // built here, even though the field and the property are nullable.
            this.sceneNumber = sceneNumber;
            this.originatorFeature = originatorFeature;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Scene number
        /// </summary>
        public ushort? SceneNumber
        {
            get
            { return this.sceneNumber; }
        }

        /// <summary>
        /// Origin of the select scene
        /// </summary>
        public OriginatorFeature OriginatorFeature
        {
            get
            { return this.originatorFeature; }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// scene number
        /// </summary>
        private ushort? sceneNumber;

        /// <summary>
        /// Origin of the request
        /// </summary>
        private OriginatorFeature originatorFeature;
        #endregion

        #region Public methods
        /// <summary>
        /// Equality test
        /// </summary>
        /// <param name="obj">object to compare with current object</param>
        /// <returns>result of comparison</returns>
        public override bool Equals(object obj)
        {
            // Anything that is not a SelectSceneInfo, including null, gives false. Scene numbers
            // are compared as nullable ints, so 5 equals 5. The originator must also match, so
            // scene 5 requested by two different OriginatorFeature values is unequal.
            SelectSceneInfo other = obj as SelectSceneInfo;

            // Sanity check
            if(null == other)
            {
                return false;
            }

            // Compare whatever count on scene number and originator feature for result
            return ((int?)this.SceneNumber == (int?)other.SceneNumber) && (this.OriginatorFeature == other.OriginatorFeature);
        }

        /// <summary>
        /// Hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return this.sceneNumber.GetHashCode() ^ this.originatorFeature.GetHashCode();
        }
        #endregion
    }
}
