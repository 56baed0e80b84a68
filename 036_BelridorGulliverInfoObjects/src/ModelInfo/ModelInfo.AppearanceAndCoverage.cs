/*
 * Part of ModelInfo that creates the lazily loaded appearance-detail reference for the model's
 * appearance family. It also checks a room height against the sensor coverage ranges to decide
 * whether a warning is due. It builds receptacle model numbers by swapping the first two
 * characters of the base number for a prefix chosen by color finish. The height check runs three
 * tests in a fixed order (minimum breach, maximum breach, then the first range by Id that holds
 * the height). It stops at the first test that asks for a warning and reports the height that
 * triggered it.
 */
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.Collections.Generic;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

    /// <summary>
    /// Model Info Class.
    /// </summary>
    public partial class ModelInfo : ModelInfoObjectBase
    {
        /// <summary>
        /// This Method initializes the appearance type infos based on the model appearance
        /// </summary>
        private void InitializeAppearanceTypeInfos()
        {
            // At most one branch runs. An appearance value with no branch leaves every appearance
            // field unassigned. Each branch keys its reference by the appearance enum value
            // converted to uint and passes the family's Fetch method as a delegate rather than
            // calling it.
            if (ModelAppearance is ModelAppearanceType.seeTouchWallButtonKits)
            {
                this.seetouchAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, SeetouchAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), SeetouchAppearanceTypeInfo.Fetch);
                // The seeTouch, Architrave and LargeButtonArchitrave families also get the
                // keypad-to-touch-screen appearance reference, keyed by the same appearance value.
                this.InitializeKeypadToDKPAppearance();
            }
            else if (ModelAppearance is ModelAppearanceType.OblaniaKeypadKits)
            {
                this.oblaniaAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, OblaniaAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), OblaniaAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.MaestroColorChangeKits)
            {
                this.maestroAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, MaestroAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), MaestroAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.PlugInDimmer)
            {
                this.pluginDimmerAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, PluginDimmerAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), Belridor.Gulliver.InfoObjects.ModelInfo.PluginDimmerAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.InLineDevice)
            {
                this.inLineDeviceAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, InLineDeviceAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), Belridor.Gulliver.InfoObjects.ModelInfo.InLineDeviceAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.EuroSeeTouchWallButtonKits)
            {
                this.euroSeetouchAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, EuroSeetouchAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), EuroSeetouchAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.seeTouchTabletopKeypadKits)
            {
                this.tabletopAppearnceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, TabletopAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), TabletopAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.GrafikEyeType)
            {
                this.qsgAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, QSGAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), QSGAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.PicoKits)
            {
                this.picoAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, PicoAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), PicoAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.ArchitraveKeypads)
            {
                this.architraveAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ArchitraveAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), ArchitraveAppearanceTypeInfo.Fetch);
                this.InitializeKeypadToDKPAppearance();
            }
            else if (ModelAppearance is ModelAppearanceType.LargeButtonArchitraveModels)
            {
                this.largeButtonArchitraveAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, LargeButtonArchitraveAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), LargeButtonArchitraveAppearanceTypeInfo.Fetch);
                this.InitializeKeypadToDKPAppearance();
            }
            else if (ModelAppearance is ModelAppearanceType.QSKeySwitches)
            {
                this.qskeySwitchAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, QSKeySwitchAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), QSKeySwitchAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.QSSlider)
            {
                this.qsSliderAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, QSSliderAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), QSSliderAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.PalladiomKits)
            {
                this.palladiomAppearanceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, PalladiomAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), PalladiomAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.PalladiomInternationalKits)
            {
                this.palladiomInternatioalAppearanceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, PalladiomInternationalAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), PalladiomInternationalAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.AlisseKeypads)
            {
                this.alisseKeypadAppearanceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, AlisseKeypadAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), AlisseKeypadAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.DarterDevices)
            {
                this.darterKeypadAppearanceInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, DarterKeypadAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), DarterKeypadAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.ViertiKeypads)
            {
                this.viertiKeypadAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, ViertiKeypadAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), ViertiKeypadAppearanceTypeInfo.Fetch);
            }
            else if (ModelAppearance is ModelAppearanceType.AvienaKeypad)
            {
                this.greatHornedOwlKeypadAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, AvienaKeypadAppearanceTypeInfo>(Convert.ToUInt32(this.modelAppearance), AvienaKeypadAppearanceTypeInfo.Fetch);
            }
        }

        /// <summary>
        /// Only the three keypad branches above call this.
        /// </summary>
        private void InitializeKeypadToDKPAppearance()
        {
            keypadToTouchScreenKeypadAppearanceTypeInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, KeypadToTouchScreenKeypadAppearanceTypeInfo>(Convert.ToUInt32(this.ModelAppearance), KeypadToTouchScreenKeypadAppearanceTypeInfo.Fetch);
        }

        /// <summary>
        /// Runs the same three checks but discards which one fired and the warning height.
        /// </summary>
        public bool IsCoverageWarningRequired(double areaHeight)
        {
            return this.IsCoverageWarningRequired(areaHeight, out _, out _);
        }

        /// <summary>
        /// Is coverage warning required
        /// </summary>
        /// <param name="areaHeight">areaHeight</param>
        /// <returns>return</returns>
        public bool IsCoverageWarningRequired(double areaHeight, out bool isMinHeightBreach, out double warningHeight)
        {
            // The minimum test runs first and alone sets isMinHeightBreach. Because ||
            // short-circuits, a later test runs only when the earlier ones return false, and each
            // sets warningHeight to 0 when it fails. So warningHeight comes from the test that
            // fired, or is 0 when none did. Example: an entry with minimum 2.4 and ShowWarning on
            // minimum breach, with height 2.0, gives true, isMinHeightBreach true and
            // warningHeight 2.4.
            isMinHeightBreach = this.NeedWarningForMinimumHeight(areaHeight, out warningHeight);
            return isMinHeightBreach
                || this.NeedWarningForMaximumHeight(areaHeight, out warningHeight)
                || this.NeedWarningForSuccessHeight(areaHeight, out warningHeight);
        }

        /// <summary>
        /// Need warning for minimum height
        /// </summary>
        /// <param name="areaHeight">areaHeight</param>
        /// <returns>return</returns>
        private bool NeedWarningForMinimumHeight(double areaHeight, out double warningHeight)
        {
            // 0 is what callers get back when no entry triggers a warning.
            warningHeight = 0;
            // See if we need to show minimum height warning
            foreach (CoverageInfo coverageInfo in this.SensorCoverageInfos)
            {
                // A minimum of -1 means no lower bound. Entries are scanned in collection order
                // and the first qualifying one wins. The & test passes whenever ShowWarning is
                // among the behavior flags, even if other flags are set too.
                if (coverageInfo.MinimumHeight > -1
                    && coverageInfo.MinimumHeight > areaHeight
                    && (coverageInfo.MinHeightBreachBehavior & HeightBehavior.ShowWarning) == HeightBehavior.ShowWarning)
                {
                    warningHeight = coverageInfo.MinimumHeight;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Need warning for maximum height
        /// </summary>
        /// <param name="areaHeight">Height entered</param>
        /// <returns>true if warning should be shown</returns>
        private bool NeedWarningForMaximumHeight(double areaHeight, out double warningHeight)
        {
            warningHeight = 0;
            // See if we need to show maximum height warning
            foreach (CoverageInfo coverageInfo in this.SensorCoverageInfos)
            {
                // Mirror of the minimum test: -1 means no upper bound, and a warning needs the
                // maximum to be below the height. Example: maximum 3.0 with height 3.5 gives true
                // and warningHeight 3.0.
                if (coverageInfo.MaximumHeight > -1
                    && coverageInfo.MaximumHeight < areaHeight
                    && (coverageInfo.MaxHeightBreachBehavior & HeightBehavior.ShowWarning) == HeightBehavior.ShowWarning)
                {
                    warningHeight = coverageInfo.MaximumHeight;
                    return true;
                }
            }

            return false;
        }

        private bool NeedWarningForSuccessHeight(double areaHeight, out double warningHeight)
        {
            warningHeight = 0;
            // Sorting a new list leaves the order of SensorCoverageInfos itself unchanged.
            List<CoverageInfo> sortedSensorCoverageInfos = new List<CoverageInfo>(SensorCoverageInfos);
            // Ascending Id order makes the lowest-Id matching range the one chosen when several
            // ranges hold the height.
            sortedSensorCoverageInfos.Sort(delegate (CoverageInfo coverageInfo1, CoverageInfo coverageInfo2) { return coverageInfo1.Id.CompareTo(coverageInfo2.Id); });
            // Each bound matches when it is -1 (open) or holds the height inclusively. A negative
            // bound other than -1 never matches. Example: minimum 2.0, maximum -1 and height 2.5
            // matches; minimum 2.0, maximum 2.4 and height 2.5 does not.
            CoverageInfo selectedCoverageInfo = sortedSensorCoverageInfos.FirstOrDefault(info => (info.MinimumHeight == -1 || (info.MinimumHeight > -1 && info.MinimumHeight <= areaHeight)) && (info.MaximumHeight == -1 || (info.MaximumHeight > -1 && info.MaximumHeight >= areaHeight)));
            // No range holding the height gives null, and so no warning.
            if (selectedCoverageInfo != null && (selectedCoverageInfo.SuccessHeightBehavior & HeightBehavior.ShowWarning) == HeightBehavior.ShowWarning)
            {
                // Reports the maximum when one is set, otherwise the minimum. An entry with both
                // bounds at -1 therefore reports -1.
                warningHeight = selectedCoverageInfo.MaximumHeight != -1 ? selectedCoverageInfo.MaximumHeight : selectedCoverageInfo.MinimumHeight;
                return true;
            }

            return false;
        }

        internal string GetViveReceptacleModelNumber(ColorInfo colorInfo)
        {
            // The first two characters of the base are always replaced, so a base shorter than two
            // characters makes the range slice throw.
            string modelNumberBase = this.BelridorModelNumberBase;
            var colorFinish = GetColorFinish(colorInfo);
            if (colorFinish.Equals(ColorFinish.ArchitecturalMatte))
            {
                modelNumberBase = ModelInfo.ViveReceptacleTextForMatteColorFinish + modelNumberBase[2..];
            }
            else if (colorFinish.Equals(ColorFinish.Gloss))
            {
                modelNumberBase = ModelInfo.ViveReceptacleTextForGlossColorFinish + modelNumberBase[2..];
            }
            else
            {
                // Every finish other than ArchitecturalMatte or Gloss, including any unlisted
                // value, takes the satin prefix.
                modelNumberBase = ModelInfo.ViveReceptacleTextForSatinColorFinish + modelNumberBase[2..];
            }

            // The rewritten base and colorInfo are handed to GetFullBelridorModelNumber to form the
            // full number.
            return this.GetFullBelridorModelNumber(colorInfo, true, modelNumberBase);
        }
    }
}
