/*
 * Wraps a connection line so drawing data can be attached to it without changing it. The abstract
 * base forwards the cells, source, destination, line type, reference number and text replacement
 * contexts to the wrapped line, so a decorated line still reads as the same logical connection.
 * The physical-points decorator adds the drawn points, the line type and the page reference type,
 * all fixed at construction. It also adds a wire legend and a description that can be set later.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.DomainObjects.OneLine;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal abstract class ConnectionLineDecorator : ConnectionLine
    {
        /// <summary>
        /// Wrapped line, read on every forwarded property access, so later changes to it show
        /// through. Wrapping a decorator chains the forwarding.
        /// </summary>
        private IConnectionLine objToDecorate;
        public ConnectionLineDecorator(IConnectionLine objToDecorate)
        {
            this.objToDecorate = objToDecorate;
        }
        public override KeyValuePair<int, int> FromCell => objToDecorate.FromCell;
        public override KeyValuePair<int, int> ToCell => objToDecorate.ToCell;
        public override IList<OneLineTextReplacementPlaceHolder> TextReplacementContext => objToDecorate.TextReplacementContext;
        public override IOneLineItem FromSource => objToDecorate.FromSource;
        public override IOneLineItem ToDestination => objToDecorate.ToDestination;
        public override LineType LineType => objToDecorate.LineType;
        public override int ReferenceNumber => objToDecorate.ReferenceNumber;
        public override ConcurrentDictionary<int, IList<OneLineTextReplacementPlaceHolder>> GroupTextReplacementContexts => objToDecorate.GroupTextReplacementContexts;
        public override int ToGanagedIndex => objToDecorate.ToGanagedIndex;
        public override IOneLineZone LoadShedZone => objToDecorate.LoadShedZone;
        public override Interfaces.IPage ReferencingPage => objToDecorate.ReferencingPage;
    }

    internal class ConnectionLinePhysicalPointsDecorator : ConnectionLineDecorator, IPhysicalPointsDecorator
    {
        public ConnectionLinePhysicalPointsDecorator(IConnectionLine objToDecorate, ReadOnlyCollection<Point> points, ReferenceType pageReferenceType, ConnectionLineType connectionLineType) : base(objToDecorate)
        {
            PageReferenceType = pageReferenceType;
            Points = points;
            ConnectionLineType = connectionLineType;
        }

        /// <summary>
        /// Shorter form for lines that carry no page reference.
        /// </summary>
        public ConnectionLinePhysicalPointsDecorator(IConnectionLine objToDecorate, ReadOnlyCollection<Point> points, ConnectionLineType connectionLineType) : this(objToDecorate, points, ReferenceType.NO_Reference, connectionLineType)
        {
            
        }

        public ReadOnlyCollection<Point> Points { get; private set; }

        public ConnectionLineType ConnectionLineType { get; private set; }

        public ReferenceType PageReferenceType { get; private set; }

        /// <summary>
        /// Left null by both constructors and assigned afterwards when a legend is attached.
        /// </summary>
        public WireLegend WireLegend { get; set; }

        public ConnectionLineDescription ConnectionLineDescription { get; set; }
    }
    
}
