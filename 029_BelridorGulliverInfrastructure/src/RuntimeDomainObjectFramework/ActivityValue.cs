/*
 * Holds one activity's identifier together with its parameters, each stored at most once under the
 * integer value of its parameter type. Callers add parameters, then either test with
 * ContainsParameter before reading or read directly and handle the exception thrown for an absent
 * one.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using CoreException = Belridor.Gulliver.Infrastructure.ExceptionFramework;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    public class ActivityValue
    {
        #region Member Variables
        private ActivityIdentifier activityIdentifier;
        /// <summary>
        /// Keyed by the int cast of ParameterTypeInActivityParametersDictionary rather than by the
        /// enum itself; it is assigned only in the constructor, so it is never null.
        /// </summary>
        private Dictionary<int, object> parametersAndValues;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ActivityValue class with the specified ActivityIdentifier
        /// </summary>
        /// <param name="activityIdentifier">The ActivityIdentifier</param>
        public ActivityValue(ActivityIdentifier activityIdentifier)
        {
            this.activityIdentifier = activityIdentifier;
            this.parametersAndValues = new Dictionary<int, object>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets and sets the activity identifier
        /// </summary>
        public ActivityIdentifier ActivityIdentifier
        {
            get
            {
                return activityIdentifier;
            }
            set
            {
                if (activityIdentifier != value)
                {
                    activityIdentifier = value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the activity parameters
        /// </summary>
        /// <param name="parameterType"></param>
        /// <param name="parameterValue"></param>
        public void AddParameters(ParameterTypeInActivityParametersDictionary parameterType, object parameterValue)
        {
            var parameterTypeUnderlyingType = (int)parameterType;
            // A second value for the same parameter type is rejected with
            // BelridorInvalidArgumentException instead of overwriting the first; a null value is
            // accepted.
            if (this.parametersAndValues.ContainsKey(parameterTypeUnderlyingType) == false)
            {
                this.parametersAndValues.Add(parameterTypeUnderlyingType, parameterValue);
            }
            else
            {
                throw new CoreException.BelridorInvalidArgumentException(I18NStringKey.DuplicateActivityParameter);
            }
        }

        public bool ContainsParameter(ParameterTypeInActivityParametersDictionary parameterType)
        {
            return this.parametersAndValues.ContainsKey((int)parameterType);
        }

        /// <summary>
        /// Returns the values of the parameter defined by the <see cref="ParameterTypeInActivityParametersDictionary"/>.
        /// </summary>
        /// <param name="parameterType"></param>
        /// <returns></returns>
        public object GetParameterValue(ParameterTypeInActivityParametersDictionary parameterType)
        {
            // Any failure in the lookup, in practice a missing key, is replaced by a
            // BelridorException with the DoesnotContainSpecifiedParameter key, and the original
            // exception is dropped.
            try
            {
                return this.parametersAndValues[(int)parameterType];
            }
            catch
            {
                throw new CoreException.BelridorException(I18NStringKey.DoesnotContainSpecifiedParameter);
            }
        }

        #endregion
    }
}
