// Stand-in for the paid workbook library Aspose.Cells: only Workbook(path), Combine and Save, which
// the plug-in uses to merge calculation workbooks. Done with EPPlus 4.5.3.3. Paths written with '\'
// are accepted on Linux.
using System;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using StandIn.Office;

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
                SheetCopy.FixPrintNames(ws, sheets.Add(strName, ws));
            }
        }

        public void Save(string fileName) => pkg.SaveAs(new FileInfo(Path.GetFullPath(P(fileName))));

        static string P(string s) => Path.DirectorySeparatorChar == '/' ? s.Replace('\\', '/') : s;
    }
}
