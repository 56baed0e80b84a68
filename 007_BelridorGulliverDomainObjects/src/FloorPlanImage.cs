/*
 * Holds one floor plan picture that belongs to a GraphicalSheet: a relative image path, a page
 * number, pixels per inch, an optional canvas-to-physical scale with its unit, and the name and
 * date of the source document. Instances come from the internal Create factories, or from
 * FetchInternal, which checks the delete list and then the cache before reading a row, and caches
 * what it loads. Public setters route through SetProperty into SetPropertyInternal, where the
 * rules registered in the static constructor are prevalidated before a field changes.
 * WriteProperties saves the same columns that InitializeFromDatabase reads. CompareImageSize
 * converts pixel sizes to inches to decide whether a replacement image fits the sheet's existing
 * drawing.
 */
using System;
using System.IO;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
///     Represents an object that describe a FloorPlanImage.
/// </summary>
public class FloorPlanImage : ProjectDomainObjectBase, IImageData, IDrawingData
{
    /// <summary>
    /// Loaded from and saved to the Revision column; it changes only through
    /// SetPropertyInternal("Revision") and is not copied by CopySingleChildPropertyInternal.
    /// </summary>
    private int revision;

    /// <summary>
    /// Kept relative to the configured image directory; AbsoluteImagePath joins the two. Null and
    /// empty are both treated as "no image".
    /// </summary>
    private string imagePath;

    private int pageNumber;

    /// <summary>
    /// Together with scalePhysicalValue this forms the drawing scale; either may be null when no
    /// scale has been set.
    /// </summary>
    private double? scaleCanvasValue;

    private double? scalePhysicalValue;

    private double pixelPerInch;

    private FloorPlanScaleUnitType floorPlanScaleUnitType;

    #region Constants

    /// <summary>
    /// Tolerance in inches that CompareImageSize subtracts from the existing sheet size, so a
    /// replacement up to 0.05 inch smaller on each side still counts as large enough.
    /// </summary>
    private const double pageSizeThreshold = 0.05;

    /// <summary>
    /// The field <c>BlankCanvasDPI</c> is of the type short and holds the blank canvas DPI as 96.
    /// </summary>
    public const short BlankCanvasDPI = 96;

    #endregion //Constants

    /// <summary>
    /// The BusinessRules.
    /// </summary>
    static FloorPlanImage()
    {
        // Ties the update command to this type so the update can be refused while the image is
        // locked, using the given tooltip key as the message.
        BusinessRules.CanUpdateFloorPlanImage.Create(typeof(Commands.UpdateFloorPlanImageCommand), typeof(FloorPlanImage), (I18NStringKey)I18NStringKeys.FloorplanImageLockedFormToolTip);
        // The name may hold at most 50 characters.
        BusinessRules.StringValidationRules.Create(typeof(FloorPlanImage), "BasedOnDocumentName", I18NStringKeys.BasedOnDocumentLengthExceededString, "^.{0,50}$");
        // The name may contain only word characters, punctuation, symbols and whitespace.
        BusinessRules.StringValidationRules.Create(typeof(FloorPlanImage), "BasedOnDocumentName", I18NStringKeys.InvalidDocumentName, "^[\\w\\p{P}\\s\\p{S}]*$");
        // The name must not start or end with whitespace: it is either empty, a single non-space
        // character, or starts and ends with one.
        BusinessRules.StringValidationRules.Create(typeof(FloorPlanImage), "BasedOnDocumentName", I18NStringKeys.BasedOnDocumentNameExceptionString, "^\\S.*\\S$|^\\S$|^$", BusinessRulesErrorCodeEnum.OriginalDataIsNull);
        BusinessRules.DateTimeWithinRangeRule.Create(typeof(FloorPlanImage), "BasedOnDocumentDate", (I18NStringKey)I18NStringKeys.DateFormatExceptionString);
    }

    private string basedOnDocumentName = string.Empty;

    /// <summary>
    /// New objects default to today's date; InitializeFromDatabase overwrites it with the stored
    /// value.
    /// </summary>
    private DateTime? basedOnDocumentDate = DateTime.Today;

