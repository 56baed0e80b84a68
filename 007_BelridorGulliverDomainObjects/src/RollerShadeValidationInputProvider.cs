/*
 * Turns a roller shade leg into selections for product Roller2. These are a control code from the
 * shade type, the upper-cased fabric model, height, drive side, top treatment, a drive code and a
 * JSON array of widths.
 */
using Belridor.Common.DTO;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    internal class RollerShadeValidationInputProvider : IShadeValidationInputProvider
    {
        public ShadeValidationInput GetShadeValidationInput(ShadeSwitchLeg shadeSwitchLeg)
        {
            ShadeValidationInput shadeValidationInput = new ShadeValidationInput()
            {
                Product = "Roller2",
                Selections = new Dictionary<string, string>()
            };
            shadeValidationInput.Selections.Add("Control", GetControlValue(shadeSwitchLeg.ShadeType));
            // ToUpper is called directly, so the leg must have a non-null fabric model number.
            shadeValidationInput.Selections.Add("Fabric", shadeSwitchLeg.FabricModelNumber.ToUpper());
            shadeValidationInput.Selections.Add("Height", shadeSwitchLeg.WindowHeight.ToString());
            shadeValidationInput.Selections.Add("DriveSide", shadeSwitchLeg.OperatorSideType.GetValueForShadeValidation());
            shadeValidationInput.Selections.Add("TopTreatment", GetTopTreatmentValue(shadeSwitchLeg.TopTreatment));
            shadeValidationInput.Selections.Add("Drive", GetDriveValue(shadeSwitchLeg));
            // Widths are padded with zeros to six entries before serializing, so two widths w1, w2
            // become [w1,w2,0,0,0,0]. Lists longer than six are sent unchanged.
            var width = shadeSwitchLeg.WindowWidths.ToList();
            while (width.Count < 6)
                width.Add(0);
            shadeValidationInput.Selections.Add("Width", JsonConvert.SerializeObject(width));
            return shadeValidationInput;
        }

        /// <summary>
        /// The operator type takes precedence: a known operator gives its code whatever the wiring,
        /// so a wireless shade with a Pronet operator yields S100. Only other operators fall
        /// through to a code based on communication type. Anything still unmatched gives an empty
        /// string.
        /// </summary>
        private string GetDriveValue(ShadeSwitchLeg shade)
        {
            switch (shade.ShadeOperator)
            {
                case ShadeOperatorType.Pronet:
                    return "S100";
                case ShadeOperatorType.TigerOperatorClass2:
                    return "S150";
                case ShadeOperatorType.TigerOperatorClass3:
                    return "S300";
                case ShadeOperatorType.QSBridge:
                    return "S64";
                default:
                    switch (shade.ShadeCommunicationType)
                    {
                        case ShadeCommunicationType.Wireless:
                            return "WIR";
                        case ShadeCommunicationType.Manual:
                            return "Manual";
                        case ShadeCommunicationType.WiredHigh:
                            return "WIRL";
                    }
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Five top treatments have codes; any other value yields an empty string.
        /// </summary>
        private string GetTopTreatmentValue(TopTreatment topTreatment)
        {
            switch (topTreatment)
            {
                case TopTreatment.Headrail:
                    return "FAS";
                case TopTreatment.FasciaRoundedBrackets:
                    return "FASTBC";
                case TopTreatment.PocketRoundedAluminiumBracket:
                    return "POC";
                case TopTreatment.TubularRoundedBrackets:
                    return "TBC";
                case TopTreatment.Standard:
                    return "N";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only the two roller types the factory routes here have control codes; other shade types
        /// give an empty string.
        /// </summary>
        private string GetControlValue(ShadeType shadeType)
        {
            switch (shadeType)
            {
                case ShadeType.ClearconnectRoller:
                    return "QSW";
                case ShadeType.ClearconnectRstRoller:
                    return "CS";
            }
            return string.Empty;
        }
    }
}
