/*
 * Wraps one page of an imported document as a bindable preview item that holds its page number,
 * DPI, floor name, associated area, zoom, pan and rotation state, raising PropertyChanged so a
 * view can follow each value. The bitmap is produced lazily: the first read of ImageSource starts
 * a background task that renders the page into ImageArray, decodes it into a frozen BitmapFrame,
 * clears the bytes and then notifies through the application dispatcher. RotatePDFImage renders
 * the page again at 96 DPI, turns it by RotationAmount and replaces the image. Both paths consult
 * and set IsTransformInProgress before rendering, and both run under the one cancellation token
 * that StopImagePreview cancels.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using System.Windows.Media;
using System.ComponentModel;
using System.IO;
using System.Windows.Controls;
using WebSupergoo.ABCpdf13.Internal;
using WebSupergoo.ABCpdf13;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Drawing;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using System.CodeDom;
using Belridor.Gulliver.DomainObjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Belridor.Gulliver.FloorPlan.Drawing;

namespace Belridor.Gulliver.FloorPlan.Import
{
    /// <summary>
    /// Represents a floor of building design
    /// </summary>
    public class FloorPlanPreview : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="floorDocument">DocumentObject</param>
        /// <param name="defaultName">Default FloorName</param>
        /// <param name="pageNumber">PageNumber</param>
        public FloorPlanPreview(IDocument floorDocument, string defaultName, uint pageNumber)
        {
            // Both the current name and DefaultName start from the given text, and writing the
            // field directly bypasses the FloorName setter, so the initial name is stored
            // untrimmed and without NameValidationHelper.
            floorName = DefaultName = defaultName;
            FloorDocument = floorDocument;
            NeedImport = true;
            PageNumber = pageNumber;
            // This is the document's own DPI for the page, whereas previews are rendered at
            // GetPreviewDPI or PreviewImageDPI.
            DPI = floorDocument.GetPageDPI((int)pageNumber);
            IsCopyRequired = floorDocument.IsCopyRequired;
            // The token is captured once, so after StopImagePreview cancels the source, later
            // loads and rotations scheduled with it are cancelled before they start.
            tokenSource = new CancellationTokenSource();
            cancellationToken = tokenSource.Token;
            // Runs during construction, when no PropertyChanged handler can be attached yet, so
            // the count is set without anyone being notified.
            UpdateNameSuggestionCount();
        }
        /// <summary>
        /// Same as the main constructor with "UntitledFloor" as both the initial FloorName and
        /// DefaultName.
        /// </summary>
        public FloorPlanPreview(IDocument floorDocument, uint pageNumber)
            : this(floorDocument, "UntitledFloor", pageNumber)
        {

        }
        #endregion
        #region Properties

        /// <summary>
        /// If invoked simulates Fit to container being clicked on the zoom control
        /// </summary>
        public bool FitToContainerCommandInvoker
        {
            get
            {
                return fitToContainerCommandInvoker;
            }
            set
            {
                // Setting the same value again raises nothing, so triggering the fit a second time
                // needs the value to change in between, for example true, then false, then true.
                if (fitToContainerCommandInvoker != value)
                {
                    fitToContainerCommandInvoker = value;
                    OnPropertyChanged("FitToContainerCommandInvoker");
                }
            }
        }

        /// <summary>
        /// Delivers IDocument Object
        /// </summary>
        public IDocument FloorDocument { get; set; }

        /// <summary>
        /// This delivers the SourcePath
        /// </summary>
        public string SourcePath
        {
            get
            {
                // Read from FloorDocument on every access, so replacing FloorDocument through its
                // public setter changes the path reported here.
                return FloorDocument.Path;
            }
        }
        /// <summary>
        /// Image to display House Plan preview during floor import.
        /// </summary>
        protected ImageSource imageSource;
        /// <summary>
        /// Reading this has a side effect: while no image exists and no transform is marked
        /// running, it starts the background load and returns null, and the view receives the
        /// bitmap later through the ImageSource notification.
        /// </summary>
        public virtual ImageSource ImageSource
        {
            get
            {
                if (imageSource == null && !IsTransformInProgress)
                {
                    LoadImageSource();
                }
                return imageSource;
            }
        }
        /// <summary>
        /// Load the image source asyncronously
        /// </summary>
        public virtual void LoadImageSource(Action callBack=null)
        {

            try
            {
                // The flag is set on the calling thread before the task is scheduled, so another
                // ImageSource read in the meantime sees it and does not start a second load.
                IsTransformInProgress = true;
                Task.Factory.StartNew(() =>
                {
                   // Runs on a thread-pool thread; GetImageSource freezes the bitmap it creates,
                   // which lets the UI thread use an image made on this worker.
                   GetImageSource(cancellationToken);
                }, cancellationToken).ContinueWith(task =>
                {
                    // Clearing the flag, the ImageSource notification and the optional callBack
                    // are queued to the application dispatcher, so they run on the UI thread after
                    // the load task has ended; the flag is cleared even if it failed or was cancelled.
                    Application.Current.Dispatcher.BeginInvoke(new Action(()=> { 
                    IsTransformInProgress = false;
                    if (task.Status != TaskStatus.RanToCompletion)
                        return;
                    OnPropertyChanged("ImageSource");
                    if (callBack != null)
                            callBack();
                }));
                });
            }
            catch (TaskCanceledException)
            {
                return;
            }
        }
        public void StopImagePreview()
        {
            // A render already inside GetImageSource sees the cancellation only at its single
            // check after the page bytes are fetched; tasks not yet started are not run.
            tokenSource.Cancel();
        }

        /// <summary>
        /// Deliver the Boolean object saying this floor preview needs import
        /// </summary>
        public bool NeedImport
        {
            get
            {
                return needImport;
            }
            set
            {
                // Notifies on every assignment, even an unchanged one, and the indexer answers a
                // NeedImport query that finds it true by raising FloorName again.
                needImport = value;
                OnPropertyChanged("NeedImport");
            }
        }

        /// <summary>
        /// Delivers the pate number.
        /// </summary>
        public uint PageNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Deliver the DPI
        /// </summary>
        public double DPI
        {
            get;
            private set;

        }


        /// <summary>
        /// Delivers the floor Name
        /// </summary>
        public string FloorName
        {
            get
            {
                return floorName;
            }
            // The candidate is trimmed before validation and storage, and an invalid name is
            // dropped with no notification, so the old name stays. The inequality test uses the
            // untrimmed input, so " Ground" against a stored "Ground" passes, trims to the same
            // name and raises FloorName again. A null value reaches Trim and throws unless
            // floorName is null as well, in which case the inequality test is false and nothing
            // happens.
            set
            {
                //If value is -Valid and - not the same as the existing floor
                if (floorName != value && NameValidationHelper.ValidateName(value.Trim()))
                {
                    floorName = value.Trim();
                    OnPropertyChanged("FloorName");
                }
            }
        }

        /// <summary>
        /// Holds the name the preview was created with; it is set in the constructor and no public
        /// member changes it.
        /// </summary>
        public string DefaultName
        {
            get;
            private set;
        }

        /// <summary>
        /// Delivers the Default area associated
        /// </summary>
        public Area AssociatedArea
        {
            get
            {

                return associatedArea;
            }
            set
            {
                if (associatedArea != value)
                {
                    // Choosing a different area clears any message set earlier through SetError
                    // and raises Error and HasError where they change.
                    associatedArea = value;
                    SetError(null);
                    //Notify the property is changed.
                    OnPropertyChanged("AssociatedArea");
                }
            }
        }

        /// <summary>
        /// Copied from the document once in the constructor; it is a stored value and does not
        /// follow later changes on the document.
        /// </summary>
        public bool IsCopyRequired
        {
            private set;
            get;
        }

        /// <summary>
        /// Default Error string
        /// </summary>
        public string Error
        {
            get
            {
                return error;
            }
            private set
            {
                // Compare with ignoreCase false treats null as equal only to null and less than
                // any string, so going from null to an empty string still counts as a change and
                // raises Error once.
                if (string.Compare(error, value, false) != 0)
                {
                    error = value;
                    OnPropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// Setter and getter for hasError
        /// </summary>
        public bool HasError
        {
            get
            {
                return this.hasError;
            }
            private set
            {
                if (this.hasError != value)
                {
                    this.hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }
        /// <summary>
        /// A flag that is used to check whether a transform is running in the background thread
        /// </summary>
        private bool isTransformInProgress = false;

        /// <summary>
        /// Written by the loading and rotation paths and read by the waiting loop in
        /// RotatePDFImageInternal on a worker thread; the setter notifies on every write, even an
        /// unchanged value.
        /// </summary>
        public bool IsTransformInProgress
        {
            get { return isTransformInProgress; }
            set
            {
                isTransformInProgress = value;
                OnPropertyChanged("IsTransformInProgress");
            }
        }
        /// <summary>
        /// Holds encoded page bytes between rendering and decoding; GetImageSource always clears it
        /// in its finally block, while UpdateImageSource leaves the rotated BMP bytes in place.
        /// </summary>
        public virtual byte[] ImageArray
        {
            get;
            protected set;
        }
        #endregion

        #region Fields

        /// <summary>
        /// To Store the Error
        /// </summary>
        private string error;

        /// <summary>
        /// String to filter unwnted characters.
        /// </summary>
        private const string printableCharFilter = @"^[\w\p{P}\s\p{S}]*$";

        /// <summary>
        /// String to restrict backspace
        /// </summary>
        private const string backSpaceFilter = @"^[^\\]*$";
        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Helper string
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // The local error is never assigned, so every query returns an empty string; each
                // query also clears the stored Error and HasError through SetError, so an error
                // set earlier disappears whenever a binding asks about any property.
                string error = String.Empty;


                // Clear old error first.
                SetError(null);

                propertyName = propertyName ?? String.Empty;

                // Check whether the property has corrected its invalid state. 
                // This will make the "Ok" enabled again.
                if (propertyName == "NeedImport" && this.NeedImport)
                {
                    // ...because the NeedImport property depends on the FloorName property this 
                    // check is necessary for recognizing changes to the FloorName property.
                    OnPropertyChanged("FloorName");
                }

                return error;

            }
        }
        #endregion

        #region No Sparse Code/Comments
        /// <summary>
        /// Rotation applied to the preview, in degrees between 0 and 359
        /// </summary>
        public int RotationAmount
        {
            get
            {
                // The getter normalizes the stored value to 0..359 and writes it back, because C#
                // % keeps the sign of the dividend: a stored -90 gives -90 % 360 = -90, then 360 +
                // -90 = 270.
                rotationAmount = rotationAmount % 360;
                if (rotationAmount < 0)
                {
                    rotationAmount = 360 + rotationAmount;
                }
                return rotationAmount;
            }
            // The setter only reduces modulo 360 and keeps the sign: 450 stores 90, while -450
            // stores -90, which the getter later turns into 270. Nothing is notified and no image
            // is updated until RotatePDFImage is called.
            set { rotationAmount = value % 360; }
        }

        /// <summary>
        /// Zoom Level of preview, associated with it.
        /// </summary>
        public double ZoomLevel
        {
            get { return this.zoomLevel; }
            set
            {
                // Notifies on every assignment, including an unchanged value.
                this.zoomLevel = value;
                this.OnPropertyChanged("ZoomLevel");
            }
        }


        ///For zooming preview.
        public bool InPanMode
        {
            get { return this.inPanMode; }
            set
            {
                // Notifies on every assignment, including an unchanged value.
                this.inPanMode = value;
                this.OnPropertyChanged("InPanMode");
            }
        }


        /// <summary>
        /// Number of valid floor name suggestion for import gadget
        /// </summary>
        public int NameSuggestionCount
        {
            get { return this.nameSuggestionCount; }
            set
            {
                // Notifies on every assignment; the constructor sets it before any handler can be
                // attached.
                this.nameSuggestionCount = value;
                this.OnPropertyChanged("NameSuggestionCount");
            }
        }


        /// <summary>
        /// Returns the media box as per PDF
        /// </summary>
        public Rect GetPDFMediaBox()
        {
            // Asks FloorDocument for the page each time, with the uint page number cast to int;
            // nothing is cached.
            return FloorDocument.GetPDFDocument((int)this.PageNumber).GetMediaBox();
        }

        /// <summary>
        /// rotating pdf
        /// </summary>
        public void RotatePDFImage()
        {
            // Starts the first attempt with a retry count of zero; RotatePDFImageInternal is async
            // void, so this returns as soon as its first await yields and hands back no task to
            // wait on.
            this.RotatePDFImageInternal(0);
        }
        private async void RotatePDFImageInternal(uint retry)
        {
            try
            {
                // Spins on a worker thread until no other render is marked in progress, so a
                // rotation waits for the lazy load or an earlier rotation to finish. The token
                // affects this wait only before it starts; the loop itself does not check it.
                await Task.Run(() => { while (IsTransformInProgress) { } }, cancellationToken);
                // Marked before rendering so that an ImageSource read during the rotation does not
                // start the lazy load in parallel.
                IsTransformInProgress = true;
                await Task.Run(() =>
                {
                    try
                    {
                        UpdateImageSource();
                    }
                    finally
                    {
                        // The flag is cleared through the dispatcher, so its change notification is
                        // raised on the UI thread and not on the worker.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            IsTransformInProgress = false; }));
                    }
                }, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return;
            }
            catch (PDFException)
            {
                // A PDFException from either awaited task starts a new attempt without awaiting
                // it. With maxRetry = 1, the first failure makes retry 1 and 1 <= 1 allows one
                // more attempt; a second failure makes retry 2 and is dropped.
                if (++retry <= maxRetry)
                {
                    this.RotatePDFImageInternal(retry);
                }
            }
        }

        /// <summary>
        /// Helper function to set the Error with given Error string
        /// </summary>
        /// <param name="errorString">Error string to Set</param>
        public void SetError(string errorString)
        {
            // Null and empty both mean no error: HasError becomes false and Error becomes empty.
            // Any other text, including whitespace, sets HasError to true.
            if (String.IsNullOrEmpty(errorString))
            {
                HasError = false;
                Error = String.Empty;
            }
            else
            {
                HasError = true;
                Error = errorString;
            }
        }
        #endregion

        #region Extension method for IDocument

        /// <summary>
        /// Load the Image Source
        /// </summary>
        /// <param name="cancellationToken">Token used to stop loading the preview</param>
        private void GetImageSource(CancellationToken cancellationToken)
        {
            // Does nothing once a bitmap exists, so a second load keeps the current image;
            // UpdateImageSource replaces imageSource directly instead.
            if (this.imageSource == null)
            {
                try
                {
                    // GetByteArray is virtual, so a derived class decides how ImageArray is
                    // filled; if it leaves ImageArray null, imageSource stays null and the getter
                    // will try again later.
                    GetByteArray();
                    // Cancellation is checked once, after the render has finished; throwing here
                    // skips decoding, and the finally block still clears the bytes.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                    }

                    if (this.ImageArray != null)
                    {
                        using (MemoryStream memoryStream = new MemoryStream(this.ImageArray))
                        {
                            // Disable warning C6518 - WrappingStream has similar workaround as in BitmapFrame operation
#pragma warning disable 6518
                            using (WrappingStream wrappingStream = new WrappingStream(memoryStream))
#pragma warning restore 6518
                            {
                                // BitmapCacheOption.OnLoad decodes the whole image while the
                                // streams are open, so the bitmap stays usable after both are
                                // disposed. Freezing it lets the UI thread use it even though it
                                // was made on a worker.
                                this.imageSource = BitmapFrame.Create(wrappingStream, this.GetBitmapCreateOption(), BitmapCacheOption.OnLoad);
                                if (this.imageSource.CanFreeze)
                                {
                                    this.imageSource.Freeze();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on success, cancellation or failure, so the encoded bytes are released
                    // in every case.
                    this.ClearImageArray();
                }
            }
        }
        /// <summary>
        /// Releases memory alloctaed to ImageArray
        /// </summary>
        protected virtual void ClearImageArray()
        {
            //We need to do dispose the image array at the end so assiging it null.
            this.ImageArray = null;
        }
        /// <summary>
        /// Virtual so that derived previews can pick another render resolution; the base returns
        /// the fixed 96.
        /// </summary>
        protected virtual double? GetPreviewDPI()
        {
            return PreviewImageDPI;
        }

        /// <summary>
        /// Override this to change default behaviour in derived classes.
        /// </summary>
        /// <returns>Returns BitmapCreateOptions.IgnoreImageCache.</returns>
        protected virtual BitmapCreateOptions GetBitmapCreateOption()
        {
            // IgnoreImageCache makes WPF decode from the given stream instead of reusing an image
            // from its cache.
            return BitmapCreateOptions.IgnoreImageCache;
        }

        /// <summary>
        /// Reloads the page image, applies the current rotation and refreshes the preview.
        /// </summary>
        private void UpdateImageSource()
        {
            // Renders at the fixed PreviewImageDPI and not through GetPreviewDPI, so a derived
            // class's resolution override does not apply to rotated previews.
            this.ImageArray = FloorDocument.GetPageImage((int)this.PageNumber, PreviewImageDPI);
            byte[] pageImage = this.ImageArray;
            // ImageConverter decodes the page bytes into a System.Drawing bitmap so that
            // RotateFlip can turn it.
            System.Drawing.Image image = (Bitmap)new ImageConverter().ConvertFrom(pageImage);
            // Only exactly 90, 180 and 270 rotate the image. Any other RotationAmount, such as 0
            // or 45, falls to the default case and leaves the page unturned.
            switch (RotationAmount)
            {
                case 90:
                    image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case 180:
                    image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    break;
                case 270:
                    image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
                default:
                    image.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                    break;
            }
            try
            {
                using (MemoryStream rotatedStream = new MemoryStream())
                {
                    // Re-encoding as BMP replaces ImageArray with the turned pixels, which
                    // BitmapFrame then decodes into the new preview.
                    image.Save(rotatedStream, ImageFormat.Bmp);
                    this.ImageArray = rotatedStream.ToArray();
                }

                if (this.ImageArray != null)
                {
                    using (MemoryStream memoryStream = new MemoryStream(this.ImageArray))
                    {
                        using (WrappingStream wrappingStream = new WrappingStream(memoryStream))
                        {
                            // This path always uses IgnoreImageCache rather than
                            // GetBitmapCreateOption, so a derived class's override of that option
                            // does not apply here.
                            this.imageSource = BitmapFrame.Create(wrappingStream, BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad);
                            if (this.imageSource.CanFreeze)
                            {
                                this.imageSource.Freeze();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                image.Dispose();
            }
            // Errors while encoding or decoding are caught above, and the notification is raised
            // either way. Because this method runs inside Task.Run, the notification is raised on
            // a worker thread.
            OnPropertyChanged("ImageSource");
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Populates the number of floor name suggestions found in the PDF document.
        /// </summary>
        private void UpdateNameSuggestionCount()
        {
            // The cast yields null for any document that is not an ABCPDFDocument;
            // NameSuggestionCount then keeps its default of zero.
            ABCPDFDocument abcpdfDoc = PDFProvider.GetPDFDocument(FloorDocument.Path) as ABCPDFDocument;

            if (abcpdfDoc != null)
            {
                INameDataProvider PNameProvider = new PDFNameDataProvider();
                // GetNameCount receives the underlying ABCpdf document, and its result is stored
                // in NameSuggestionCount.
                NameSuggestionCount = PNameProvider.GetNameCount(abcpdfDoc.NativeDoc);
            }
        }

        /// <summary>
        /// Loads the page image at the preview resolution into ImageArray
        /// </summary>
        protected virtual void GetByteArray()
        {
            // Uses GetPreviewDPI, so a derived class can change the resolution of the first
            // preview load.
            this.ImageArray = FloorDocument.GetPageImage((int)this.PageNumber, GetPreviewDPI());
        }
        #endregion

        #region Fields

        // Maximum number of retries when rotating the PDF image
        private const uint maxRetry = 1;

        /// <summary>
        /// Represents the floor Name
        /// </summary>
        private string floorName;

        /// <summary> 
        /// Represents the area associated with this preview.
        /// </summary>
        private Area associatedArea;

        /// <summary>
        /// Represents the boolean for the error object.
        /// </summary>
        private bool hasError;

        /// <summary>
        /// Represents the boolean whether the floor needs to be imported or not
        /// </summary>
        private bool needImport;

        /// <summary> 
        /// Cancellation Token to control multi threading
        /// </summary>
        CancellationTokenSource tokenSource;

        /// <summary> 
        /// Cancellation Token to control multi threading
        /// </summary>
        CancellationToken cancellationToken;

        /// <summary>
        /// Image source preview dpi OOPS Limitation
        /// </summary>
        private const double PreviewImageDPI = 96;

        /// <summary>
        /// Rotation amount used in preview.
        /// </summary>
        private int rotationAmount;

        /// <summary>
        /// Zoom Level of preview, Default is Fit to Windows.
        /// </summary>
        private double zoomLevel;

        /// <summary>
        /// For zooming preview.
        /// false Indicates that there is no zoomed state.
        /// </summary>
        private bool inPanMode;

        /// <summary>
        /// If true - simulates Fit to container being clicked on the zoom control
        /// </summary>
        private bool fitToContainerCommandInvoker;

        /// <summary>
        /// Number of valid floor name for import gadget
        /// </summary>
        private int nameSuggestionCount;

        #endregion

        #region INotifyPropertyChanged Members

        // Create the OnPropertyChanged method to raise the event

        /// <summary>
        /// Property Change Notifier
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// On Property Change
        /// </summary>
        /// <param name="propertyName">PropertyName</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // Handlers run synchronously on the thread that raises the change, which for
                // ImageSource from UpdateImageSource is a worker thread.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
