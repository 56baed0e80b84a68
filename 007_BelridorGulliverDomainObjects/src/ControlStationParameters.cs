/*
 * Carries the attributes needed to create a control station, such as box size, colours, engraving,
 * shade group count and the device types that make up the station. It is a mutable value type, so
 * assigning or passing it copies every field, and changing a copy leaves the original untouched.
 * The device info list is a reference, however, so copies share the same collection.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// This structure contains all the information for creating control stations.  Each
/// attribute in this structure maps to an item in the model information resource file.
/// </summary>
public struct ControlStationParameters
{
    /// <summary>
    /// The box size.
    /// </summary>
    public uint BoxSize;

    /// <summary>
    /// Color of Issue Color.
    /// </summary>
    public ColorInfo ColorInfo;
    /// <summary>
    /// AdapterColor and UsePicoCordMount are properties over private fields; their getters are
    /// readonly members, so reading them from a readonly instance needs no defensive copy.
    /// </summary>
    private ColorInfo adapterColor;

    /// <summary>
    /// color of the adapter, used for Sunnata-RF
    /// </summary>
    public ColorInfo AdapterColor { readonly get => adapterColor; set => adapterColor = value; }

    /// <summary>
    /// Is the station engraved.
    /// </summary>
    public bool IsEngraved;

    /// <summary>
    /// Does the control have a translucent cover ("quiet touch")?
    /// </summary>
    public bool HasTranslucentCover;

    /// <summary>
    /// How many shade groups does the station control.
    /// </summary>
    public int ShadeGroupCount;

    /// <summary>
    /// Does the station require engraving code?
    /// </summary>
    public EngravingCodeType AppliedEngravingCode;

    /// <summary>
    /// A list of device types that make up the control station.
    /// </summary>
    public System.Collections.ObjectModel.ReadOnlyCollection<ControlStationDeviceInfo> ControlStationDeviceInfoList;

    /// <summary>
    /// Does the control station have a pedestal for a pico
    /// </summary>
    public bool UsePicoPedestal;

    /// <summary>
    /// Gets or sets a value indicating whether or not the pico should be mounted by its cord
    /// </summary>
    public bool UsePicoCordMount { readonly get => usePicoCordMount; set => usePicoCordMount = value; }
    private bool usePicoCordMount;

    /// <summary>
    /// True if faceplate engraving is on, otherwise false.
    /// </summary>
    public bool IsFaceplateEngraved;
 }
