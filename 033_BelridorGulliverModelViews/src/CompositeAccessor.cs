/*
 * Builds and exposes the child output accessors of one logical device in an enclosure. The
 * constructor stores the enclosure as Data and fills a private list once: one BallastLinkAccessor
 * per ballast link when the device class is universal ESN DALI, otherwise two
 * SwitchLegAccessorForDRPM accessors for Loop1 and Loop2. ObservableAccessors hands these out
 * sorted by the position of their enclosure device. SelectedAccessor holds the one the user picks
 * and raises a change notification when it changes.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This accessor is for Logical Devices like DRPM
    /// </summary>
    public class CompositeAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Unsorted backing list; entries are only ever added, by AddChildAccessors.
        /// </summary>
        ObservableCollection<InputOutputAccessor> observableAccessors;
        InputOutputAccessor selectedAccessor;
        DeviceClass deviceClassType;
        public CompositeAccessor(EnclosureDeviceModelView enclosureDeviceMV, EnclosureModelView enclosure, DeviceClass deviceClassType, InputOutputOptionType optionType)
            : base(optionType)
        {
            this.deviceClassType = deviceClassType;
            Data = enclosure;
            observableAccessors = new ObservableCollection<InputOutputAccessor>();
            AddChildAccessors(enclosureDeviceMV);
        }
        public ObservableCollection<InputOutputAccessor> ObservableAccessors
        {
            get
            {
                // Builds a new collection on every read, so callers get a sorted snapshot and
                // items added to it do not reach the backing list. OrderBy is stable, so accessors
                // with equal positions keep insertion order. Accessors with no enclosure device
                // get order 0 and come first.
                return new ObservableCollection<InputOutputAccessor>(observableAccessors.OrderBy(accessor => GetOrder(accessor)));
            }
        }

        public InputOutputAccessor SelectedAccessor
        {
            get
            {
                return selectedAccessor;
            }
            set
            {
                if (selectedAccessor != value)
                {
                    selectedAccessor = value;
                    OnPropertyChanged("SelectedAccessor");
                }
            }
        }

        public DeviceClass DeviceClassType
        {
            get
            {
                return deviceClassType;
            }
        }

        /// <summary>
        /// Sort key: the enclosure device's Position, or 0 when GetEnclosureDevice finds none.
        /// </summary>
        uint GetOrder(InputOutputAccessor accessor)
        {
            var enclosureDEviceMV = GetEnclosureDevice(accessor);
            if (enclosureDEviceMV != null)
                return enclosureDEviceMV.Position;
            return 0;
        }

        public static EnclosureDeviceModelView GetEnclosureDevice(InputOutputAccessor accessor)
        {
            // Tries Data first; a SwitchLegAccessorForDRPM keeps its enclosure device in
            // EnclosureDeviceMV instead. Returns null for any other accessor whose Data is not an
            // EnclosureDeviceModelView.
            var enclosureDEviceMV = accessor.Data as EnclosureDeviceModelView;
            if (enclosureDEviceMV == null && accessor is SwitchLegAccessorForDRPM)
                enclosureDEviceMV = ((SwitchLegAccessorForDRPM)accessor).EnclosureDeviceMV;

            return enclosureDEviceMV;
        }

        /// <summary>
        /// Add child Accessors
        /// </summary>
        public void AddChildAccessors(EnclosureDeviceModelView enclosureDeviceMV)
        {
            // Each call appends without clearing, so calling it again adds a second set of
            // accessors.
            if (deviceClassType.IsUniversalEsnDali())
            {
                // Keeps only link nodes with a ballast link type and passes each one's
                // LinkAssignedTo to its accessor.
                enclosureDeviceMV.LinkNodeModelViewCollection.Where(ln => ln.LinkType.IsLinkTypeBallast()).Select(ln => ln.LinkAssignedTo).ToList().ForEach(link =>
                {
                    observableAccessors.Add((InputOutputAccessor)new BallastLinkAccessor(enclosureDeviceMV, InputOutputOptionType.LoadLinkOutput, link));
                });
            }
            else
            {
                //DRPM - 2
                observableAccessors.Add((InputOutputAccessor)new SwitchLegAccessorForDRPM(enclosureDeviceMV, (EnclosureModelView)enclosureDeviceMV.ParentModelView, InputOutputOptionType.Loop1, 1, new int[] { 1, 2 }));
                // Differs from the Loop1 accessor only in option type and the number argument.
                // Both casts expect the device's parent to be an EnclosureModelView and throw
                // InvalidCastException otherwise.
                observableAccessors.Add((InputOutputAccessor)new SwitchLegAccessorForDRPM(enclosureDeviceMV, (EnclosureModelView)enclosureDeviceMV.ParentModelView, InputOutputOptionType.Loop2, 2, new int[] { 1, 2}));
            }
        }
        /// <summary>
        /// Initialize the input output option types
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {

        }

        public override object Data
        {
            get;
            protected set;
        }
    }

    }
