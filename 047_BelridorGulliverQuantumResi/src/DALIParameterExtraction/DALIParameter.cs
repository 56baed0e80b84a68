/*
 * Describes one ballast setting that an installer can select for reading. It holds the name shown
 * in the UI, the ballast command to issue and how the value is written to the export. The name,
 * command and value type are fixed at construction. The selection flag is the only mutable part,
 * and it notifies bound views when it changes. A new instance starts unselected, and unless a
 * value type is given it is treated as hexadecimal.
 */
namespace Belridor.Gulliver.QuantumResi.DALIParameterExtraction
{
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.UIFramework;

    /// <summary>
    /// A class holds DALI Parameters to extract
    /// </summary>
    public class DALIParameter : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Starts at the bool default of false, so a new parameter is not selected until the setter
        /// is called.
        /// </summary>
        private bool extractParameterValue;

        /// <summary>
        /// The three identity fields are readonly, so a parameter's name, command and value type
        /// cannot change after construction.
        /// </summary>
        private readonly BallastCommandType ballastCommandType;
        private readonly string parameterName;
        private readonly ParameterValueTypes parameterValueType;

        /// <summary>
        /// Gets the BallastCommandType
        /// </summary>
        public BallastCommandType BallastCommandType => ballastCommandType;

        /// <summary>
        /// Gets the ParameterName
        /// </summary>
        public string ParameterName => parameterName;

        /// <summary>
        /// Gets or sets a bool determining whether to extract the parameter value or not
        /// </summary>
        public bool ExtractParameterValue
        {
            get
            {
                return this.extractParameterValue;
            }

            set
            {
                // The comparison means that writing back the current value raises no notification,
                // so a two-way binding does not trigger extra refreshes.
                if (this.extractParameterValue != value)
                {
                    this.extractParameterValue = value;
                    // Using nameof keeps the notified name in step with the property if the
                    // property is renamed.
                    OnPropertyChanged(nameof(ExtractParameterValue));
                }
            }
        }

        /// <summary>
        /// Gets the ParameterValueType
        /// </summary>
        public ParameterValueTypes ParameterValueType => parameterValueType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DALIParameter"/> class.
        /// </summary>
        /// <param name="parameterName">how the parameter name should appear in UI</param>
        /// <param name="ballastCommandType">which command to be issued on ballast</param>
        /// <param name="parameterValueType">how the value should appear in csv</param>
        public DALIParameter(string parameterName, BallastCommandType ballastCommandType, ParameterValueTypes parameterValueType)
        {
            this.parameterName = parameterName;
            this.ballastCommandType = ballastCommandType;
            // ParameterValueTypes is the same type that FetchedBallastInfo.AddData checks when it
            // decides whether to rewrite a reading as hex text.
            this.parameterValueType = parameterValueType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DALIParameter"/> class.
        /// </summary>
        /// <param name="parameterName">how the parameter name should appear in UI</param>
        /// <param name="ballastCommandType">which command to be issued on ballast</param>
        public DALIParameter(string parameterName, BallastCommandType ballastCommandType)
            : this(parameterName, ballastCommandType, ParameterValueTypes.Hexadecimal)
        {
        }
    }
}
