/*
 * Counts occurrences as an unsigned 32-bit value registered under a category and name. Callers
 * increment through Increment or the ++ operator, which both change the same object. Reset sets
 * the count to zero whatever starting value was given at construction. ToString formats the
 * category, name and count through a localized string.
 */
using System;

using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.Diagnostics
{
    /// <summary>
    /// This class is used to track counts and provides hooks for connecting into the file I/O and performance counter classes.
    /// </summary>
    [Serializable]
    public class IncidentCounter : DiagnosticDatumBase
    {
        /// <summary>
        /// This constructor initializes values of the IncidentCounter class.
        /// </summary>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <param name="initialValue">The default value that incident counter is set to initially.</param>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        public IncidentCounter(string category, string name, uint initialValue)
            : base(category, name)
        {
            // The initial value applies only until the first Reset, which always goes to 0.
            this.Count = initialValue;
        }

        /// <summary>
        /// This constructor initializes the object to a value of 0.
        /// </summary>
        /// <param name="category">The category the diagnostic datum belongs to.</param>
        /// <param name="name">The name of the diagnostic datum ( must be unique within the containing category ).</param>
        /// <exception cref="ArgumentNullException">Thrown when category is empty or null, or when name is empty or null.</exception>
        /// <exception cref="ArgumentException">Thrown if category contains a | symbol, or if name contains a | symbol.</exception>
        public IncidentCounter(string category, string name)
            : this(category, name, 0)
        {
        }

        /// <summary>
        /// The count value.
        /// </summary>
        public uint Count
        {
            get
            {
                return count;
            }
            private set
            {
                count = value;
            }
        }

        /// <summary>
        /// Increments the count value.
        /// </summary>
        public void Increment()
        {
            // In the default unchecked context, incrementing past uint.MaxValue (4294967295) wraps
            // to 0.
            ++Count;
        }

        public override DiagnosticDatumType DiagnosticDatumType
        {
            get
            {
                // Base class Key uses this value, so keys read IncidentCounter|category|name.
                return DiagnosticDatumType.IncidentCounter;
            }
        }

        /// <summary>
        /// Increments the count value.
        /// </summary>
        /// <param name="incidentCounter">The counter to increment.</param>
        public static IncidentCounter operator ++(IncidentCounter incidentCounter)
        {
            // The operator changes and returns the same instance. With counter++, the expression
            // value and the variable both refer to the already incremented object. A null operand
            // throws from Increment.
            incidentCounter.Increment();
            return incidentCounter;
        }

        /// <summary>
        /// An implementation of resetting the count value of the incident counter.
        /// </summary>
        public override void Reset()
        {
            // The count goes to 0 even if the counter was built with another initial value.
            Count = 0;
        }

        /// <summary>
        /// Provides a readable representation for debugging.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The localized format must take the category, name and count in this order.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INCIDENT_COUNTER_FORMAT, Category, Name, Count);
        }

        private uint count;
    }
}
