/*
 * Shape data reduced to one point with an alignment, plus a list of connection info entries. The
 * list always starts with one entry built from the constructor flag, and SetConnectionInfoDatas
 * replaces it entirely. Equality compares the position to five decimals and the alignment, and
 * ignores connection info.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.DomainObjects
{
    public class SinglePointData : ShapeData
    {
        /// <summary>
        /// Starts with one connection-representative entry.
        /// </summary>
        public SinglePointData()
            : this(true)
        {
        }

        /// <summary>
        /// No Need to check SetChanged when no universe is there hence this variable is not declared with "DataCopier".
        /// </summary>
        private List<ConnectionInfoData> connectionInfoDataList = new();

        public SinglePointData(bool isConnectionRepresentative)
        {
            this.connectionInfoDataList.Add(new ConnectionInfoData(isConnectionRepresentative));
        }

        /// <summary>
        /// Written for 020's DeviceHandler, which marks the shape data of a receptacle load device
        /// as a zoning device.
        /// </summary>
        public SinglePointData(bool isZoningDevice, bool isConnectionRepresentative = true)
            : this(isConnectionRepresentative)
        {
            this.IsZoningDevice = isZoningDevice;
        }

        public bool IsZoningDevice { get; }

        public SinglePointData(Point point, ContentAlignment pointPosition)
            : this(true)
        {
            this.Point = point;
            this.PointPosition = pointPosition;
        }

        public ContentAlignment PointPosition { get; set; }

        public Point Point { get; set; }

        /// <summary>
        /// this will not work for the isNormListEquals funct for getting semantic changes
        /// </summary>
        internal IReadOnlyList<ConnectionInfoData> ConnectionInfoDataList
        {
            get
            {
                return this.connectionInfoDataList.AsReadOnly();
            }
        }

        public bool IsConnectionRepresentative
        {
            get
            {
                // True when any entry is representative; an empty list set through
                // SetConnectionInfoDatas gives false.
                return this.connectionInfoDataList.Any(cid => cid.IsConnectionRepresentative);
            }
        }

        public override void Translate(double deltaX, double deltaY)
        {
            // Point is a struct, so a copy is changed and written back; assigning this.Point.X
            // directly would not compile.
            var point = this.Point;
            point.X += deltaX;
            point.Y += deltaY;
            this.Point = point;
        }

        /// <summary>
        /// A point shape has no extent, so its point is returned as the left-top corner.
        /// </summary>
        public override Point? GetLeftTopPoint()
        {
            return this.Point;
        }

        public void SetConnectionInfoDatas(IList<ConnectionInfoData> connectionInfoDatas)
        {
            this.connectionInfoDataList.Clear();
            this.connectionInfoDataList.AddRange(connectionInfoDatas);
        }

        public override bool IsValueEqualTo(object objectToCompare)
        {
            var result = false;
            var singlePointData = objectToCompare as SinglePointData;
            // Example: X values 1.000004 and 1.000001 both round to 1.00000 and count as equal.
            if (singlePointData != null &&
                 Math.Round(this.Point.X, 5) == Math.Round(singlePointData.Point.X, 5) &&
                 Math.Round(this.Point.Y, 5) == Math.Round(singlePointData.Point.Y, 5) &&
                 this.PointPosition == singlePointData.PointPosition)
            {
                result = true;
            }

            return result;
        }

        public override Point GetAnchorPoint()
        {
            return this.Point;
        }

        internal ConnectionInfoData GetConnectionInfoAt(int index)
        {
            // Indices outside 0 to Count - 1 give null instead of throwing.
            if(connectionInfoDataList.Count > index && index >= 0)
            {
                return connectionInfoDataList[index];
            }
            return null;
        }
    }
}
