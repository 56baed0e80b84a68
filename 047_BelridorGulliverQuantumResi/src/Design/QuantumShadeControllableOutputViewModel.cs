/*
 * Fixes which shade output features this view model offers: fabric selection and top treatment are
 * supported, while power type, side channel, mount type and window count are not.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QuantumShadeControllableOutputViewModel : ShadeControllableOutputViewModel
    {
        #region Properties

        public override bool IsPowerTypeSupported
        {
            get { return false; }
        }

        public override bool IsFabricSelectionSupported 
        {
            get { return true; }
        }
        public override bool IsTopTreatmentSupported
        {
            get { return true; }
        }

        public override bool IsSideChannelSupported
        {
            get { return false; }
        }
        public override Dictionary<PreferenceInfoType, GlobalPreferenceModelView> CustomizeColumnDefineShadesPreferences
        {
            // Returns null, not an empty dictionary, so callers get no customized define-shades
            // column preferences from this class.
            get { return null; }
        }
        #endregion

        #region Methods
        public override bool IsMountTypeSupported { get { return false; } }
        public override bool IsWindowCountSupported { get { return false; } }
        #endregion
    }
}