    #region Constructors

    /// <summary>
    /// Used only by FetchInternal; all other state is filled afterwards by DBFetch or
    /// InitializeFromDatabase.
    /// </summary>
    private FloorPlanImage()
    {
        ObjectType = ObjectType.FloorPlanImage;
    }

    /// <summary>
    /// Creates an image with no path yet, so ImagePath and AbsoluteImagePath return null until
    /// UpdateFloorPlanImageInternal sets one.
    /// </summary>
    private FloorPlanImage(string name, ProjectDomainObjectBase parent, double pixelPerInch)
        : base(ObjectType.FloorPlanImage, name, parent)
    {
        this.pixelPerInch = pixelPerInch;
    }

    private FloorPlanImage(string name, ProjectDomainObjectBase parent, string path, double pixelPerInch)
        : base(ObjectType.FloorPlanImage, name, parent)
    {
        imagePath = path;
        this.pixelPerInch = pixelPerInch;
    }

    private FloorPlanImage(string name, ProjectDomainObjectBase parent, string path, int pageNumber, double pixelPerInch)
        : base(ObjectType.FloorPlanImage, name, parent)
    {
        imagePath = path;
        this.pageNumber = pageNumber;
        this.pixelPerInch = pixelPerInch;
    }

    #endregion //Constructors

    #region Properties

    public int Revision
    {
        get
        {
            return this.revision;
        }
    }

    /// <summary>
    ///     Gets the image file path of the floor plan image.
    /// </summary>
    /// <value>The image file path of the floor plan image.</value>
    public string ImagePath
    {
        get
        {
            // An empty stored path is reported as null, which matches WriteProperties saving null
            // as an empty string.
            if (string.IsNullOrEmpty(this.imagePath))
            {
                return null;
            }

            return this.imagePath;
        }

        private set
        {
            if (this.imagePath != value)
            {
                this.imagePath = value;
                this.RaisePropertyChangeAndMarkDirty("ImagePath");
            }
        }
    }

    /// <summary>
    /// Returns the Absolute Path of the Image based on the Directory Configuration
    /// </summary>
    public string AbsoluteImagePath
    {
        get
        {
            if (string.IsNullOrEmpty(this.imagePath))
            {
                return null;
            }

            // Depends on the current GulliverConfiguration image directory, so the same relative
            // path resolves elsewhere if that setting changes.
            return System.IO.Path.Combine(GulliverConfiguration.Instance.ImageDirectory, this.imagePath);
        }
    }

    /// <summary>
    /// Gets the page number.
    /// </summary>
    public int PageNumber
    {
        get
        {
            return this.pageNumber;
        }

        private set
        {
            if (this.pageNumber != value)
            {
                this.pageNumber = value;
                this.RaisePropertyChangeAndMarkDirty("PageNumber");
            }
        }
    }

    /// <summary>
    /// Gets the scaleCanvasValue.
    /// </summary>
    public double? ScaleCanvasValue
    {
        get
        {
            return this.scaleCanvasValue;
        }

        set
        {
            // SetProperty goes on to SetPropertyInternal, which also raises a change for
            // ScaleCanvasToPhysicalRatio.
            this.SetProperty("ScaleCanvasValue", value);
        }
    }

    /// <summary>
    /// Gets the scalePhysicalValue.
    /// </summary>
    public double? ScalePhysicalValue
    {
        get
        {
            return this.scalePhysicalValue;
        }

        set
        {
            this.SetProperty("ScalePhysicalValue", value);
        }
    }

    /// <summary>
    /// Gets the floorPlanScaleUnitType.
    /// </summary>
    public FloorPlanScaleUnitType FloorPlanScaleUnitType
    {
        get
        {
            return this.floorPlanScaleUnitType;
        }

        set
        {
            this.SetProperty("FloorPlanScaleUnitType", value);
        }
    }

    public double PixelPerInch
    {
        get
        {
            return this.pixelPerInch;
        }

        private set
        {
            if (this.pixelPerInch != value)
            {
                this.pixelPerInch = value;
                this.RaisePropertyChangeAndMarkDirty("PixelPerInch");
            }
        }
    }

