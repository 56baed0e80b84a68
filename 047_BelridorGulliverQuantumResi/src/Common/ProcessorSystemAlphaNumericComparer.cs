/*
 * Orders processor systems by name using an alphanumeric string comparer. The single Compare
 * method satisfies both the generic and the non-generic IComparer, so it can be passed wherever
 * either form is expected.
 */
using System.Collections;
using System.Collections.Generic;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Class to get Processor System sorted list using an alphanumeric sort on the name
    /// </summary>
    public class ProcessorSystemAlphaNumericComparer : IComparer<object>, IComparer
    {
        private readonly IComparer<string> alphaNumericStringComparer;

        public ProcessorSystemAlphaNumericComparer()
        {
            this.alphaNumericStringComparer = new AlphaNumericStringComparer();
        }

        /// <summary>
        /// Compares the two Name values when both items are ProcessorSystemModelView. If either
        /// item is null or of another type, it returns 0, so that pair is treated as equal.
        /// </summary>
        public int Compare(object itemX, object itemY)
        {
            var processorSystemX = itemX as ProcessorSystemModelView;
            var processorSystemY = itemY as ProcessorSystemModelView;
            if (processorSystemX != null && processorSystemY != null)
            {
                return this.alphaNumericStringComparer.Compare(processorSystemX.Name, processorSystemY.Name);
            }

            return 0;
        }
    }
}
