/*
 * Keeps, for each page view id, a callback that yields the drawing bounds and insertion point of a
 * PoE report page. Pages register a callback when they are created. Export code later looks up a
 * page by id and gets freshly computed PoEDrawingData, or null if nothing was registered. The
 * shared instance holds the map until cleanup empties it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    /// <summary>
    /// Class representing drawing data for a particular PoE page
    /// </summary>
    public class PoEDrawingData
    {
        /// <summary>
        /// This is a calculated reference point by Reporter for adding content
        /// to a pdf page, for example, picture and text. This is a Designer world
        /// (left, top) point, which is relative to the drawing view (Grid) size, and 
        /// Reporter will do page scaling, printing area scaling... etc.
        /// </summary>
        public Point InsertionPoint
        {
            get;
            private set;
        }

        /// <summary>
        /// This is the pdf page drawing bounds on a drawing view.
        /// </summary>
        public Rect Bounds
        {
            get;
            private set;
        }

        /// <summary>
        /// Without an explicit point, content is inserted at the top-left corner of the bounds; for
        /// example, bounds (10, 20, 300, 400) give insertion point (10, 20).
        /// </summary>
        public PoEDrawingData(Rect areaBounds)
            : this(areaBounds, areaBounds.TopLeft)
        {
        }

        public PoEDrawingData(Rect areaBounds, Point insertionPoint)
        {
            this.Bounds = areaBounds;
            this.InsertionPoint = insertionPoint;
        }
    }

    /// <summary>
    /// This Singleton class helps provide drawing data for each created PoE
    /// connection page. The drawing data is registered on page creation and
    /// retrieved when adding extra content in pdf file.
    /// </summary>
    public class PoEPageDrawingDataManager : Singleton<PoEPageDrawingDataManager>
    {
        /// <summary>
        /// Key: Page View uint property; Value: Drawing Data method delegate
        /// </summary>
        private Dictionary<uint, Func<PoEDrawingData>> viewDrawingData;

        /// <summary>
        /// Private, so code outside the class cannot construct it.
        /// </summary>
        private PoEPageDrawingDataManager()
        {
            viewDrawingData = new Dictionary<uint, Func<PoEDrawingData>>();
        }

        /// <summary>
        /// This method registers the DrawingData of a page to a method
        /// </summary>
        public void RegisterDrawingData(uint dataId, Func<PoEDrawingData> drawingDataMethod)
        {
            // A second registration for the same id replaces the earlier callback rather than
            // throwing, so the last registration wins.
            if (!viewDrawingData.ContainsKey(dataId))
                viewDrawingData.Add(dataId, drawingDataMethod);
            else
                viewDrawingData[dataId] = drawingDataMethod;
        }

        /// <summary>
        /// Get the PoEDrawingData with a given page view id(uint property). 
        /// This method will call the registered method(delegate) to get new 
        /// drawing data. If there's no found, return null.
        /// </summary>
        public PoEDrawingData GetDrawingData(uint dataId)
        {
            PoEDrawingData poeDrawingData = null;
            if (viewDrawingData.ContainsKey(dataId))
            {
                // The callback runs on every lookup, so each call gets whatever the callback
                // computes at that moment rather than a cached value; an exception from the
                // callback propagates to the caller.
                poeDrawingData = viewDrawingData[dataId].Invoke();
            }
            return poeDrawingData;
        }

        /// <summary>
        /// Method to cleanup all objects referenced in this singleton class.
        /// </summary>
        protected override void OnCleanUp()
        {
            // Drops all callbacks and whatever they capture; ids must be registered again before
            // lookups return data instead of null.
            viewDrawingData.Clear();
        }
    }
}
