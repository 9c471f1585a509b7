// Stand-in for Syncfusion.Pdf.Grid.PdfGridRow: a row of cells, one per column.
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Pdf.Grid
{
    public class PdfGridRow
    {
        internal PdfGridRow(IEnumerable<object> values)
        {
            Cells = values.Select(v => new PdfGridCell { Value = v }).ToList();
        }

        public IReadOnlyList<PdfGridCell> Cells { get; }
    }
}
