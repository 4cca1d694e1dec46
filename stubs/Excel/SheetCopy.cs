// Part of the Office stand-ins (stubs/Excel, stubs/Aspose.Cells): a fix-up after EPPlus copies a sheet,
// compiled into both.
using OfficeOpenXml;

namespace StandIn.Office
{
    internal static class SheetCopy
    {
        /// <summary>EPPlus copies a sheet's print area and print titles still pointing at the source sheet.</summary>
        internal static void FixPrintNames(ExcelWorksheet src, ExcelWorksheet dst)
        {
            var ps = src.PrinterSettings;
            var a = ps.PrintArea;
            var rr = ps.RepeatRows;
            var rc = ps.RepeatColumns;
            foreach (string s in new[] { "_xlnm.Print_Area", "_xlnm.Print_Titles" }) if (dst.Names.ContainsKey(s)) dst.Names.Remove(s);
            if (a != null) dst.PrinterSettings.PrintArea = dst.Cells[a.Start.Row, a.Start.Column, a.End.Row, a.End.Column];
            if (rr != null) dst.PrinterSettings.RepeatRows = new ExcelAddress(rr.Start.Row, 1, rr.End.Row, ExcelPackage.MaxColumns);
            if (rc != null) dst.PrinterSettings.RepeatColumns = new ExcelAddress(1, rc.Start.Column, ExcelPackage.MaxRows, rc.End.Column);
        }
    }
}
