/*
 * Turns a drapery shade leg into the key/value selections of a ShadeValidationInput for product
 * Drapery. Control and ProductDetails are fixed. The other keys are mapped from the leg's shade
 * type, fullness, draw side, operator side and first width.
 */
using Belridor.Common.DTO;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    internal class DraperyShadeValidationInputProvider : IShadeValidationInputProvider
    {
        public ShadeValidationInput GetShadeValidationInput(ShadeSwitchLeg shadeSwitchLeg)
        {
            ShadeValidationInput shadeValidationInput = new ShadeValidationInput();
            shadeValidationInput.Product = "Drapery";
            shadeValidationInput.Selections = new Dictionary<string, string>();
            shadeValidationInput.Selections.Add("Control", "QS");
            shadeValidationInput.Selections.Add("ProductDetails", "ALENA");
            shadeValidationInput.Selections.Add("OperatorPosition", shadeSwitchLeg.OperatorSideType.GetValueForShadeValidation());
            // Only the first window width is sent; the leg must have at least one width or the
            // indexing throws.
            shadeValidationInput.Selections.Add("Width", shadeSwitchLeg.WindowWidths[0].ToString());
            // Each key is added once, since Dictionary.Add throws on a repeated key. Unmapped enum
            // values below become empty strings rather than failing.
            shadeValidationInput.Selections.Add("Pleat", GetPleatValue(shadeSwitchLeg.ShadeType));
            shadeValidationInput.Selections.Add("Fullness", GetFullnessValue(shadeSwitchLeg.Fullness));
            shadeValidationInput.Selections.Add("DrawDirection", GetDrawDirectionValue(shadeSwitchLeg.DrawSide));
            return shadeValidationInput;
        }

        /// <summary>
        /// Only the two shade types below have pleat codes. BelridorLimarisDraperyMotor, which the
        /// factory also routes here, gets an empty string.
        /// </summary>
        private string GetPleatValue(ShadeType shadeType)
        {
            switch (shadeType)
            {
                case ShadeType.BelridorDrapery:
                    return "PP";
                case ShadeType.BelridorSingleDrapery:
                    return "RF";
            }
            return string.Empty;
        }

        /// <summary>
        /// Six fullness values map to fixed codes; any other value yields an empty string.
        /// </summary>
        private string GetFullnessValue(ShadeFullness shadeFullness)
        {
            switch (shadeFullness)
            {
                case ShadeFullness.Fluffy:
                    return "80";
                case ShadeFullness.IntermediateDesign:
                    return "100";
                case ShadeFullness.Glamorous:
                    return "120";
                case ShadeFullness.Low:
                    return "2X";
                case ShadeFullness.Medium:
                    return "25X";
                case ShadeFullness.High:
                    return "3X";
            }
            return string.Empty;
        }

        /// <summary>
        /// None maps to its own code, so only values outside these three cases give an empty
        /// string.
        /// </summary>
        private string GetDrawDirectionValue(ShadeDrawSide drawSide)
        {
            switch (drawSide)
            {
                case ShadeDrawSide.None:
                    return "CD";
                case ShadeDrawSide.Left:
                    return "LD";
                case ShadeDrawSide.Right:
                    return "RD";
            }
            return string.Empty;
        }

    }
}
