/*
 * Holds the fabric attributes of one shade fixture: model number, family, color, openness
 * percentage and fabric type. Setting a model number looks it up through the shared
 * ShadeValidationServiceManager and either fills the other attributes from the match or clears
 * them. Each instance subscribes to the manager's PropertyChanged in its constructor, so when the
 * manager reports "FabricModelNumbers" a fabric that has no family yet is looked up again.
 * Dispose(true) removes that handler. Database loading sets the fields directly, and the two write
 * methods emit the same column names for a fabric and for a fixture without one.
 */
using Belridor.Common.DTO;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class FabricDetail : INotifyPropertyChanged, IDisposable
    {
        #region Fields

        private string fabricModelNumber = string.Empty;

        private string fabricFamily = string.Empty;

        private double opennessFactor = -1;

        private string fabricColor = string.Empty;

        private FabricType fabricType;
        private bool disposed;

        #endregion Fields

        #region Events

        /// <summary>
        /// Backing delegate for the explicit PropertyChanged accessors below; OnPropertyChanged
        /// raises it only when at least one handler is attached.
        /// </summary>
        private event PropertyChangedEventHandler propertyChangedHandler;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void ShadeServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Once a lookup has filled FabricFamily, later manager notifications are ignored for
            // this fabric. Only unresolved fabrics retry when the manager's model-number data
            // changes.
            if (e.PropertyName == "FabricModelNumbers" && string.IsNullOrEmpty(fabricFamily))
            {
                ValidateAndSetFabricModelNumber();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                propertyChangedHandler = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedHandler, value);
            }

            remove
            {
                propertyChangedHandler = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedHandler, value);
            }
        }

        #endregion Events

        #region Constructor

        private FabricDetail()
        {
            ShadeValidationServiceManager.Instance.PropertyChanged += ShadeServiceManager_PropertyChanged;
        }

        /// <summary>
        /// Subscribes to the shared manager, which then holds a delegate to this instance until
        /// Dispose(true) unsubscribes it.
        /// </summary>
        private FabricDetail(ShadeFixture parent)
        {
            ParentFixture = parent;
            ShadeValidationServiceManager.Instance.PropertyChanged += ShadeServiceManager_PropertyChanged;
        }

        #endregion Constructor

        #region Factory Methods

        internal static FabricDetail Create(ShadeFixture parent)
        {
            return new FabricDetail(parent);
        }

        #endregion Factory Methods

        #region Properties

        public string FabricModelNumber
        {
            get { return fabricModelNumber; }
            set
            {
                if (fabricModelNumber != value)
                {
                    fabricModelNumber = value;
                    // Lookup runs before this object's own change event, so listeners see color,
                    // openness, family and type already updated by the time FabricModelNumber is
                    // reported.
                    ValidateAndSetFabricModelNumber();
                    OnPropertyChanged(nameof(FabricModelNumber));
                }
            }
        }

        public string FabricFamily
        {
            get { return fabricFamily; }
            set
            {
                if (fabricFamily != value)
                {
                    fabricFamily = value;
                    OnPropertyChanged(nameof(FabricFamily));
                }
            }
        }

        /// <summary>
        /// Built on demand and never stored. With family "F", openness 3, color "White" and model
        /// "M1", this gives "F - 3% - White (M1)". With an empty family it is just the model
        /// number.
        /// </summary>
        public string FabricDescription
        {
            get
            {
                if (string.IsNullOrEmpty(FabricFamily))
                {
                    return FabricModelNumber;
                }
                return FabricDescriptionWithoutModelNumber + " (" + FabricModelNumber + ")";
            }
        }

        public string FabricDescriptionWithoutModelNumber
        {
            get
            {
                if (string.IsNullOrEmpty(FabricFamily))
                {
                    return string.Empty;
                }

                // OpennessFactor is concatenated as a double using the current culture's
                // formatting, so 3.5 may appear with a comma in some cultures.
                return FabricFamily + " - " +
                       OpennessFactor + "% - " + FabricColor;
            }
        }

        public FabricType FabricType
        {
            get { return fabricType; }
            set
            {
                if (fabricType != value)
                {
                    fabricType = value;
                    OnPropertyChanged(nameof(FabricType));
                }
            }
        }

        public string FabricColor
        {
            get { return fabricColor; }
            set
            {
                if (fabricColor != value)
                {
                    fabricColor = value;
                    OnPropertyChanged(nameof(FabricColor));
                }
            }
        }
        public double OpennessFactor
        {
            get { return opennessFactor; }
            set
            {
                if (opennessFactor != value)
                {
                    opennessFactor = value;
                    OnPropertyChanged(nameof(OpennessFactor));
                }
            }
        }
        public ShadeFixture ParentFixture
        {
            get;
            private set;
        }
        #endregion Properties

        #region Other Methods

        /// <summary>
        /// The handler on the singleton is detached only when disposing is true; the finalizer path
        /// leaves the subscription alone. The disposed flag makes repeated calls harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    ShadeValidationServiceManager.Instance.PropertyChanged -= ShadeServiceManager_PropertyChanged;
                }
            }

            disposed = true;
        }

        ~FabricDetail()
        {
            Dispose(false);
        }

        #endregion
        /// <summary>
        /// Assigns fields directly, so no change events are raised while loading. FabricType keeps
        /// its previous value when the column is null. A lookup runs only when the stored family is
        /// empty.
        /// </summary>
        internal void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.fabricModelNumber = reader.GetString("FabricModelNumber");
            this.fabricColor = reader.GetString("FabricColor");
            this.fabricFamily = reader.GetString("FabricFamily");
            this.opennessFactor = reader.GetDouble("OpennessFactor");
            if (reader.GetUInt32("FabricType") != null)
            {
                this.fabricType = (FabricType)reader.GetNotNullUInt16("FabricType");
            }

            if (string.IsNullOrEmpty(fabricFamily))
            {
                ValidateAndSetFabricModelNumber();
            }
        }

        /// <summary>
        /// Writes placeholder values under the same column names as WriteProperties, for a fixture
        /// that has no fabric.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("OpennessFactor", default(ObjectType));
            writer.Write("FabricType", (byte)0);
            writer.Write("FabricModelNumber", string.Empty);
            writer.Write("FabricFamily", string.Empty);
            writer.Write("FabricColor", string.Empty);
        }

        internal void WriteProperties(IWriter writer)
        {
            writer.Write("FabricModelNumber", FabricModelNumber);
            writer.Write("FabricColor", FabricColor);
            writer.Write("FabricFamily", FabricFamily);
            writer.WriteDouble("OpennessFactor", OpennessFactor);
            // FabricType is written as Int16, while InitializeFromDatabase reads it back as
            // UInt16.
            writer.Write("FabricType", (Int16)FabricType);
        }

        public void ValidateAndSetFabricModelNumber()
        {
            Fabric fabricModelNumberPropertyValues = ShadeValidationServiceManager.Instance.ValidateFabricModelNumber(FabricModelNumber);
            // Both conditions are needed: an empty model number counts as unresolved even if the
            // service returns a match.
            if (fabricModelNumberPropertyValues != null && !String.IsNullOrEmpty(FabricModelNumber))
            {
                FabricColor = fabricModelNumberPropertyValues.FabricColor;
                OpennessFactor = fabricModelNumberPropertyValues.OpennessFactorPercentage;
                FabricFamily = fabricModelNumberPropertyValues.BelridorFamilyName;
                // Openness of exactly 0 means Blackout. Any other percentage, for example 5, gives
                // Light_Filtering.
                if (fabricModelNumberPropertyValues.OpennessFactorPercentage == 0)
                {
                    FabricType = FabricType.Blackout;
                }
                else
                {
                    FabricType = FabricType.Light_Filtering;
                }

                // FabricDescription is computed and has no setter of its own, so its change is
                // raised here explicitly after the inputs have changed.
                OnPropertyChanged("FabricDescription");
            }
            else
            {
                // On a failed lookup, openness goes back to the -1 sentinel used by the field
                // initializer. FabricType is left as it was.
                FabricColor = string.Empty;
                OpennessFactor = -1;
                FabricFamily = string.Empty;
            }
        }

        /// <summary>
        /// Copies onto the given target and returns it. The model-number setter and the final
        /// explicit lookup both re-derive color, openness, family and type from the service. The
        /// copied values therefore remain only where the lookup leaves them unchanged, and an
        /// unmatched model number clears them.
        /// </summary>
        public FabricDetail CopySingleChildProperties(FabricDetail fabricDetail)
        {
            fabricDetail.FabricColor = this.FabricColor;
            fabricDetail.OpennessFactor = this.OpennessFactor;
            fabricDetail.FabricModelNumber = this.FabricModelNumber;
            fabricDetail.FabricType = this.FabricType;
            fabricDetail.FabricFamily = this.FabricFamily;
            fabricDetail.ValidateAndSetFabricModelNumber();
            return fabricDetail;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
