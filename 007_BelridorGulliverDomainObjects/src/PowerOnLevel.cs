/*
 * Holds the power-on light level of a load: intensity, warm-dim curve, vibrancy with its auto
 * flag, and a colour model carrying colour temperature and CIE 1931 x and y. The control type and
 * colour-temperature bounds come from delegates supplied by the owner, so every check uses the
 * load's current type. Public setters skip unchanged values and funnel into SetProperty, which
 * first runs the load-type validation and then applies the change with cross-updates. A colour
 * value other than int.MinValue clears the warm-dim curve, and a warm-dim curve clears the colour
 * values. The colour model is built lazily, and its own change events are relayed as this
 * object's.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    public class PowerOnLevel : INotifyPropertyChanged, IDisposable
    {
        #region Private fields for PowerOnLevel properties

        /// <summary>
        /// Null until built: the ColorModel getter creates it from xValue, yValue and cctValue, or
        /// a setter creates one on the first colour assignment.
        /// </summary>
        private ColorModel colorModel;
        /// <summary>
        /// Supply the minimum and maximum colour temperature whenever a model is built for the
        /// load's own control type.
        /// </summary>
        private readonly Func<int> getMinCCTDelegate;
        private readonly Func<int> getMaxCCTDelegate;

        private int? vibrancy;
        private bool? isAutoVibrancyOn;
        private uint intensityLevel;
        private int? warmDimCurveID;

        private readonly Func<ControlType> getControlTypeDelegate;

        /// <summary>
        /// Raw values kept by InitializeFromDatabase and consumed only by the ColorModel getter,
        /// which needs all three to be non-null.
        /// </summary>
        private int? cctValue;
        private double? xValue;
        private double? yValue;

        /// <summary>
        /// While true, ValidatePowerOnLevelValuesForLoads accepts every property;
        /// SuspendValidationsBlock sets it.
        /// </summary>
        private bool suspendValidation;
        private bool isDisposed;


        #endregion

        #region Ctors

        /// <summary>
        /// The delegates are stored rather than their results, so the control type and
        /// colour-temperature bounds are read afresh each time they are needed.
        /// </summary>
        public PowerOnLevel(Func<ControlType> getControlTypeDelegate, Func<int> getMinCCT = null, Func<int> getMaxCCT = null)
        {
            this.getControlTypeDelegate = getControlTypeDelegate;
            this.getMinCCTDelegate = getMinCCT;
            this.getMaxCCTDelegate = getMaxCCT;
        }

        #endregion

        #region Public interfaces

        /// <summary>
        /// Reads through ColorModel, so reading may first build the model from stored values; it
        /// returns null when no model exists.
        /// </summary>
        public double? CIE1931X
        {
            get { return ColorModel?.CIE1931Color.CIE1931X; }
            set
            {
                // An unchanged value skips SetProperty, so no validation, cross-update or
                // notification takes place.
                if (CIE1931X != value)
                {
                    SetProperty(nameof(CIE1931X), value);
                }
            }
        }

        public double? CIE1931Y
        {
            get { return ColorModel?.CIE1931Color.CIE1931Y; }
            set
            {
                if (CIE1931Y != value)
                {
                    SetProperty(nameof(CIE1931Y), value);
                }
            }
        }
        public ColorModel ColorModel
        {
            get
            {
                // The model is built on first read only when all three stored values are present;
                // for example, a row with x and y but a null colour temperature leaves it null.
                // The new model is subscribed so its changes propagate.
                if (this.colorModel == null && this.xValue != null && this.yValue != null && this.cctValue != null)
                {
                    ControlType controlType = this.getControlTypeDelegate.Invoke();
                    int minCct = this.getMinCCTDelegate.Invoke();
                    int maxCct = this.getMaxCCTDelegate.Invoke();
                    this.colorModel = new ColorModel(controlType, maxCct, minCct)
                    {
                        CCTColor = (int)cctValue,
                        CIE1931Color = new CIE1931ColorModel(xValue.Value, yValue.Value)
                    };
                    this.colorModel.PropertyChanged += ColorModel_PropertyChanged;
                }

                return this.colorModel;
            }

            private set
            {
                if (this.colorModel != value)
                {
                    if (this.colorModel != null)
                    {
                        this.colorModel.PropertyChanged -= ColorModel_PropertyChanged;
                    }

                    this.colorModel = value;
                    if (this.colorModel != null)
                    {
                        this.colorModel.PropertyChanged += ColorModel_PropertyChanged;
                    }

                    // After a swap the warm-dim curve is reset to int.MinValue, unless the new
                    // colour temperature is int.MinValue and at least one of x or y is as well.
                    if (!(this.ColorTemperature == int.MinValue && (this.CIE1931X == int.MinValue || this.CIE1931Y == int.MinValue)))
                    {
                        this.WarmDimCurveID = int.MinValue;
                    }

                    // The three colour properties are reported whether or not the warm-dim curve
                    // was reset.
                    NotifyPropertyChanged(nameof(ColorTemperature));
                    NotifyPropertyChanged(nameof(CIE1931X));
                    NotifyPropertyChanged(nameof(CIE1931Y));
                }
            }
        }

        public int? Vibrancy
        {
            get { return vibrancy; }
            set
            {
                if (value != vibrancy)
                {
                    // Accepts 0 to 100 inclusive. Anything outside that range throws
                    // ArgumentException with a localised message, and a null value also fails the
                    // range test and throws.
                    if (value <= 100 && value >= 0)
                    {
                        SetProperty(nameof(Vibrancy), value);
                    }
                    else
                    {
                        throw new ArgumentException(VisualIdManager.GetManager().GetI18NManager()
                            .GetString(I18NStringKey.Error_InvalidVibrancyValue, uint.MinValue, 100u));
                    }
                }
            }
        }

        public bool? IsAutoVibrancyOn
        {
            get { return isAutoVibrancyOn; }

            set
            {
                if (isAutoVibrancyOn != value)
                {
                    SetProperty(nameof(IsAutoVibrancyOn), value);
                }
            }
        }

        public uint IntensityLevel
        {
            get { return intensityLevel; }
            set
            {
                if (intensityLevel != value)
                {
                    // Values above 100 are rejected; for example, 150 throws before any validation
                    // or storage happens.
                    if (value <= 100 && value >= 0)
                    {
                        SetProperty(nameof(IntensityLevel), value);
                    }
                    else
                    {
                        throw new ArgumentException(VisualIdManager.GetManager().GetI18NManager().
                            GetString(I18NStringKey.Error_InvalidIntensityValue, (ushort)0, (ushort)100));
                    }
                }
            }
        }

        public int? ColorTemperature
        {
            get { return ColorModel?.CCTColor; }

            set
            {
                if (ColorTemperature != value)
                {
                    SetProperty(nameof(ColorTemperature), value);
                }
            }
        }

        public int? WarmDimCurveID
        {
            get { return warmDimCurveID; }
            set
            {
                if (warmDimCurveID != value)
                {
                    SetProperty(nameof(WarmDimCurveID), value);
                }
            }
        }
        #endregion

        #region Private functions
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SetProperty(string propertyName, object propertyValue)
        {
            // Load-type validation runs before any field changes, so a rejected property leaves
            // the state untouched.
            ValidatePowerOnLevelValuesForLoads(propertyName, propertyValue);
            switch (propertyName)
            {
                case nameof(this.WarmDimCurveID):
                    {
                        warmDimCurveID = (int?)propertyValue;
                        var controlType = this.getControlTypeDelegate.Invoke();

                        // A curve other than null or int.MinValue clears colour temperature. For
                        // colour-programmable loads it also clears x and y, and where vibrancy is
                        // programmable it turns auto vibrancy on.
                        if (warmDimCurveID.HasValue && warmDimCurveID != int.MinValue)
                        {
                            if (ColorModel != null)
                            {
                                ColorModel.CCTColor = int.MinValue;
                            }
                            if (controlType.SupportsColorProgramming())
                            {
                                ColorModel?.CIE1931Color.UpdateCIE1931XY(int.MinValue, int.MinValue);
                                if (controlType.SupportsVibrancyProgramming())
                                {
                                    IsAutoVibrancyOn = true;
                                }
                            }
                        }
                        else if (ColorModel != null && !ColorModel.IsValidColor)
                        {
                            // With the curve cleared and no valid colour left, colour temperature
                            // falls back to Utilities.DefaultPowerOnLevelCCT.
                            ColorTemperature = Utilities.DefaultPowerOnLevelCCT;
                        }

                        // Vibrancy-programmable loads then recompute vibrancy, which only changes
                        // it when auto vibrancy is on.
                        if (controlType.SupportsVibrancyProgramming())
                        {
                            this.SetDefaultVibrancy();
                        }

                        this.NotifyPropertyChanged(nameof(this.WarmDimCurveID));
                        break;
                    }

                case nameof(this.CIE1931X):
                    {
                        double cie1931x = (double)propertyValue;
                        // Setting x before any model exists creates a fallback EcosystemLoad model
                        // with the fixed bounds 10000 and 1400, ignoring the load's delegates; y
                        // below does the same.
                        if (this.ColorModel == null)
                        {
                            this.ColorModel = new ColorModel(ControlType.EcosystemLoad, 10000, 1400);
                        }

                        // Any x other than int.MinValue clears the warm-dim curve, so a colour
                        // value and a curve are not kept together; y and colour temperature follow
                        // the same rule.
                        if (cie1931x != int.MinValue)
                        {
                            WarmDimCurveID = int.MinValue;
                        }

                        this.ColorModel.CIE1931Color.CIE1931X = cie1931x;
                        NotifyPropertyChanged(nameof(this.CIE1931X));
                        break;
                    }

                case nameof(this.CIE1931Y):
                    {
                        double cie1931Y = (double)propertyValue;
                        if (this.ColorModel == null)
                        {
                            this.ColorModel = new ColorModel(ControlType.EcosystemLoad, 10000, 1400);
                        }

                        if (cie1931Y != int.MinValue)
                        {
                            WarmDimCurveID = int.MinValue;
                        }

                        this.ColorModel.CIE1931Color.CIE1931Y = cie1931Y;
                        NotifyPropertyChanged(nameof(this.CIE1931Y));
                        break;
                    }

                case nameof(this.ColorTemperature):
                    {
                        var colorTemperature = (int)propertyValue;

                        // Unlike x and y, colour temperature builds the model from the load's
                        // control type and delegate bounds, and falls back to the fixed
                        // EcosystemLoad model only for NotApplicable.
                        if (this.ColorModel == null)
                        {
                            var controlType = this.getControlTypeDelegate.Invoke();

                            if (controlType != ControlType.NotApplicable)
                            {
                                int minColorTemperature = this.getMinCCTDelegate.Invoke();
                                int maxColorTemperature = this.getMaxCCTDelegate.Invoke();

                                this.ColorModel = new ColorModel(controlType,
                                    maxColorTemperature, minColorTemperature);
                            }
                            else
                            {
                                this.ColorModel = new ColorModel(ControlType.EcosystemLoad, 10000, 1400);
                            }
                        }

                        if (colorTemperature != int.MinValue)
                        {
                            WarmDimCurveID = int.MinValue;
                        }

                        this.ColorModel.CCTColor = colorTemperature;
                        NotifyPropertyChanged(nameof(this.ColorTemperature));
                        break;
                    }

                case nameof(this.IntensityLevel):
                    {
                        intensityLevel = (uint)propertyValue;
                        NotifyPropertyChanged(nameof(this.IntensityLevel));
                        break;
                    }


                case nameof(this.IsAutoVibrancyOn):
                    {
                        this.isAutoVibrancyOn = (bool?)propertyValue;
                        NotifyPropertyChanged(nameof(this.IsAutoVibrancyOn));
                        // Turning auto vibrancy on recomputes Vibrancy at once, while false or
                        // null keeps the current value.
                        this.SetDefaultVibrancy();
                        break;
                    }

                case nameof(this.Vibrancy):
                    {
                        this.vibrancy = (int?)propertyValue;
                        NotifyPropertyChanged(nameof(this.Vibrancy));
                        break;
                    }
            }
        }
        #region Validation for Setting properties, based on load type

        /// <summary>
        /// Skipped entirely while validation is suspended. Otherwise the allowed properties depend
        /// on the control type, and any other property throws BelridorException naming both the
        /// property and the type.
        /// </summary>
        private void ValidatePowerOnLevelValuesForLoads(string propertyName, object propertyValue)
        {
            if (!this.suspendValidation)
            {
                var isValidProperty = true;
                var controlType = this.getControlTypeDelegate.Invoke();

                switch (controlType)
                {
                    // Ecosystem loads accept every property.
                    case ControlType.EcosystemLoad:
                        {
                            isValidProperty = true;
                            break;
                        }

                    case ControlType.WarmDim:
                        {
                            // Warm-dim loads accept intensity and colour temperature, plus any
                            // property whose value is the int int.MinValue. CIE values arrive as
                            // double, so that exemption never matches them, and setting CIE1931X
                            // on a WarmDim load always throws.
                            isValidProperty = propertyName == nameof(this.IntensityLevel)
                                              || propertyName == nameof(this.ColorTemperature)
                                              || (propertyValue is int && (int)propertyValue == int.MinValue);
                            break;
                        }

                    case ControlType.NonDimming:
                    case ControlType.AreaSceneLED:
                        {
                            // Non-dimming and area-scene LED loads additionally accept a warm-dim
                            // curve id.
                            isValidProperty = propertyName == (nameof(this.IntensityLevel))
                                              || propertyName == (nameof(this.ColorTemperature))
                                              || propertyName == (nameof(this.WarmDimCurveID))
                                              || (propertyValue is int && (int)propertyValue == int.MinValue);
                            break;
                        }

                    default:
                        {
                            // Every other type, NotApplicable included, accepts only intensity;
                            // for example, setting Vibrancy to 50 throws.
                            isValidProperty = propertyName == (nameof(this.IntensityLevel));
                            break;
                        }
                }

                if (!isValidProperty)
                {
                    throw new BelridorException($"{propertyName} cannot be set for {controlType} loads");
                }
            }
        }
        #endregion



        #endregion

        #region internal interfaces
        /// <summary>
        /// Assigns the fields directly, bypassing setters, validation and events. Colour values are
        /// kept only when x, y and colour temperature are all present; x and y are converted from
        /// their stored integer form, and the model itself is built later by the ColorModel getter.
        /// </summary>
        internal void InitializeFromDatabase(IBelridorDataReader reader)
        {
            int? x = reader.GetInt32("CIE1931X");
            int? y = reader.GetInt32("CIE1931Y");
            this.cctValue = reader.GetInt32("ColorTemperature");

            if (x != null && y != null && this.cctValue != null)
            {
                this.xValue = Utilities.ConvertFromAssignmentCommandParameterValueToCIE(x.Value);
                this.yValue = Utilities.ConvertFromAssignmentCommandParameterValueToCIE(y.Value);
            }

            this.vibrancy = reader.GetUInt16("Vibrancy");
            this.isAutoVibrancyOn = reader.GetNullableBool("IsAutoVibrancyOn");
            this.intensityLevel = reader.GetNotNullUInt16("IntensityLevel");
            this.warmDimCurveID = reader.GetInt32("WarmDimCurveID");
        }

        /// <summary>
        /// CIE values are converted to their integer database form, and null is written when no
        /// colour model exists. Reading the colour getters here may first build the model from
        /// stored values.
        /// </summary>
        internal void WriteProperties(IWriter writer)
        {

            writer.Write("CIE1931X",
                this.CIE1931X == null ? null : (int?)Utilities.GetCIE1931DatabaseFriendlyValue(this.CIE1931X.Value));
            writer.Write("CIE1931Y",
                this.CIE1931Y == null ? null : (int?)Utilities.GetCIE1931DatabaseFriendlyValue(this.CIE1931Y.Value));
            writer.Write("Vibrancy", this.Vibrancy);
            writer.Write("IsAutoVibrancyOn", this.IsAutoVibrancyOn);
            writer.Write("IntensityLevel", this.IntensityLevel);
            writer.Write("ColorTemperature", this.ColorTemperature);
            writer.Write("WarmDimCurveID", this.WarmDimCurveID);
        }

        /// <summary>
        /// Writes the same seven columns as WriteProperties, each as a null int?, IsAutoVibrancyOn
        /// and IntensityLevel included.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("CIE1931X", default(int?));
            writer.Write("CIE1931Y", default(int?));
            writer.Write("Vibrancy", default(int?));
            writer.Write("IsAutoVibrancyOn", default(int?));
            writer.Write("IntensityLevel", default(int?));
            writer.Write("ColorTemperature", default(int?));
            writer.Write("WarmDimCurveID", default(int?));
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Acts only when auto vibrancy is on. Vibrancy is then recalculated by
        /// ColorConversion.GetOptimalVibrancy from the warm-dim curve, colour temperature and CIE x
        /// and y, and when it differs the result still goes through the Vibrancy setter's 0 to 100
        /// check.
        /// </summary>
        private void SetDefaultVibrancy()
        {
            if (this.isAutoVibrancyOn != null
                && this.isAutoVibrancyOn.Value
                && this.warmDimCurveID != null
                && this.ColorModel != null)
            {
                Vibrancy = Belridor.Gulliver.Infrastructure.Utilities.ColorConversion.GetOptimalVibrancy(
                WarmDimCurveID.Value,
                this.ColorTemperature.Value,
                this.ColorModel.CIE1931Color.CIE1931X, this.ColorModel.CIE1931Color.CIE1931Y);
            }
        }

        #endregion

        /// <summary>
        /// Relays changes made directly on the colour model. A valid CIE colour, or a colour
        /// temperature other than int.MinValue, clears the warm-dim curve, and then both the
        /// specific property and ColorModel are reported.
        /// </summary>
        private void ColorModel_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // Propagate the ColorModel events.
            switch (eventArgs.PropertyName)
            {
                case nameof(this.CIE1931X):
                case nameof(this.CIE1931Y):
                    if (this.ColorModel.CIE1931Color.IsValidColor)
                    {
                        this.WarmDimCurveID = int.MinValue;
                    }

                    this.NotifyPropertyChanged(eventArgs.PropertyName);
                    this.NotifyPropertyChanged(nameof(this.ColorModel));
                    break;

                // The model's CCTColor change is reported as ColorTemperature, the name this class
                // exposes.
                case nameof(this.ColorModel.CCTColor):
                    if (this.ColorModel.CCTColor != int.MinValue)
                    {
                        this.WarmDimCurveID = int.MinValue;
                    }

                    this.NotifyPropertyChanged(nameof(this.ColorTemperature));
                    this.NotifyPropertyChanged(nameof(this.ColorModel));
                    break;
            }
        }

        /// <summary>
        /// Copies this PowerOnLevel to the given PowerOnLevel when copying the parent domain object
        /// </summary>
        /// <param name="powerOnLevel">PowerOnLevel to copy to</param>
        internal void CopySingleChildPropertyInternal(PowerOnLevel powerOnLevel)
        {
            // Validation on the target is suspended, so values are copied even when the target's
            // load type would reject them.
            using (powerOnLevel.SuspendValidationsBlock())
            {
                if (this.ColorModel != null)
                {
                    // Colour temperature is copied first because that setter creates the target's
                    // colour model when it has none, and the x and y update then relies on that
                    // model.
                    powerOnLevel.ColorTemperature = this.ColorTemperature;
                    powerOnLevel.ColorModel.CIE1931Color.UpdateCIE1931XY(
                        this.CIE1931X.Value,
                        this.CIE1931Y.Value);
                }

                powerOnLevel.WarmDimCurveID = this.WarmDimCurveID;
                powerOnLevel.IntensityLevel = this.IntensityLevel;
                powerOnLevel.Vibrancy = this.Vibrancy;
                powerOnLevel.IsAutoVibrancyOn = this.IsAutoVibrancyOn;
            }
        }

        /// <summary>
        /// Saves the current flag before forcing it on, and passes RestoreSuspendValidationsState
        /// with that saved value to the handle. A nested block therefore returns to the outer state
        /// instead of simply clearing the flag.
        /// </summary>
        private DisposableHandle SuspendValidationsBlock()
        {
            var suspendValidationsState = this.suspendValidation;
            this.suspendValidation = true;

            return DisposableHandle.Create(
                             this.RestoreSuspendValidationsState,
                             suspendValidationsState);
        }

        private void RestoreSuspendValidationsState(bool suspendValidationsFlag)
        {
            this.suspendValidation = suspendValidationsFlag;
        }
        #region IDisposable

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Calls after the first do nothing.
            if (!this.isDisposed)
            {
                if (isDisposing)
                {
                    // Uses the field rather than the ColorModel property, so disposing never
                    // builds a model just to detach it.
                    if (this.colorModel != null)
                    {
                        this.colorModel.PropertyChanged -= ColorModel_PropertyChanged;
                        this.colorModel = null;
                    }
                }

                this.isDisposed = true;
            }
        }

        #endregion IDisposable

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