    /// <summary>
    /// Read only parentID.
    /// </summary>
    public uint ParentID
    {
        get
        {
            return this.Id;
        }
    }

    /// <summary>
    /// Read only ScaleCanvasToPhysicalRatio.
    /// </summary>
    public double ScaleCanvasToPhysicalRatio
    {
        get
        {
            double? scaleCanvasValue = this.ScaleCanvasValue;
            double? scalePhysicalValue = this.ScalePhysicalValue;
            double? ratio;

            // Non-short-circuit & is used, but both operands are plain HasValue checks, so the
            // result equals &&.
            if (scaleCanvasValue.HasValue & scalePhysicalValue.HasValue)
            {
                // Example: canvas 2.0 and physical 10.0 give 0.2.
                ratio = scaleCanvasValue.GetValueOrDefault() / scalePhysicalValue.GetValueOrDefault();
            }
            else
            {
                ratio = null;
            }

            // Callers must read this only when both scale values are set; a null ratio cast to
            // double throws InvalidOperationException.
            return (double)ratio;
        }
    }

    public IGraphicalObject OwnerGraphicalObject
    {
        get
        {
            // The owner is taken from the parent, so this cast requires the parent to implement
            // IGraphicalObject.
            return (IGraphicalObject) this.BelridorParent;
        }

        set
        {
        }
    }

    /// <summary>
    /// Gets or sets the documentName.
    /// </summary>
    public string BasedOnDocumentName
    {
        get
        {
            return this.basedOnDocumentName;
        }

        set
        {
            // The three BasedOnDocumentName rules from the static constructor run in PreValidate
            // before the value is stored.
            this.SetProperty("BasedOnDocumentName", value);
        }
    }

    /// <summary>
    /// Gets or sets the basedOnDocumentDate.
    /// </summary>
    public DateTime? BasedOnDocumentDate
    {
        get
        {
            return this.basedOnDocumentDate;
        }

        set
        {
            // Checked by the DateTimeWithinRangeRule registered in the static constructor.
            this.SetProperty("BasedOnDocumentDate", value);
        }
    }

    public override int SortOrder
    {
        get
        {
            return (int) this.sortOrder;
        }

        internal set
        {
            if (this.sortOrder != value)
            {
                this.sortOrder = value;
                // Only raises the change notification; unlike the other setters it does not mark
                // the object dirty.
                this.OnPropertyChanged("SortOrder");
            }
        }
    }

    #endregion //Properties

    /// <summary>
    /// All three factories only construct the object; adding it to a list is left to
    /// FloorPlanImageList.AddNew.
    /// </summary>
    internal static FloorPlanImage Create(string name, ProjectDomainObjectBase parent, double pixelPerInch)
    {
        return new FloorPlanImage(name, parent, pixelPerInch);
    }

    internal static FloorPlanImage Create(string name, ProjectDomainObjectBase parent, string path, double pixelPerInch)
    {
        return new FloorPlanImage(name, parent, path, pixelPerInch);
    }

    internal static FloorPlanImage Create(string name, ProjectDomainObjectBase parent, string path, int pageNumber, double pixelPerInch)
    {
        return new FloorPlanImage(name, parent, path, pageNumber, pixelPerInch);
    }

