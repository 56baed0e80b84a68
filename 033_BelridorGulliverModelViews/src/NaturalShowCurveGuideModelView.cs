/*
 * Exposes one natural show's curve guide, which holds the colour-temperature, intensity and
 * vibrancy limits for the whole project, an area or a colour zone, so the view can bind to it.
 * Most properties read and write the wrapped NaturalShowCurveGuide directly. The two CCT ends are
 * also held as ColorModel objects, which InitializeMyself builds from MaxCCT and MinCCT. Edits in
 * either ColorModel flow through the change handlers back into MaxCCT or MinCCT. A rejected value
 * is written back into the ColorModel before the exception propagates. A zone's ControlType change
 * refreshes SupportsVibrancy, and Unload must run to detach every handler hooked during
 * initialization.
 */
using System;
using System.ComponentModel;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents the NaturalShowCurveGuide View
    /// </summary>
    public class NaturalShowCurveGuideModelView : DomainObjectModelViewBase, IParentModelViewType<NaturalShowModelView, NaturalShow>
    {
        /// <summary>
        /// Both ColorModel fields are created in InitializeMyself and cleared by Unload, so they
        /// are null before initialization and after unloading.
        /// </summary>
        private ColorModel highEndColorModel;
        private ColorModel lowEndColorModel;
        /// <summary>
        /// Set only when the assigned object is a Zone, and disposing it unhooks
        /// ZonePropertyChanged. For areas it stays null, which the null-conditional Dispose in
        /// Unload covers.
        /// </summary>
        private IDisposable zoneCleanup;

        #region Properties

        internal NaturalShowCurveGuide NaturalShowCurveGuide => (NaturalShowCurveGuide)DomainObject;

        /// <summary>
        /// Gets the display string of the assigned object.
        /// </summary>
        public string AssignableObjectDisplayString
        {
            get
            {
                string displayString = string.Empty;
                // A root area stands for the whole project, so the localized project label is
                // shown instead of an area path.
                if (IsCurveGuideForProject)
                {
                    displayString = VisualIdManager.GetManager().GetString(I18NStringKey.Project);
                }
                else
                {
                    displayString = AssignableObjectModelView.FullPathWithoutRootArea;
                }

                return displayString;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this curve guide applies to the whole project.
        /// </summary>
        public bool IsCurveGuideForProject
        {
            // Only a root area counts; a non-root area or a colour zone gives false.
            get { return AssignableObjectModelView is AreaModelView && ((AreaModelView)AssignableObjectModelView).IsRoot; }
        }

        /// <summary>
        /// Gets the model view of the assigned object.
        /// </summary>
        public AssignableObjectModelViewBase AssignableObjectModelView
        {
            get
            {
                // The model view is looked up in ModelViewCache on every read rather than stored
                // here.
                switch (NaturalShowCurveGuide.AssignableObject.ObjectType)
                {
                    case ObjectType.Area:
                        return ModelViewCache.GetModelView<AreaModelView>((Area)NaturalShowCurveGuide.AssignableObject);
                    case ObjectType.ChromaZone:
                        return ModelViewCache.GetModelView<ChromaZoneModelView>((ChromaZone)NaturalShowCurveGuide.AssignableObject);
                    default:
                        // Only Area and ChromaZone are mapped. Any other object type throws here,
                        // and so do the properties that read this one, such as
                        // AssignableObjectDisplayString, IsCurveGuideForProject and
                        // SupportsVibrancy.
                        throw new NotSupportedException();
                }
            }
        }

        public uint? MinIntensity
        {
            get => NaturalShowCurveGuide.MinIntensity;
            set
            {
                // The domain value is written only when it differs, and this setter raises no
                // notification itself.
                if (NaturalShowCurveGuide.MinIntensity != value)
                {
                    NaturalShowCurveGuide.MinIntensity = value;
                }
            }
        }

        public uint? MaxIntensity
        {
            get => NaturalShowCurveGuide.MaxIntensity;
            set
            {
                if (NaturalShowCurveGuide.MaxIntensity != value)
                {
                    NaturalShowCurveGuide.MaxIntensity = value;
                }
            }
        }

        public uint MinCCT
        {
            get => NaturalShowCurveGuide.MinCCT;
            set
            {
                // Also reached from LowEndColorModel_PropertyChanged. A PreValidationException
                // from this assignment propagates to that handler, which reverts the ColorModel
                // and rethrows.
                if (NaturalShowCurveGuide.MinCCT != value)
                {
                    NaturalShowCurveGuide.MinCCT = value;
                }
            }
        }

        public ColorModel HighEndColorModel
        {
            get => highEndColorModel;
            set
            {
                // Handlers stay attached only to the instances made in InitializeMyself; an
                // instance assigned through this setter is not hooked.
                if (highEndColorModel != value)
                {
                    highEndColorModel = value;
                    OnPropertyChanged(nameof(HighEndColorModel));
                }
            }
        }

        public ColorModel LowEndColorModel
        {
            get => lowEndColorModel;
            set
            {
                if (lowEndColorModel != value)
                {
                    lowEndColorModel = value;
                    OnPropertyChanged(nameof(LowEndColorModel));
                }
            }
        }

        public uint MaxCCT
        {
            get => NaturalShowCurveGuide.MaxCCT;
            set
            {
                // Also reached from HighEndColorModel_PropertyChanged. A PreValidationException
                // from this assignment propagates to that handler, which reverts the ColorModel
                // and rethrows.
                if (NaturalShowCurveGuide.MaxCCT != value)
                {
                    NaturalShowCurveGuide.MaxCCT = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the assigned object supports vibrancy.
        /// </summary>
        public bool SupportsVibrancy
        {
            get
            {
                ZoneModelView zoneModelView = AssignableObjectModelView as ZoneModelView;
                // Anything that is not a ZoneModelView, such as an area, counts as supporting
                // vibrancy; a zone defers to its load type.
                return zoneModelView == null || zoneModelView.LoadType.SupportsVibrancy();
            }
        }

        public uint? Vibrancy
        {
            get => NaturalShowCurveGuide.Vibrancy;
            set
            {
                if (NaturalShowCurveGuide.Vibrancy != value)
                {
                    NaturalShowCurveGuide.Vibrancy = value;
                }
            }
        }

        public bool AutoVibrancy
        {
            get => NaturalShowCurveGuide.AutoVibrancy;
            set
            {
                if (NaturalShowCurveGuide.AutoVibrancy != value)
                {
                    NaturalShowCurveGuide.AutoVibrancy = value;
                }
            }
        }

        public NaturalShowModelView ParentNaturalShow => ParentModelView as NaturalShowModelView;

        #endregion

        #region Methods

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // The ColorModels start from the current domain limits, converted from uint to int.
            highEndColorModel = new ColorModel((int)NaturalShowCurveGuide.MaxCCT);
            highEndColorModel.PropertyChanged += HighEndColorModel_PropertyChanged;
            lowEndColorModel = new ColorModel((int)NaturalShowCurveGuide.MinCCT);
            lowEndColorModel.PropertyChanged += LowEndColorModel_PropertyChanged;

            // Only a Zone assignable object is watched, since ZonePropertyChanged reacts solely to
            // its ControlType.
            if (domainObject is NaturalShowCurveGuide curveGuide && curveGuide.AssignableObject is Zone zone)
            {
                zone.PropertyChanged += ZonePropertyChanged;
                // The lambda captures this zone instance, so Unload unhooks exactly the object
                // that was subscribed.
                zoneCleanup = new StubDisposable(() => zone.PropertyChanged -= ZonePropertyChanged);
            }
        }

        public override void Unload()
        {
            if (highEndColorModel != null)
            {
                highEndColorModel.PropertyChanged -= HighEndColorModel_PropertyChanged;
                highEndColorModel = null;
            }

            if (lowEndColorModel != null)
            {
                lowEndColorModel.PropertyChanged -= LowEndColorModel_PropertyChanged;
                lowEndColorModel = null;
            }

            // Unhooks the zone handler when one was attached, before base.Unload runs.
            zoneCleanup?.Dispose();
            base.Unload();
        }

        private void HighEndColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A CCTColor of -1 is skipped and never written to MaxCCT; any other value is cast to
            // uint.
            if (e.PropertyName == nameof(ColorModel.CCTColor) && HighEndColorModel.CCTColor != -1)
            {
                try
                {
                    MaxCCT = (uint)HighEndColorModel.CCTColor;
                }
                catch (PreValidationException)
                {
                    // Writing the current MaxCCT back into the ColorModel raises this handler
                    // again. That value already equals MaxCCT, so the setter skips the write, and
                    // the original exception is then rethrown to whoever edited the colour.
                    HighEndColorModel.CCTColor = (int)MaxCCT;
                    throw;
                }

                // Reached only when MaxCCT accepted the value, so bound views re-read the high-end
                // colour.
                OnPropertyChanged(nameof(HighEndColorModel));
            }
        }

        private void LowEndColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ColorModel.CCTColor) && LowEndColorModel.CCTColor != -1)
            {
                try
                {
                    MinCCT = (uint)LowEndColorModel.CCTColor;
                }
                catch (PreValidationException)
                {
                    // Same revert-and-rethrow as the high end, checked against MinCCT.
                    LowEndColorModel.CCTColor = (int)MinCCT;
                    throw;
                }

                OnPropertyChanged(nameof(LowEndColorModel));
            }
        }

        private void ZonePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is matched as a literal string.
            if (e.PropertyName == "ControlType")
            {
                NotifyPropertyChange(nameof(SupportsVibrancy));
            }
        }

        #endregion
    }
}
