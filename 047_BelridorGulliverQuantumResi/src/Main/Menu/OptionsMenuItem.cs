/*
 * Declares the Options menu with one entry. That entry's command comes from OptionsMenuHandler,
 * which opens the load boost percentage dialog.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.QuantumResi.Main.Menu
{
    public class OptionsMenuItem : MenuItem
    {
        #region constructors

        private OptionsMenuItem()
        {
            
        }

        private OptionsMenuItem(MenuItem parent, System.Windows.Input.ICommand command)
            : base(parent, command)
        {        
        }

        #endregion

        #region properties
        
        [I18NName(15982)]
        public static readonly MenuItem Options = new OptionsMenuItem();
        
        /// <summary>
        /// Initializing this field reads OptionsMenuHandler.Instance. The handler later refreshes
        /// this item's Command, so both sides rely on this entry holding the handler's command.
        /// </summary>
        [I18NName(12793)]
        public static readonly MenuItem LoadBoostPercentage = new OptionsMenuItem(Options, OptionsMenuHandler.Instance.ShowLoadBoostPercentageCommand);
        
        #endregion

        protected override System.Collections.Generic.ICollection<MenuItem> GetDeclaredValues()
        {
            return Infrastructure.Utilities.TypeSafeEnum.GetValuesForCurrentProduct<OptionsMenuItem, MenuItem>();
        }
    }
}
