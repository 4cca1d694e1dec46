// Stand-in for Microsoft Excel driven through its COM interop assembly (Microsoft.Office.Interop.Excel)
// and for MsoTriState of office.dll. Only the members the plug-in calls. The work is done on the xlsx
// file with EPPlus 4.5.3.3; PDF export hands a copy of the workbook to LibreOffice
// (soffice --headless --convert-to pdf). Paths written with '\' are accepted on Linux.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using StandIn.Office;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoCTrue = 1 }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignCenter = -4108 }
    public enum XlSaveAsAccessMode { xlNoChange = 1 }
    public enum XlFixedFormatType { xlTypePDF = 0 }
    public enum XlFileFormat { xlOpenXMLWorkbook = 51 }
    public enum XlLineStyle { xlContinuous = 1 }
    public enum XlBorderWeight { xlThin = 2 }
    public enum XlColorIndex { xlColorIndexAutomatic = -4105 }
    public enum XlRgbColor { rgbYellow = 65535, rgbOrangeRed = 17919, rgbLightSteelBlue = 14599344, rgbBlanchedAlmond = 13495295 }

    /// <summary>Excel itself: the workbooks opened through it.</summary>
    [Guid("00024500-0000-0000-C000-000000000046")]
    public class Application
    {
        internal readonly List<_Workbook> listBooks = new List<_Workbook>();
        public Workbooks Workbooks => new Workbooks(this);
        /// <summary>Closes every open workbook without saving.</summary>
        public void Quit() { foreach (var wb in listBooks.ToArray()) wb.Close(false); }
    }

    public class Workbooks
    {
        readonly Application app;
        internal Workbooks(Application a) { app = a; }

        public Workbook Open(string Filename, [Optional] object UpdateLinks, [Optional] object ReadOnly, [Optional] object Format,
            [Optional] object Password, [Optional] object WriteResPassword, [Optional] object IgnoreReadOnlyRecommended,
            [Optional] object Origin, [Optional] object Delimiter, [Optional] object Editable, [Optional] object Notify,
            [Optional] object Converter, [Optional] object AddToMru, [Optional] object Local, [Optional] object CorruptLoad)
        {
            var wb = new Workbook(Filename);
            wb.app = app;
            app.listBooks.Add(wb);
            return wb;
        }
    }

    /// <summary>An open workbook: an EPPlus package kept in memory, saved to strPath.</summary>
    public abstract class _Workbook
    {
        internal Application app;
        internal ExcelPackage pkg;
        internal string strPath;
        internal readonly List<ExcelWorksheet> listSelected = new List<ExcelWorksheet>();   // grouped by Worksheet.Select
        internal ExcelWorksheet wsActive;

        internal _Workbook(string strFile)
        {
            strPath = Path.GetFullPath(Xl.P(strFile));
            if (!File.Exists(strPath)) throw new FileNotFoundException("파일을 찾을 수 없습니다: " + strFile, strPath);
            pkg = new ExcelPackage(new MemoryStream(File.ReadAllBytes(strPath)));
        }

        void SaveTo(string strFile) => pkg.SaveAs(new FileInfo(strFile));

        public Sheets Worksheets => new Sheets(this);

        public dynamic ActiveSheet
        {
            get
            {
                var sheets = pkg.Workbook.Worksheets;
                var ws = sheets.Contains(wsActive) ? wsActive : sheets.ElementAtOrDefault(pkg.Workbook.View.ActiveTab) ?? sheets.First();
                return new Worksheet(this, ws);
            }
        }

        public void Save() => SaveTo(strPath);

        public void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password,
            [Optional] object WriteResPassword, [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup,
            [Optional] XlSaveAsAccessMode AccessMode, [Optional] object ConflictResolution,
            [Optional] object AddToMru, [Optional] object TextCodepage, [Optional] object TextVisualLayout, [Optional] object Local)
        {
            string strFile = Filename as string;
            if (!string.IsNullOrEmpty(strFile)) strPath = Path.GetFullPath(Xl.P(strFile));
            SaveTo(strPath);
        }

        public void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook)
        {
            if (pkg == null) return;
            if (SaveChanges is bool b && b) SaveAs(Filename);
            pkg.Dispose();
            pkg = null;
            app?.listBooks.Remove(this);
        }

        /// <summary>Recalculates the formulas (Excel does so before saving).</summary>
        public void RefreshAll()
        {
            try { pkg.Workbook.Calculate(); }
            catch (Exception) { }
        }

        public void ExportAsFixedFormat(XlFixedFormatType Type, [Optional] object Filename, [Optional] object Quality,
            [Optional] object IncludeDocProperties, [Optional] object IgnorePrintAreas, [Optional] object From,
            [Optional] object To, [Optional] object OpenAfterPublish, [Optional] object FixedFormatExtClassPtr)
            => Export(null, Filename);

        /// <summary>Writes the sheets listShow (all visible ones when null) as PDF: a copy of the workbook
        /// with the other sheets hidden goes to LibreOffice, and its output is moved to Filename.</summary>
        internal void Export(List<ExcelWorksheet> listShow, object Filename)
        {
            string strPdf = Filename as string;
            strPdf = string.IsNullOrEmpty(strPdf) ? Path.ChangeExtension(strPath, ".pdf") : Path.GetFullPath(Xl.P(strPdf));
            string strDir = Path.Combine(Path.GetTempPath(), "xl2pdf_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            try
            {
                string strXlsx = Path.Combine(strDir, "export.xlsx");
                SaveTo(strXlsx);
                var listPos = listShow?.Select(w => pkg.Workbook.Worksheets.ToList().IndexOf(w)).ToList();
                using (var p = new ExcelPackage(new FileInfo(strXlsx)))
                {
                    // LibreOffice skips a hidden sheet only when it has no print area.
                    var list = p.Workbook.Worksheets.ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (listPos == null ? list[i].Hidden == eWorkSheetHidden.Visible : listPos.Contains(i)) continue;
                        list[i].Hidden = eWorkSheetHidden.Hidden;
                        list[i].PrinterSettings.PrintArea = null;
                    }
                    if (listPos != null) p.Workbook.View.ActiveTab = listPos.Min();
                    p.Save();
                }
                Xl.ToPdf(strXlsx, strDir);
                if (File.Exists(strPdf)) File.Delete(strPdf);
                File.Move(Path.Combine(strDir, "export.pdf"), strPdf);
            }
            finally
            {
                try { Directory.Delete(strDir, true); } catch (Exception) { }
            }
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(string strFile) : base(strFile) { }
    }

    public class Sheets
    {
        readonly _Workbook wb;
        internal Sheets(_Workbook w) { wb = w; }

        public int Count => wb.pkg.Workbook.Worksheets.Count;
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Worksheet this[object Index] => get_Item(Index);

        /// <summary>A sheet by 1-based position or by name.</summary>
        public Worksheet get_Item(object Index)
        {
            var sheets = wb.pkg.Workbook.Worksheets;
            var ws = Index is string s ? sheets.FirstOrDefault(w => string.Equals(w.Name, s, StringComparison.OrdinalIgnoreCase))
                                       : sheets.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
            if (ws == null) throw new ArgumentOutOfRangeException(nameof(Index), "시트를 찾을 수 없습니다: " + Index);
            return new Worksheet(wb, ws);
        }
    }

    public class Worksheet
    {
        internal readonly _Workbook wb;
        internal readonly ExcelWorksheet Ws;
        internal Worksheet(_Workbook w, ExcelWorksheet ws) { wb = w; Ws = ws; }

        public string Name { get => Ws.Name; set => Ws.Name = value; }
        public Range Cells => new Range(this, 1, 1, ExcelPackage.MaxRows, ExcelPackage.MaxColumns);
        public Range Range => Cells;
        public Range Columns => Cells;
        public Range get_Range(object Cell1, [Optional] object Cell2) => Cells[Cell1, Cell2];
        public Shapes Shapes => new Shapes(this);

        /// <summary>Copies the sheet before or after a sheet (of this or another open workbook),
        /// named as Excel does: "name (2)", "name (3)", ...</summary>
        public void Copy([Optional] object Before, [Optional] object After)
        {
            var target = (Before as Worksheet) ?? (After as Worksheet)
                ?? throw new NotSupportedException("시트를 새 통합 문서로 복사하는 기능은 지원하지 않습니다.");
            var sheets = target.wb.pkg.Workbook.Worksheets;
            string strBase = Ws.Name, strName = strBase;
            for (int n = 2; sheets.Any(w => string.Equals(w.Name, strName, StringComparison.OrdinalIgnoreCase)); n++)
            {
                string strSuffix = " (" + n + ")";
                strName = strBase.Substring(0, Math.Min(strBase.Length, 31 - strSuffix.Length)) + strSuffix;
            }
            var added = sheets.Add(strName, Ws);
            SheetCopy.FixPrintNames(Ws, added);
            string strTarget = target.Ws.Name;
            if (Before is Worksheet) sheets.MoveBefore(strName, strTarget);
            else sheets.MoveAfter(strName, strTarget);
            target.wb.wsActive = added;
        }

        /// <summary>Select() makes this the only selected (and active) sheet; Select(false) adds it to the group.</summary>
        public void Select([Optional] object Replace)
        {
            if (!(Replace is bool b) || b)
            {
                wb.listSelected.Clear();
                wb.wsActive = Ws;
            }
            if (!wb.listSelected.Contains(Ws)) wb.listSelected.Add(Ws);
        }

        /// <summary>Exports the selected sheet group when this sheet is in it, otherwise this sheet.</summary>
        public void ExportAsFixedFormat(XlFixedFormatType Type, [Optional] object Filename, [Optional] object Quality,
            [Optional] object IncludeDocProperties, [Optional] object IgnorePrintAreas, [Optional] object From,
            [Optional] object To, [Optional] object OpenAfterPublish, [Optional] object FixedFormatExtClassPtr)
            => wb.Export(wb.listSelected.Contains(Ws) ? wb.listSelected : new List<ExcelWorksheet> { Ws }, Filename);
    }

    /// <summary>A rectangle of cells r1..r2 x c1..c2 (1-based) on a sheet.</summary>
    public class Range
    {
        internal readonly Worksheet sheet;
        internal readonly int r1, c1, r2, c2;
        internal Range(Worksheet s, int nR1, int nC1, int nR2, int nC2) { sheet = s; r1 = nR1; c1 = nC1; r2 = nR2; c2 = nC2; }
        internal ExcelRange Xr => sheet.Ws.Cells[r1, c1, r2, c2];
        bool IsRows => c1 == 1 && c2 == ExcelPackage.MaxColumns;
        bool IsColumns => r1 == 1 && r2 == ExcelPackage.MaxRows;

        /// <summary>["A1"], ["A1", "B2"], [range, range] give a range (addresses relative to this
        /// range); [row, column] gives one cell counted from this range's top-left cell.</summary>
        public Range this[object RowIndex, [Optional] object ColumnIndex]
        {
            get
            {
                bool bOne = ColumnIndex == null || ColumnIndex == Type.Missing;
                if (RowIndex is string || RowIndex is Range)
                {
                    int[] a = Corners(RowIndex), b = bOne ? a : Corners(ColumnIndex);
                    return new Range(sheet, Math.Min(a[0], b[0]), Math.Min(a[1], b[1]), Math.Max(a[2], b[2]), Math.Max(a[3], b[3]));
                }
                int r = r1 + Convert.ToInt32(RowIndex) - 1, c = bOne ? c1 : c1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, r, c, r, c);
            }
        }

        int[] Corners(object o)
        {
            if (o is Range g) return new[] { g.r1, g.c1, g.r2, g.c2 };
            string s = (string)o;
            var ad = new ExcelAddressBase(s.Substring(s.LastIndexOf('!') + 1).Replace("$", ""));
            return new[] { ad.Start.Row + r1 - 1, ad.Start.Column + c1 - 1, ad.End.Row + r1 - 1, ad.End.Column + c1 - 1 };
        }

        /// <summary>Numbers read as double, dates as OLE dates, empty cells as null; several cells give a 1-based object[,].</summary>
        public dynamic Value2
        {
            get
            {
                var ws = sheet.Ws;
                if (r1 == r2 && c1 == c2) return Xl.Get(ws.Cells[r1, c1].Value);
                var a = Array.CreateInstance(typeof(object), new[] { r2 - r1 + 1, c2 - c1 + 1 }, new[] { 1, 1 });
                for (int r = r1; r <= r2; r++)
                    for (int c = c1; c <= c2; c++) a.SetValue(Xl.Get(ws.Cells[r, c].Value), r - r1 + 1, c - c1 + 1);
                return a;
            }
            set
            {
                object v = Xl.Put(value);
                var x = Xr;
                if (v is string s && s.Length > 1 && s[0] == '=') x.Formula = s.Substring(1);
                else x.Value = v;
            }
        }

        public Font Font => new Font(this);
        public Interior Interior => new Interior(this);
        public Borders Borders => new Borders(this);
        public Range EntireRow => new Range(sheet, r1, 1, r2, ExcelPackage.MaxColumns);
        public Range EntireColumn => new Range(sheet, 1, c1, ExcelPackage.MaxRows, c2);

        public dynamic HorizontalAlignment
        {
            set
            {
                switch (Convert.ToInt32((object)value))
                {
                    case -4108: Xr.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center; break;
                    case -4131: Xr.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left; break;
                    case -4152: Xr.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right; break;
                    default: Xr.Style.HorizontalAlignment = ExcelHorizontalAlignment.General; break;
                }
            }
        }

        public dynamic ColumnWidth
        {
            set
            {
                double d = Convert.ToDouble((object)value);
                for (int c = c1; c <= c2; c++) sheet.Ws.Column(c).Width = d;
            }
        }

        /// <summary>Hides (or shows) whole rows or whole columns.</summary>
        public dynamic Hidden
        {
            set
            {
                bool b = Convert.ToBoolean((object)value);
                var ws = sheet.Ws;
                if (IsRows) for (int r = r1; r <= r2; r++) ws.Row(r).Hidden = b;
                else if (IsColumns) for (int c = c1; c <= c2; c++) ws.Column(c).Hidden = b;
                else throw new InvalidOperationException("Hidden은 전체 행 또는 전체 열에만 설정할 수 있습니다.");
            }
        }

        /// <summary>Merges the cells, first unmerging merged areas that overlap them.</summary>
        public dynamic Merge([Optional] object Across)
        {
            var ws = sheet.Ws;
            foreach (string s in ws.MergedCells.Where(m => m != null).ToList())
            {
                var m = new ExcelAddressBase(s);
                if (m.Start.Row == r1 && m.End.Row == r2 && m.Start.Column == c1 && m.End.Column == c2) return null;
                if (m.Start.Row <= r2 && m.End.Row >= r1 && m.Start.Column <= c2 && m.End.Column >= c1) ws.Cells[s].Merge = false;
            }
            Xr.Merge = true;
            return null;
        }

        /// <summary>Fits the width of whole columns to their contents (rows keep their height).</summary>
        public dynamic AutoFit()
        {
            var ws = sheet.Ws;
            var dim = ws.Dimension;
            if (IsColumns && dim != null && c1 <= dim.End.Column)
            {
                try { ws.Cells[dim.Start.Row, c1, dim.End.Row, Math.Min(c2, dim.End.Column)].AutoFitColumns(); }
                catch (Exception) { }   // needs GDI+ to measure text
            }
            return true;
        }

        public dynamic BorderAround2([Optional] object LineStyle, [Optional] XlBorderWeight Weight,
            [Optional] XlColorIndex ColorIndex, [Optional] object Color, [Optional] object ThemeColor)
        {
            Xr.Style.Border.BorderAround(Xl.Border(LineStyle, Weight));
            return true;
        }
    }

    public class Font
    {
        readonly Range rng;
        internal Font(Range r) { rng = r; }
        public dynamic Name { set => rng.Xr.Style.Font.Name = Convert.ToString((object)value); }
        public dynamic Size { set => rng.Xr.Style.Font.Size = Convert.ToSingle((object)value); }
        public dynamic Bold { set => rng.Xr.Style.Font.Bold = Convert.ToBoolean((object)value); }
    }

    public class Interior
    {
        readonly Range rng;
        internal Interior(Range r) { rng = r; }

        /// <summary>A System.Drawing.Color, an XlRgbColor or an OLE colour number (0xBBGGRR).</summary>
        public dynamic Color
        {
            set
            {
                object v = value;
                var col = v is System.Drawing.Color c ? c : Xl.FromOle(Convert.ToInt32(v));
                var fill = rng.Xr.Style.Fill;
                fill.PatternType = ExcelFillStyle.Solid;
                fill.BackgroundColor.SetColor(col);
            }
        }
    }

    /// <summary>All edges of every cell of the range.</summary>
    public class Borders
    {
        readonly Range rng;
        object oLine = Type.Missing, oWeight = Type.Missing;
        internal Borders(Range r) { rng = r; }
        public dynamic LineStyle { set { oLine = value; Apply(); } }
        public dynamic Weight { set { oWeight = value; Apply(); } }

        void Apply()
        {
            var s = Xl.Border(oLine, oWeight);
            var b = rng.Xr.Style.Border;
            b.Top.Style = s; b.Bottom.Style = s; b.Left.Style = s; b.Right.Style = s;
        }
    }

    public class Shapes
    {
        readonly Worksheet sheet;
        internal Shapes(Worksheet s) { sheet = s; }

        /// <summary>Embeds the picture at Left/Top with Width/Height, all in points.</summary>
        public dynamic AddPicture(string Filename, Core.MsoTriState LinkToFile, Core.MsoTriState SaveWithDocument,
            float Left, float Top, float Width, float Height)
        {
            var fi = new FileInfo(Xl.P(Filename ?? ""));
            if (!fi.Exists) throw new FileNotFoundException("그림 파일을 찾을 수 없습니다: " + Filename, fi.FullName);
            var drawings = sheet.Ws.Drawings;
            int n = drawings.Count;
            string strName;
            do strName = "Picture " + ++n; while (drawings[strName] != null);
            var pic = drawings.AddPicture(strName, fi);
            pic.SetPosition(Xl.Px(Top), Xl.Px(Left));
            if (Width > 0 && Height > 0) pic.SetSize(Xl.Px(Width), Xl.Px(Height));
            return pic;
        }
    }

    static class Xl
    {
        /// <summary>A path written with '\' as a path of this system.</summary>
        internal static string P(string s) => Path.DirectorySeparatorChar == '/' ? s.Replace('\\', '/') : s;

        internal static int Px(float fPoints) => (int)Math.Round(fPoints * 96 / 72);

        static bool IsNum(object v) => v is double || v is int || v is long || v is float || v is decimal
            || v is short || v is byte || v is sbyte || v is ushort || v is uint || v is ulong;

        internal static object Get(object v)
        {
            if (v is DateTime dt) return dt.ToOADate();
            if (v is TimeSpan ts) return ts.TotalDays;
            return IsNum(v) ? Convert.ToDouble(v) : v;
        }

        /// <summary>What Excel stores for an assigned value: numbers as double, and text that reads
        /// as a number as that number ("=..." becomes a formula in Value2's setter).</summary>
        internal static object Put(object v)
        {
            if (v is Enum || IsNum(v)) return Convert.ToDouble(v);
            if (v is string s && s.Trim().Length > 0 && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)
                && !double.IsNaN(d) && !double.IsInfinity(d)) return d;
            return v;
        }

        internal static System.Drawing.Color FromOle(int n) => System.Drawing.Color.FromArgb(n & 0xFF, (n >> 8) & 0xFF, (n >> 16) & 0xFF);

        static int Num(object o, int nDefault) => o == null || o == Type.Missing ? nDefault : Convert.ToInt32(o);

        /// <summary>XlLineStyle and XlBorderWeight values as an EPPlus border style.</summary>
        internal static ExcelBorderStyle Border(object oLine, object oWeight)
        {
            int nLine = Num(oLine, 1), nWeight = Num(oWeight, 2);
            bool bHeavy = nWeight == -4138 || nWeight == 4;
            switch (nLine)
            {
                case -4142: return ExcelBorderStyle.None;
                case -4119: return ExcelBorderStyle.Double;
                case -4118: return ExcelBorderStyle.Dotted;
                case -4115: return bHeavy ? ExcelBorderStyle.MediumDashed : ExcelBorderStyle.Dashed;
                case 4: return bHeavy ? ExcelBorderStyle.MediumDashDot : ExcelBorderStyle.DashDot;
                case 5: return bHeavy ? ExcelBorderStyle.MediumDashDotDot : ExcelBorderStyle.DashDotDot;
            }
            return nWeight == 1 ? ExcelBorderStyle.Hair : nWeight == -4138 ? ExcelBorderStyle.Medium
                 : nWeight == 4 ? ExcelBorderStyle.Thick : ExcelBorderStyle.Thin;
        }

        static readonly object oLock = new object();

        /// <summary>Converts strXlsx to a PDF of the same name in strDir with LibreOffice.</summary>
        internal static void ToPdf(string strXlsx, string strDir)
        {
            string strProfile = new Uri(Path.Combine(strDir, "profile")).AbsoluteUri;
            var psi = new ProcessStartInfo("soffice",
                "-env:UserInstallation=" + strProfile + " --headless --norestore --convert-to pdf --outdir \"" + strDir + "\" \"" + strXlsx + "\"")
            { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true };
            var sbOut = new StringBuilder();
            lock (oLock)
            {
                Process p;
                try { p = Process.Start(psi); }
                catch (Exception ex) { throw new FileNotFoundException("PDF 변환에 필요한 LibreOffice(soffice)를 실행할 수 없습니다.", "soffice", ex); }
                using (p)
                {
                    p.OutputDataReceived += (o, e) => { if (e.Data != null) lock (sbOut) sbOut.AppendLine(e.Data); };
                    p.ErrorDataReceived += (o, e) => { if (e.Data != null) lock (sbOut) sbOut.AppendLine(e.Data); };
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    if (!p.WaitForExit(300000))
                    {
                        try { p.Kill(); } catch (Exception) { }
                        throw new TimeoutException("PDF 변환 시간이 초과되었습니다.");
                    }
                    p.WaitForExit();
                }
            }
            if (!File.Exists(Path.ChangeExtension(strXlsx, ".pdf")))
                throw new IOException("PDF 변환에 실패했습니다.\r\n" + sbOut);
        }
    }
}
