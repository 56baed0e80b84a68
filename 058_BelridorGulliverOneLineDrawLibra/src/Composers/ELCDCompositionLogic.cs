/*
 * Chooses the ELCD block from the device's model appearance and the load type of its parent switch
 * leg, and adds a PP_DV block when that switch leg is assigned on DVTV. Both methods read
 * oneLineItem.Parent as an IOneLineSwitchLeg. As a result, the switch leg's LoadType and
 * IsAssignedOnDVTV drive both the block name and the sub-components.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class ELCDCompositionLogic : CompositionLogic
    {
        private const string TELNERIA_ALCR_Block = "TELNERIA-ALCR";
        private const string ELCD_Block = "ELCD_0_10";
        private const string PPDV = "PP_DV";
        private const string TELNERIA_ALCR_D_ECO_Block = "TELNERIA-ALCR-D_Eco";
        private const string TELNERIA_ALCR_D_0_10_Block = "TELNERIA-ALCR-D_0-10";
        private const string TELNERIA_ATS_D_Block = "TELNERIA-ATS-D";
        private const string TELNERIA_ATS_D_3Wire_Block = "TELNERIA-ATS-D-3Wire";

        public ELCDCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        { 
        }

        protected override string GetBaseComponentName()
        {
            IOneLineSwitchLeg parentSwitchLeg = oneLineItem.Parent as IOneLineSwitchLeg;
            IOneLineELCD device = this.oneLineItem.GetObjectOfType<IOneLineELCD>();
            string blockName = string.Empty;
            // ModelAppearanceValue must parse as an ELCD enum value, because Enum.Parse throws
            // ArgumentException otherwise. Values that parse but match no case fall back to
            // TELNERIA-ALCR.
            switch ((Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD)Enum.Parse(typeof(Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD),device.ModelAppearanceValue))
            {
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD.LED:
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD.Incandescent:
                    blockName = ELCDCompositionLogic.TELNERIA_ALCR_Block;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD.FluorescentNonInductive:
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD.Dimming:
                    // The Eco check runs first, so it wins over the zero-to-ten-volt check. A
                    // zero-to-ten-volt load assigned on DVTV gets ELCD_0_10, one not on DVTV gets
                    // TELNERIA-ALCR-D_0-10, and any other load gets TELNERIA-ALCR.
                    if (parentSwitchLeg.LoadType.IsEcoSystem())
                    {
                        blockName = ELCDCompositionLogic.TELNERIA_ALCR_D_ECO_Block;
                    }
                    else if (parentSwitchLeg.LoadType.IsZeroToTenVoltLoad())
                    {
                        blockName = parentSwitchLeg.IsAssignedOnDVTV ? ELCDCompositionLogic.ELCD_Block : ELCDCompositionLogic.TELNERIA_ALCR_D_0_10_Block;
                    }
                    else blockName = ELCDCompositionLogic.TELNERIA_ALCR_Block;
                    break;
                case Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.ELCD.Switching:  
                    // Only a RelayAC_3Wire load selects the 3-wire ATS block; every other
                    // switching load uses TELNERIA-ATS-D.
                    if (parentSwitchLeg.LoadType == LoadType.RelayAC_3Wire)
                    {
                        blockName = ELCDCompositionLogic.TELNERIA_ATS_D_3Wire_Block;
                    }
                    else
                    {
                        blockName = ELCDCompositionLogic.TELNERIA_ATS_D_Block;
                    }
                    break;
                default:
                     blockName = ELCDCompositionLogic.TELNERIA_ALCR_Block;
                    break;
            }
            return blockName;
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            
            IOneLineSwitchLeg parentSwitchLeg = oneLineItem.Parent as IOneLineSwitchLeg;            
            List<ComponentLocation> list = new List<ComponentLocation>();

            // The same IsAssignedOnDVTV flag that can select ELCD_0_10 also adds the PP_DV block
            // at the origin; otherwise the list stays empty.
            if (parentSwitchLeg.IsAssignedOnDVTV)
            {
                ComponentLocation component1 = AddComponent(model, ELCDCompositionLogic.PPDV, new System.Windows.Point(0, 0));
                list.Add(component1);
            }
            return list.AsReadOnly();
        }
    }
}
