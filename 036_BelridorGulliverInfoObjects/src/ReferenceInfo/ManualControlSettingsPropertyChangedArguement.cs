/*
 * Pairs a property name with a value in two public, writable fields, both set by the constructor
 * with no checks.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ManualControlSettingsPropertyChangedArguement
    {
        #region Public Fields

        public string PropertyName;

        public object Propertyvalue;

        #endregion Public Fields

        #region Public Constructors

        public ManualControlSettingsPropertyChangedArguement(string propertyName, object propertyValue)
        {
            PropertyName = propertyName;
            Propertyvalue = propertyValue;
        }

        #endregion Public Constructors
    }
}