    /// <summary>
    /// Gets the cached version of a floor plan image if it exists or returns a new one.
    /// If it is a new one we will setup the ID from the database based on the reader.
    /// </summary>
    internal static FloorPlanImage CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        // The id is read from the row first so the cache can be checked before the rest of the row
        // is used.
        return FetchInternal(reader.GetNotNullUInt32("FloorPlanImageId"), reader);
    }

    /// <summary>
    ///  Provides a static method to load a copy of an Object from the database.
    ///  Static Fetch methods always return a copy from the database. so if the
    ///  object already exist in the system (may be in the cache), it will removed
    ///  from the cache and returns a valid copy.  Static FetchCache method will return
    ///  a copy from the cache if exists, other wise it will request the database.
    /// </summary>
    /// <param name="id">ID (Unique Identifier) of the Object being loaded.</param>
    /// <returns>Returns a copy of the Object being loaded by the ID.</returns>
    public static FloorPlanImage Fetch(uint id)
    {
        // Passing no reader makes FetchInternal query the database itself with DBFetch when the
        // object is not cached.
        return FetchInternal(id, null);
    }

    /// <summary>
    /// Compiles the processors to transfer to.
    /// </summary>
    public override void CompileProcessorsToTransferTo()
    {
        // Registers only this object's own Id.
        ObjectToProcessorMap.Add(Id);
    }

    /// <summary>
    /// Fetches the internal.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="reader">The reader.</param>
    private static FloorPlanImage FetchInternal(uint id, IBelridorDataReader reader)
    {
        // Objects waiting in the DeleteManager are never returned, even if they are still in the
        // cache.
        if (DeleteManager.IsContained(ObjectType.FloorPlanImage, id))
        {
            return null;
        }

        // A cached instance is returned as it is, without rereading the database or the reader.
        var retVal = Cache.GetCache().Get(ObjectType.FloorPlanImage, id) as FloorPlanImage;
        if (retVal == null)
        {
            retVal = new FloorPlanImage();
            if (reader == null)
            {
                // If the stored procedure returns no row, the new object stays unloaded and is
                // still passed to ValidateAndReturn.
                retVal.DBFetch(id);
            }
            else
            {
                retVal.InitializeFromDatabase(reader);
            }
        }

        return ValidateAndReturn(retVal);
    }

    /// <summary>
    /// Fetches all the objects in the system
    /// </summary>
    /// <param name="reader">The reader.</param>
    public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
    {
        // A null reader is rejected up front, before the loop touches it.
        if (reader == null)
        {
            throw new BelridorInvalidArgumentException(I18NStringKeys.NULLDataReader, "reader");
        }

        // Walks every result set, not only the first, and creates or reuses one object per row.
        do
        {
            while (reader.Read())
            {
                FloorPlanImage.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
        }
        while (reader.NextResult());
    }

    /// <summary>
    /// Initializes from database.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        // Change events stay off while fields load, so loading is not reported as a user edit;
        // they are turned back on at the end.
        SuppressEvent = true;
        this.id = (uint) reader.GetUInt32("FloorPlanImageId");
        uint whereUsedNameId = reader.GetNotNullUInt32("WhereUsedId");
        SetWhereUsed(whereUsedNameId);
        this.imagePath = reader.GetNotNullString("ImagePath");
        this.revision = reader.GetNotNullInt32("Revision");
        // Id, path, revision and page number are required columns, while the two scale values and
        // the unit are read only when present.
        this.pageNumber = reader.GetNotNullInt32("PageNumber");

        if (!reader.IsNull("ScaleCanvasValue"))
        {
            this.scaleCanvasValue = reader.GetDouble("ScaleCanvasValue");
        }

        if (!reader.IsNull("ScalePhysicalValue"))
        {
            this.scalePhysicalValue = reader.GetDouble("ScalePhysicalValue");
        }

        if (reader.GetInt16("ScaleUnitType") != null)
        {
            this.floorPlanScaleUnitType = (FloorPlanScaleUnitType)reader.GetInt16("ScaleUnitType");
        }

        this.pixelPerInch = reader.GetDouble("PixelPerInch");
        // The parent sheet is not loaded here; it is fetched through GraphicalSheet.Fetch when
        // first needed.
        SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("FloorPlanId"), (ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod)GraphicalSheet.Fetch));

        this.basedOnDocumentName = reader.GetNotNullString("BasedOnDocumentName");
        this.basedOnDocumentDate = reader.GetDateTime("BasedOnDocumentDate");

            // DateTime.MinValue stands for "no date" in the stored row and becomes null in memory.
            if (this.basedOnDocumentDate == DateTime.MinValue)
            {
                this.basedOnDocumentDate = null;
            }

        // Marks the loaded object as existing and unchanged, then caches it so later FetchInternal
        // calls return this same instance.
        MarkOld();
        Cache.GetCache().Add(this);
        SuppressEvent = false;
    }

    /// <summary>
    /// Deletes the descendants.
    /// </summary>
    protected override void DeleteDescendants()
    {
    }

    /// <summary>
    /// To write the Object Related Propert(ies) to the provided Writer.
    /// The Object Property(ies) plus the Object Type Identifier (must be written
    /// by the child object) have to be written to signal the type of Object
    /// </summary>
    /// <param name="writer">Writer object that has the WriteType functions.</param>
    internal override void WriteProperties(IWriter writer)
    {
        writer.Write("Id", this.Id);
        // A deleted object writes only its Id, which is enough to identify the row.
        if (!this.IsDeleted)
        {
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("ObjectType", (ushort)this.ObjectType);
            // Null is saved as an empty string; the ImagePath getter turns it back into null.
            writer.Write("ImagePath", this.imagePath != null ? this.imagePath : string.Empty);
            writer.Write("FloorPlanId", this.BelridorParent.Id);
            writer.Write("Revision", (int?)this.Revision);
            writer.Write("PageNumber", (int?)this.PageNumber);
            writer.WriteDouble("ScaleCanvasValue", this.ScaleCanvasValue == null ? (double?)null : Convert.ToDouble(this.ScaleCanvasValue));
            writer.WriteDouble("ScalePhysicalValue", this.ScalePhysicalValue == null ? (double?)null : Convert.ToDouble(this.ScalePhysicalValue));
            // The enum is saved through its Int16 value, matching the GetInt16 read in
            // InitializeFromDatabase.
            writer.WriteDouble("ScaleUnitType", Convert.ToDouble(Convert.ToInt16(this.FloorPlanScaleUnitType)));
            writer.WriteDouble("PixelPerInch", Convert.ToDouble(this.PixelPerInch));

            writer.Write("BasedOnDocumentName", this.BasedOnDocumentName);
            // Writes the field directly, so a null date is written as null.
            writer.Write("BasedOnDocumentDate", this.basedOnDocumentDate);
        }
    }

    /// <summary>
    /// Sets the property in + internal.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="propertyValue">The property value.</param>
    /// <returns>The property value.</returns>
    public override object SetPropertyInternal(string propertyName, object propertyValue)
    {
        // Registered rules run before any field changes, so a value that fails validation is never
        // stored.
        BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
        object retVal;

        switch (propertyName)
        {
            case "Revision":
                // Each case returns the previous value, not the new one.
                retVal = this.revision;
                int newrevision = Convert.ToInt32(propertyValue);
                if (newrevision != this.revision)
                {
                    this.revision = newrevision;
                    this.RaisePropertyChangeAndMarkDirty("Revision");
                }

                break;
            case "ScaleCanvasValue":
                retVal = this.scaleCanvasValue;
                double? newScaleCanvasValue = propertyValue == null ? (double?)null : Convert.ToDouble(propertyValue);
                if (newScaleCanvasValue != this.scaleCanvasValue)
                {
                    this.scaleCanvasValue = newScaleCanvasValue;
                    this.RaisePropertyChangeAndMarkDirty("ScaleCanvasValue");
                    // The ratio depends on both scale values, so listeners are told that it
                    // changed too.
                    this.RaisePropertyChangeAndMarkDirty("ScaleCanvasToPhysicalRatio");
                }

                break;
            case "ScalePhysicalValue":
                retVal = this.scalePhysicalValue;
                double? newScalePhysicalValue = propertyValue == null ? (double?)null : Convert.ToDouble(propertyValue);
                if (newScalePhysicalValue != this.scalePhysicalValue)
                {
                    this.scalePhysicalValue = newScalePhysicalValue;
                    this.RaisePropertyChangeAndMarkDirty("ScalePhysicalValue");
                    this.RaisePropertyChangeAndMarkDirty("ScaleCanvasToPhysicalRatio");
                }

                break;
            case "FloorPlanScaleUnitType":
                retVal = this.floorPlanScaleUnitType;
                // Direct cast: the value must already be a FloorPlanScaleUnitType or its boxed
                // form.
                FloorPlanScaleUnitType newFloorPlanScaleUnitType = (FloorPlanScaleUnitType)propertyValue;
                if (newFloorPlanScaleUnitType != this.floorPlanScaleUnitType)
                {
                    this.floorPlanScaleUnitType = newFloorPlanScaleUnitType;
                    this.RaisePropertyChangeAndMarkDirty("FloorPlanScaleUnitType");
                }

                break;
            case "BasedOnDocumentName":
                retVal = this.basedOnDocumentName;
                string newBasedOnDocumentName = (string)propertyValue;
                if (this.basedOnDocumentName != newBasedOnDocumentName)
                {
                    this.basedOnDocumentName = newBasedOnDocumentName;
                    this.RaisePropertyChangeAndMarkDirty("BasedOnDocumentName");
                }

                break;
            case "BasedOnDocumentDate":
                retVal = this.basedOnDocumentDate;
                DateTime? newBasedOnDocumentDate = (DateTime?)propertyValue;
                // Changes when a date is first set, or when a set date differs from the new one
                // (including being cleared to null); null to null changes nothing.
                if (this.basedOnDocumentDate == null && newBasedOnDocumentDate != null ||
                    this.basedOnDocumentDate != null && this.basedOnDocumentDate != newBasedOnDocumentDate)
                {
                    this.basedOnDocumentDate = newBasedOnDocumentDate;
                    this.RaisePropertyChangeAndMarkDirty("BasedOnDocumentDate");
                }

                break;
            default:
                // Names not handled here are passed to the base class.
                retVal = base.SetPropertyInternal(propertyName, propertyValue);
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Deletes the internal.
    /// </summary>
    protected override void DeleteInternal()
    {
        // The base deletion runs first; the image file is removed afterwards only when it exists
        // on disk and no other sheet uses it.
        base.DeleteInternal();

        if (!string.IsNullOrEmpty(this.AbsoluteImagePath) && File.Exists(this.AbsoluteImagePath))
        {
            // Check if any other floor plan is using the same imagePath
            if (!this.AnyFloorPlanHasSameImagePath())
            {
                FileManager.TryDelete(this.AbsoluteImagePath);
            }
        }
    }

    /// <summary>
    /// Check if any other floor plans have the same imagepath
    /// </summary>
    /// <returns></returns>
    public bool AnyFloorPlanHasSameImagePath()
    {
        // Images on this image's own parent sheet are skipped, so only other floor plans can keep
        // the file in use.
        bool isImageUsed = false;
        foreach (GraphicalSheet floorPlans in Project.Fetch().GetFloorPlanGraphicalItems())
        {
            if (floorPlans != this.BelridorParent)
            {
                foreach (FloorPlanImage fpImageInFloorPlans in floorPlans.ObservableFloorPlanImages)
                {
                    // Paths are compared as absolute strings with ordinal equality, so the same
                    // file written with different casing or separators counts as a different path.
                    if (fpImageInFloorPlans.AbsoluteImagePath == this.AbsoluteImagePath)
                    {
                        isImageUsed = true;
                        break;
                    }
                }
            }

            if (isImageUsed)
            {
                break;
            }
        }

        return isImageUsed;
    }

    /// <summary>
    /// DBs the fetch.
    /// </summary>
    /// <param name="id">The id.</param>
    protected void DBFetch(uint id)
    {
        // Loads a single row by id; if a row is found, InitializeFromDatabase also adds the object
        // to the cache.
        using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FloorPlanImage"))
        {
            dbProvider.Add("@InpFloorPlanImageId", (uint?)id);
            IBelridorDataReader reader = dbProvider.ExecuteReader();
            if (reader.Read())
            {
                this.InitializeFromDatabase(reader);
            }
        }
    }

    /// <summary>
    /// Clones the internal.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <returns>The domain object base</returns>
    protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
    {
        // The new image is created and added to the target sheet first, with the same path, page
        // and resolution, so the copy shares the image file instead of duplicating it.
        var floorPlanImage = ((GraphicalSheet)parent).AddNewFloorPlanImage(this.ImagePath, this.PageNumber, this.PixelPerInch);

        // adding the new object to the map created when cloning
        ClipboardContext.Instance.Cache.Add(this, floorPlanImage);
        // Copies the remaining values after the clipboard mapping from original to copy has been
        // recorded. Revision is not copied.
        this.CopySingleChildPropertyInternal(floorPlanImage);

        return floorPlanImage;
    }

    /// <summary>
    /// Copies single child property internal.
    /// </summary>
    /// <param name="target">The target.</param>
    protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
    {
        FloorPlanImage floorPlanImage = (FloorPlanImage)target;
        // Goes through setters, so each change raises notifications and marks the copy dirty; the
        // public ones also pass business-rule prevalidation.
        floorPlanImage.PixelPerInch = this.PixelPerInch;
        floorPlanImage.BasedOnDocumentDate = this.BasedOnDocumentDate;
        floorPlanImage.BasedOnDocumentName = this.BasedOnDocumentName;
        floorPlanImage.ScaleCanvasValue = this.ScaleCanvasValue;
        floorPlanImage.ScalePhysicalValue = this.ScalePhysicalValue;
        floorPlanImage.FloorPlanScaleUnitType = this.FloorPlanScaleUnitType;
        floorPlanImage.PageNumber = this.PageNumber;
    }

    /// <summary>
    /// Stores the new source values and then resizes the parent sheet to the new image's size, so
    /// the sheet matches the image that replaced it.
    /// </summary>
    internal void UpdateFloorPlanImageInternal(string imagePath, int pageNumber, double pixelPerInch, Size newImageSize)
    {
        this.ImagePath = imagePath;
        this.PageNumber = pageNumber;
        this.PixelPerInch = pixelPerInch;
        ((GraphicalSheet)this.BelridorParent).SetSize(newImageSize);
    }

    public void UpdateFloorPlanImage(string imagePath, int pageNumber, double pixelPerInch)
    {
        // Updates from outside go through the command, which the CanUpdateFloorPlanImage rule from
        // the static constructor applies to.
        new Gulliver.DomainObjects.Commands.UpdateFloorPlanImageCommand(this, imagePath, pageNumber, pixelPerInch).Execute();
    }

    /// <summary>
    /// Used to check whether new imported image dimension is grater than existing image dimension 
    /// If the new image dimension is greater return true else false.
    /// </summary>
    /// <param name="newImportImageSize"></param>
    /// <param name="pixelPerInchNew"></param>
    /// <param name="checkForNewImageIsLarger">
    /// Boolean to distinguish the existing usage to check for new image replacement and 
    /// the current usage (to check whether all the existing drawing objects fits inside the new image)
    /// If true it checks as part of existing usage (to check for new image replacement).
    /// If false it checks as part of this usage (whether all the existing drawing objects fits inside the new image).
    /// </param>
    /// <param name="windowSizes">out variable used to return the Sizes of new image and the existing image</param>
    /// <returns></returns>
    public bool CompareImageSize(Size newImportImageSize, double pixelPerInchNew, bool checkForNewImageIsLarger, out double[] windowSizes)
    {
        // Image window size in Inch. [0] - width & [1] - height
        var importedImageWindowSize = new double[2];
        // Existing Image window size in Inch. [0] - width & [1] - height
        var currentImageWindowSize = new double[2];
        // Existing Image window size minus pageSizeThreshold value (0.05) in Inch. [0] - width & [1] - height
        var currentImageWindowSizeWithThreshold = new double[2];
        // Stays false, and all window sizes stay 0, when the sheet has no child graphical objects
        // or either resolution is zero.
        double diffWidth = 0.0D;
        double diffHeight = 0.0D;
        bool isImageSizeToBeGrater = false;
        var graphicalSheet = (GraphicalSheet)this.BelridorParent;

        if (graphicalSheet.HasChildGraphicalObjects)
        {
            var currentPixelPerInch = this.PixelPerInch;
            if (pixelPerInchNew != 0.0D && currentPixelPerInch != 0.0D)
            {
                // Calculation for new Image dimension in inch.
                importedImageWindowSize[0] = Math.Round(DomainUtilityFunctions.GetDouble(DomainUtilityFunctions.GetInteger(newImportImageSize.Width, MathTypeEnum.Round), MathTypeEnum.Round) / pixelPerInchNew, 2);
                // Pixels are rounded to whole numbers, divided by the resolution and rounded to
                // two decimals. Example: 1700 px at 200 px/inch gives 8.5 inches.
                importedImageWindowSize[1] = Math.Round(DomainUtilityFunctions.GetDouble(DomainUtilityFunctions.GetInteger(newImportImageSize.Height, MathTypeEnum.Round), MathTypeEnum.Round) / pixelPerInchNew, 2);

                // Calculation for Existing Image dimension in inch.
                var existingImageSize = graphicalSheet.Size;
                // The existing size comes from the parent sheet and is divided by this image's
                // current resolution. Example: 850 px at 100 px/inch gives 8.5 inches.
                currentImageWindowSize[0] = Math.Round(DomainUtilityFunctions.GetDouble(DomainUtilityFunctions.GetInteger(existingImageSize.Width, MathTypeEnum.Round), MathTypeEnum.Round) / currentPixelPerInch, 2);
                currentImageWindowSize[1] =Math.Round( DomainUtilityFunctions.GetDouble(DomainUtilityFunctions.GetInteger(existingImageSize.Height, MathTypeEnum.Round), MathTypeEnum.Round) / currentPixelPerInch, 2);

                // Calculation for Existing Image dimension minus 0.05 inch in inch.
                currentImageWindowSizeWithThreshold[0] = Math.Round(currentImageWindowSize[0] - pageSizeThreshold, 2);
                // Example: 8.5 inches minus 0.05 gives a threshold of 8.45 inches.
                currentImageWindowSizeWithThreshold[1] = Math.Round(currentImageWindowSize[1] - pageSizeThreshold, 2);

                // Image size validation check
                if (checkForNewImageIsLarger && importedImageWindowSize[0] == currentImageWindowSize[0] && importedImageWindowSize[1] == currentImageWindowSize[1])
                {
                    // Used when checkForNewImageIsLarger is true
                    // When we import a image with same dimension as the existing image, no need to check or replace the image. 
                    isImageSizeToBeGrater = false; // Though this is same as the default value, this is added intentioanlly.
                }
                else if (checkForNewImageIsLarger && importedImageWindowSize[0] >= currentImageWindowSizeWithThreshold[0] && importedImageWindowSize[1] >= currentImageWindowSizeWithThreshold[1])
                {
                    // Used when checkForNewImageIsLarger is true
                    // check whether new image size (height and width) is greater than existing image
                    isImageSizeToBeGrater = true;
                }
                else if (!checkForNewImageIsLarger)
                {
                    // Used when checkForNewImageIsLarger is false
                    // To check whether all existing drawing objects are within the newly imported page area or not
                    if (importedImageWindowSize[0] < currentImageWindowSizeWithThreshold[0] || importedImageWindowSize[1] < currentImageWindowSizeWithThreshold[1])
                    {
                        // In fit-check mode, true means the new page is smaller than the existing
                        // one minus the tolerance on at least one side. Example: a new width of
                        // 8.40 against a threshold of 8.45 returns true.
                        isImageSizeToBeGrater = true;
                    }
                }
            }
        }

        // Order: new width, new height, current width, current height, all in inches.
        windowSizes = new[] { importedImageWindowSize[0], importedImageWindowSize[1], currentImageWindowSize[0], currentImageWindowSize[1] };
        return isImageSizeToBeGrater;
    }

    /// <summary>
    /// Checks if the specified new image imopted has size more that the page size provoded during New Create.
    /// </summary>
    /// <param name="imagePath"></param>
    /// <param name="pixelPerInchNew"></param>
    /// <returns></returns>
    public bool IsNewImageWithinRange(string imagePath, double pixelPerInchNew)
    {
        // Measures only page 1 of the file at the new resolution.
        Size newImportImageSize = DocumentSizeProvider.GetSize(imagePath, 1, pixelPerInchNew);
        double[] windowSize;
        // Uses replacement mode: true when the new page is at least the existing size minus 0.05
        // inch on both sides and not exactly equal to it. The window sizes are discarded.
        return this.CompareImageSize(newImportImageSize, pixelPerInchNew, true, out windowSize);
    }
}
