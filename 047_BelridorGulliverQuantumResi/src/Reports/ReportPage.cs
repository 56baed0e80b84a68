/*
 * Pairs a laid-out page visual with the index of the last record it holds, so the next page can
 * start one record later.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportPage<T>
    {
        T visual;

        public ReportPage(int lastRecord, T visual)
        {
            this.LastRecord = lastRecord;
            this.visual = visual;
        }

        public int LastRecord { get; private set; }

        public T Visual
        {
            get
            {
                return this.visual;
            }
        }
    }
}
