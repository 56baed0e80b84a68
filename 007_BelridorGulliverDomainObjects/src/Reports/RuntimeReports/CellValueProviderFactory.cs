/*
 * Wraps either a string or a colour display result in an ICellValueProvider, so report cells can
 * be filled through one interface; the factory picks the provider by overload. A string provider
 * returns its string from GetValue, is equal to another string provider when
 * ReportUtilities.AreEqual accepts both held values, and hashes by its string.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    #region CellValueProviderFactory
    public static class CellValueProviderFactory
    {
        public static ICellValueProvider CreateProvider(string value)
        {
            return new CellStringValueProvider(value);
        }

        public static ICellValueProvider CreateProvider(IColorDisplayValueResult value)
        {
            return new CellColorValueProvider(value);
        }
    }
    #endregion

    #region CellStringValueProvider
    public class CellStringValueProvider : ICellValueProvider
   {
        private readonly string cellValue;

        /// <summary>
        /// The constructor is internal, so code outside this assembly gets instances only through
        /// CellValueProviderFactory.
        /// </summary>
        internal CellStringValueProvider(string value)
        {
            this.cellValue = value;
        }

        public object GetValue()
        {
            return cellValue;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a CellStringValueProvider, including null, compares unequal.
            CellStringValueProvider other = obj as CellStringValueProvider;
            if (other == null)
            {
                return false;
            }

            return ReportUtilities.AreEqual(cellValue, other.GetValue());
        }

        public override int GetHashCode()
        {
            return cellValue == null ? 0 : cellValue.GetHashCode();
        }
   }
   #endregion
}
