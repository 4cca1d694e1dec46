// Stand-in for the paid workbook library Aspose.Cells: only Workbook(path), Combine and Save, which
// the plug-in uses to merge calculation workbooks. Done with EPPlus 4.5.3.3. Paths written with '\'
// are accepted on Linux.
using System;
using System.IO;
using System.Linq;
using OfficeOpenXml;

namespace Aspose.Cells
{
    public class Workbook
    {
        readonly ExcelPackage pkg;

        public Workbook(string file)
        {
            pkg = new ExcelPackage(new MemoryStream(File.ReadAllBytes(P(file))));
        }

        /// <summary>Appends copies of all sheets of secondWorkbook; a clashing name gets "_1", "_2", ...</summary>
        public void Combine(Workbook secondWorkbook)
        {
            var sheets = pkg.Workbook.Worksheets;
            foreach (var ws in secondWorkbook.pkg.Workbook.Worksheets.ToList())
            {
                string strName = ws.Name;
                for (int n = 1; sheets.Any(w => string.Equals(w.Name, strName, StringComparison.OrdinalIgnoreCase)); n++)
                {
                    string strSuffix = "_" + n;
                    strName = ws.Name.Substring(0, Math.Min(ws.Name.Length, 31 - strSuffix.Length)) + strSuffix;
                }
                FixPrintNames(ws, sheets.Add(strName, ws));
            }
        }

        public void Save(string fileName) => pkg.SaveAs(new FileInfo(Path.GetFullPath(P(fileName))));

        /// <summary>EPPlus copies a sheet's print area and print titles still pointing at the source sheet.</summary>
        static void FixPrintNames(ExcelWorksheet src, ExcelWorksheet dst)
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

        static string P(string s) => Path.DirectorySeparatorChar == '/' ? s.Replace('\\', '/') : s;
    }
}
