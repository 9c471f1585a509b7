// Stand-in for Syncfusion.Pdf.Grid.PdfGridHeaderCollection: the header rows of a grid.
using System.Collections.Generic;

namespace Syncfusion.Pdf.Grid
{
    public class PdfGridHeaderCollection
    {
        internal readonly List<PdfGridRow> Rows = new List<PdfGridRow>();

        public PdfGridRow this[int index] => Rows[index];
    }
}
