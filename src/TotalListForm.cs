using System;
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;
using System.Threading.Tasks;

namespace Elletro
{
    public partial class TotalListForm : Form
    {
        private Dictionary<string, st_BRACE_QUAKE_CAL_INFO> _dicHorBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
        private Dictionary<string, st_BRACE_QUAKE_CAL_INFO> _dicVerBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
        private Dictionary<string, st_BRACE_QUAKE_CAL_INFO> _dicHighLoadHorBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
        private Dictionary<string, st_BRACE_QUAKE_CAL_INFO> _dicHighLoadVerBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
        private List<string> _listArea = new List<string>();
        private List<string[]> _listHorList = new List<string[]>();
        private List<string[]> _listVerList = new List<string[]>();
        private string _strProjectName = "";
        private string _strSaveFilePath = "";
        private bool _bSuccessExcel = false;
        private bool _bEPPlusEnable = false;

        public TotalListForm()
        {
            InitializeComponent();
        }

        public Dictionary<string, st_BRACE_QUAKE_CAL_INFO> DicHorBraceQuakeCal { set => _dicHorBraceQuakeCal = value;}
        public Dictionary<string, st_BRACE_QUAKE_CAL_INFO> DicVerBraceQuakeCal { set => _dicVerBraceQuakeCal = value; }
        public List<string> ListArea { set => _listArea = value; }

        #region Function
        private void Init()
        {
            // horizontal brace listview Init
            ColumnHeader column0 = new ColumnHeader();
            column0.Text = "No.";
            column0.Width = 40;
            this.listView_horBrace.Columns.Add(column0);
            ColumnHeader column1 = new ColumnHeader();
            column1.Text = "설치 위치";
            column1.Width = 100;
            this.listView_horBrace.Columns.Add(column1);
            ColumnHeader column2 = new ColumnHeader();
            column2.Text = "버팀대 번호";
            column2.Width = 100;
            this.listView_horBrace.Columns.Add(column2);
            ColumnHeader column3 = new ColumnHeader();
            column3.Text = "설치 형태";
            column3.Width = 80;
            column3.TextAlign = HorizontalAlignment.Center;
            this.listView_horBrace.Columns.Add(column3);
            ColumnHeader column4 = new ColumnHeader();
            column4.Text = "배관경";
            column4.Width = 50;
            this.listView_horBrace.Columns.Add(column4);
            ColumnHeader column5 = new ColumnHeader();
            column5.Text = "배관길이(m)";
            column5.Width = 80;
            this.listView_horBrace.Columns.Add(column5);
            ColumnHeader column6 = new ColumnHeader();
            column6.Text = "설치 각도";
            column6.Width = 80;
            this.listView_horBrace.Columns.Add(column6);
            ColumnHeader column7 = new ColumnHeader();
            column7.Text = "버팀대 정격하중(N)";
            column7.Width = 110;
            this.listView_horBrace.Columns.Add(column7);
            ColumnHeader column8 = new ColumnHeader();
            column8.Text = "지지대 허용하중(N)";
            column8.Width = 110;
            this.listView_horBrace.Columns.Add(column8);
            ColumnHeader column9 = new ColumnHeader();
            column9.Text = "앵커볼트 조합하중(N)";
            column9.Width = 120;
            this.listView_horBrace.Columns.Add(column9);
            ColumnHeader column10 = new ColumnHeader();
            column10.Text = "영향구역 허용하중(N)";
            column10.Width = 120;
            this.listView_horBrace.Columns.Add(column10);
            ColumnHeader column11 = new ColumnHeader();
            column11.Text = "수평지진 하중(N)";
            column11.Width = 110;
            this.listView_horBrace.Columns.Add(column11);
            ColumnHeader column12 = new ColumnHeader();
            column12.Text = "결과";
            column12.Width = 70;
            this.listView_horBrace.Columns.Add(column12);

            // vertical brace listview Init
            ColumnHeader column20 = new ColumnHeader();
            column20.Text = "No.";
            column20.Width = 40;
            this.listView_verBrace.Columns.Add(column20);
            ColumnHeader column21 = new ColumnHeader();
            column21.Text = "설치 위치";
            column21.Width = 100;
            this.listView_verBrace.Columns.Add(column21);
            ColumnHeader column22 = new ColumnHeader();
            column22.Text = "버팀대 번호";
            column22.Width = 100;
            this.listView_verBrace.Columns.Add(column22);
            ColumnHeader column23 = new ColumnHeader();
            column23.Text = "설치 형태";
            column23.Width = 80;
            column23.TextAlign = HorizontalAlignment.Center;
            this.listView_verBrace.Columns.Add(column23);
            ColumnHeader column24 = new ColumnHeader();
            column24.Text = "배관경";
            column24.Width = 50;
            this.listView_verBrace.Columns.Add(column24);
            ColumnHeader column25 = new ColumnHeader();
            column25.Text = "배관길이(m)";
            column25.Width = 80;
            this.listView_verBrace.Columns.Add(column25);
            ColumnHeader column26 = new ColumnHeader();
            column26.Text = "설치 각도";
            column26.Width = 80;
            this.listView_verBrace.Columns.Add(column26);
            ColumnHeader column27 = new ColumnHeader();
            column27.Text = "버팀대 정격하중(N)";
            column27.Width = 110;
            this.listView_verBrace.Columns.Add(column27);
            ColumnHeader column28 = new ColumnHeader();
            column28.Text = "지지대 허용하중(N)";
            column28.Width = 110;
            this.listView_verBrace.Columns.Add(column28);
            ColumnHeader column29 = new ColumnHeader();
            column29.Text = "앵커볼트 조합하중(N)";
            column29.Width = 120;
            this.listView_verBrace.Columns.Add(column29);
            ColumnHeader column30 = new ColumnHeader();
            column30.Text = "영향구역 허용하중(N)";
            column30.Width = 120;
            this.listView_verBrace.Columns.Add(column30);
            ColumnHeader column31 = new ColumnHeader();
            column31.Text = "수평지진 하중(N)";
            column31.Width = 110;
            this.listView_verBrace.Columns.Add(column31);
            ColumnHeader column32 = new ColumnHeader();
            column32.Text = "결과";
            column32.Width = 70;
            this.listView_verBrace.Columns.Add(column32);

            if(Global.strCompanyName != Constants.strCompanyName)
            {
                this.chk_printGapji.Checked = true;
            }
        }
        private int ConvertCaliberToIdx(string strCaliber)
        {
            int nCaliber = Convert.ToInt32(strCaliber.Replace("A", ""));
            int nIdx = 0;
            if (nCaliber == 32)
            {
                nIdx = 1;
            }
            else if (nCaliber == 40)
            {
                nIdx = 2;
            }
            else if (nCaliber == 50)
            {
                nIdx = 3;
            }
            else if (nCaliber == 65)
            {
                nIdx = 4;
            }
            else if (nCaliber == 80)
            {
                nIdx = 5;
            }
            else if (nCaliber == 100)
            {
                nIdx = 6;
            }
            else if (nCaliber == 125)
            {
                nIdx = 7;
            }
            else if (nCaliber == 150)
            {
                nIdx = 8;
            }
            else if (nCaliber == 200)
            {
                nIdx = 9;
            }
            else if (nCaliber == 250)
            {
                nIdx = 10;
            }
            else if (nCaliber == 300)
            {
                nIdx = 11;
            }
            return nIdx;
        }
        private void SetData()
        {
            listView_horBrace.Items.Clear();
            listView_verBrace.Items.Clear();
            int nUpCnt = 0;
            int nVerUpCnt = 0;
            int nDownCnt = 0;
            int nCount = 0;

            for (int i = 0; i < _listArea.Count; i++)
            {
                string strArea = _listArea[i];
                st_BRACE_QUAKE_CAL_INFO[] arrLoadHighBrace = new st_BRACE_QUAKE_CAL_INFO[12];
                for (int j = 0; j < 12; j++)
                    arrLoadHighBrace[j] = new st_BRACE_QUAKE_CAL_INFO();

                foreach (var brace in _dicHorBraceQuakeCal.Values)
                {
                    if (strArea == brace.strLocation)
                    {
                        nDownCnt++;
                        ListViewItem lvi = new ListViewItem(nDownCnt.ToString());
                        lvi.SubItems.Add(brace.strLocation);
                        lvi.SubItems.Add(brace.strInfluZoneNumber);
                        lvi.SubItems.Add(brace.strAnchorInstType);
                        lvi.SubItems.Add(brace.strBraceCaliber);
                        lvi.SubItems.Add(brace.strTotalLength);
                        lvi.SubItems.Add(Global.strArrInstAngle[brace.nInstAngleIdx]);
                        lvi.SubItems.Add(brace.strRatedLoad);
                        lvi.SubItems.Add(brace.strAllowLoad);
                        lvi.SubItems.Add(brace.strCombinLoad);
                        lvi.SubItems.Add(brace.strMaxAllowLoad);
                        lvi.SubItems.Add(brace.strHorQuakeLoad);
                        lvi.SubItems.Add(brace.strTotUseJudg);
                        listView_horBrace.Items.Add(lvi);
                        lvi.UseItemStyleForSubItems = false;
                        if(brace.strTotUseJudg == "사용 가능")
                        {
                            lvi.SubItems[12].ForeColor = Color.LawnGreen;
                        }
                        else
                        {
                            lvi.SubItems[12].ForeColor = Color.OrangeRed;
                        }

                        int nCaliberIdx = ConvertCaliberToIdx(brace.strBraceCaliber);
                        if(Convert.ToDouble(arrLoadHighBrace[nCaliberIdx].strHorQuakeLoad) < Convert.ToDouble(brace.strHorQuakeLoad))
                        {
                            arrLoadHighBrace[nCaliberIdx] = brace;
                        }
                    }
                }

                for (int j = 0; j < 12; j++)
                {
                    if(arrLoadHighBrace[j].strLocation != null && arrLoadHighBrace[j].strLocation != "")
                    {
                        ListViewItem lvi = new ListViewItem("-");
                        lvi.SubItems.Add(arrLoadHighBrace[j].strLocation);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strInfluZoneNumber);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strAnchorInstType);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strBraceCaliber);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strTotalLength);
                        lvi.SubItems.Add(Global.strArrInstAngle[arrLoadHighBrace[j].nInstAngleIdx]);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strRatedLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strAllowLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strCombinLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strMaxAllowLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strHorQuakeLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strTotUseJudg);
                        listView_horBrace.Items.Insert(nUpCnt, lvi);
                        lvi.UseItemStyleForSubItems = false;

                        for(int k = 0; k < 12; k++)
                        {
                            lvi.SubItems[k].BackColor = Color.FromArgb(237, 235, 56);
                            lvi.SubItems[k].ForeColor = Color.Black;
                            if (arrLoadHighBrace[j].strTotUseJudg == "사용 가능")
                            {
                                lvi.SubItems[12].ForeColor = Color.LawnGreen;
                            }
                            else
                            {
                                lvi.SubItems[12].ForeColor = Color.OrangeRed;
                            }
                        }
                        nUpCnt++;
                    }
                }

                for (int j = 0; j < 12; j++)
                    arrLoadHighBrace[j] = new st_BRACE_QUAKE_CAL_INFO();

                foreach (var brace in _dicVerBraceQuakeCal.Values)
                {
                    if (strArea == brace.strLocation)
                    {
                        nCount++;
                        ListViewItem lvi = new ListViewItem(nCount.ToString());
                        lvi.SubItems.Add(brace.strLocation);
                        lvi.SubItems.Add(brace.strInfluZoneNumber);
                        lvi.SubItems.Add(brace.strAnchorInstType);
                        lvi.SubItems.Add(brace.strBraceCaliber);
                        lvi.SubItems.Add(brace.strTotalLength);
                        lvi.SubItems.Add(Global.strArrInstAngle[brace.nInstAngleIdx]);
                        lvi.SubItems.Add(brace.strRatedLoad);
                        lvi.SubItems.Add(brace.strAllowLoad);
                        lvi.SubItems.Add(brace.strCombinLoad);
                        lvi.SubItems.Add(brace.strMaxAllowLoad);
                        lvi.SubItems.Add(brace.strHorQuakeLoad);
                        lvi.SubItems.Add(brace.strTotUseJudg);
                        listView_verBrace.Items.Add(lvi);
                        lvi.UseItemStyleForSubItems = false;
                        if (brace.strTotUseJudg == "사용 가능")
                        {
                            lvi.SubItems[12].ForeColor = Color.LawnGreen;
                        }
                        else
                        {
                            lvi.SubItems[12].ForeColor = Color.OrangeRed;
                        }

                        int nCaliberIdx = ConvertCaliberToIdx(brace.strBraceCaliber);
                        if (Convert.ToDouble(arrLoadHighBrace[nCaliberIdx].strHorQuakeLoad) < Convert.ToDouble(brace.strHorQuakeLoad))
                        {
                            arrLoadHighBrace[nCaliberIdx] = brace;
                        }
                    }
                }

                for (int j = 0; j < 12; j++)
                {
                    if (arrLoadHighBrace[j].strLocation != null && arrLoadHighBrace[j].strLocation != "")
                    {
                        ListViewItem lvi = new ListViewItem("-");
                        lvi.SubItems.Add(arrLoadHighBrace[j].strLocation);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strInfluZoneNumber);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strAnchorInstType);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strBraceCaliber);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strTotalLength);
                        lvi.SubItems.Add(Global.strArrInstAngle[arrLoadHighBrace[j].nInstAngleIdx]);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strRatedLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strAllowLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strCombinLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strMaxAllowLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strHorQuakeLoad);
                        lvi.SubItems.Add(arrLoadHighBrace[j].strTotUseJudg);
                        listView_verBrace.Items.Insert(nVerUpCnt, lvi);
                        lvi.UseItemStyleForSubItems = false;

                        for (int k = 0; k < 12; k++)
                        {
                            lvi.SubItems[k].BackColor = Color.FromArgb(237, 235, 56);
                            lvi.SubItems[k].ForeColor = Color.Black;
                            if (arrLoadHighBrace[j].strTotUseJudg == "사용 가능")
                            {
                                lvi.SubItems[12].ForeColor = Color.LawnGreen;
                            }
                            else
                            {
                                lvi.SubItems[12].ForeColor = Color.OrangeRed;
                            }
                        }
                        nVerUpCnt++;
                    }
                }
            }
        }
        private void CombineExcelFile(string strSrcFilePath, List<string> listCombineFilePath, out string strSaveFilePath)
        {
            ProgressForm2 pf2 = new ProgressForm2();
            pf2.Text = "계산서 엑셀 파일 병합";
            pf2.Show();

            strSaveFilePath = "";
            try
            {
                if (chk_printGapji.Checked)
                {
                    Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook(strSrcFilePath);
                    int nCnt = 1;
                    int nTotalCnt = listCombineFilePath.Count;
                    foreach (string strFilePath in listCombineFilePath)
                    {
                        Aspose.Cells.Workbook subWorkbook = new Aspose.Cells.Workbook(strFilePath);
                        workbook.Combine(subWorkbook);
                        string strText = string.Format("계산서 엑셀 파일 병합 중... ({0}/{1})", nCnt, nTotalCnt);
                        pf2.SetPosition(nCnt * 100 / nTotalCnt);
                        pf2.Text = strText;
                        nCnt++;
                    }
                    strSaveFilePath = strSrcFilePath.Replace("_0.xlsx", ".xlsx");
                    workbook.Save(strSaveFilePath);
                }
                else
                {
                    Aspose.Cells.Workbook workbook = null;
                    int nTotalCnt = listCombineFilePath.Count;
                    for (int i = 0; i < nTotalCnt; i++)
                    {
                        string strFilePath = listCombineFilePath[i];
                        if (i == 0)
                        {
                            strSrcFilePath = strFilePath;
                            workbook = new Aspose.Cells.Workbook(strFilePath);
                        }
                        else
                        {
                            Aspose.Cells.Workbook subWorkbook = new Aspose.Cells.Workbook(strFilePath);
                            workbook.Combine(subWorkbook);
                            string strText = string.Format("계산서 엑셀 파일 병합 중... ({0}/{1})", i + 1, nTotalCnt);
                            pf2.SetPosition((i + 1) * 100 / nTotalCnt);
                            pf2.Text = strText;
                        }
                    }
                    strSaveFilePath = strSrcFilePath.Replace("_1.xlsx", ".xlsx");
                    workbook.Save(strSaveFilePath);
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show("엑셀 파일 병합 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }

            pf2.Close();
        }

        private void ChangeExcelToPDF(string strFilePath)
        {
            Microsoft.Office.Interop.Excel.Application tempApp = null;
            Workbooks tempWorkbooks = null;
            Microsoft.Office.Interop.Excel.Workbook tempWorkbook = null;
            ProgressForm2 pf2 = new ProgressForm2();
            pf2.SetProgressBarStyle(ProgressBarStyle.Marquee);
            pf2.Text = "PDF 파일로 변환합니다.";
            pf2.Show();

            try
            {
                tempApp = new Microsoft.Office.Interop.Excel.Application();
                tempWorkbooks = tempApp.Workbooks;
                tempWorkbook = tempWorkbooks.Open(strFilePath);

                tempWorkbook.RefreshAll();
                tempWorkbook.Save();
                string strToPDFFile = strFilePath.Replace(".xlsx", ".pdf");
                tempWorkbook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, strToPDFFile);

                pf2.SetPosition(100);
            }
            catch (Exception ex)
            {
                MessageBox.Show("PDF 변환 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
            finally
            {
                if (tempWorkbook != null)
                {
                    tempWorkbook.Close(false, Type.Missing, Type.Missing);
                }

                if (tempApp != null)
                {
                    tempApp.Quit();
                }

                Global.ReleaseExcelObject(tempWorkbook);
                Global.ReleaseExcelObject(tempWorkbooks);
                Global.ReleaseExcelObject(tempApp);
            }

            pf2.Close();
        }

        private void SaveBillExcelByEPPlus(string strSaveFilePath, int nType, int nStartPos, int nCnt, int nRunIdx)
        {
            try
            {
                // Progress form
                int nPosX = System.Windows.Forms.Screen.PrimaryScreen.Bounds.X;
                int nPosY = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Y;
                nPosX += System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / 2;
                nPosY += System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height / 2;
                ProgressForm2 pf2 = new ProgressForm2();
                pf2.StartPosition = FormStartPosition.Manual;
                nPosX -= pf2.Width / 2;
                pf2.Location = new System.Drawing.Point(nPosX + nRunIdx * 25, nPosY + nRunIdx * 25);
                pf2.Text = "버팀대 내진 계산서";
                pf2.Show();

                // New Excel
                using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(Constants.strExcelBraceBillFilePath)))
                {
                    excelPackage.SaveAs(new FileInfo(strSaveFilePath));
                }

                Thread.Sleep(500);

                // Open Saved Excel
                using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(strSaveFilePath)))
                {
                    // The sheets are counted from 0, as by the EPPlus this was written for; 4.5 counts from 1.
                    excelPackage.Compatibility.IsWorksheets1Based = false;
                    ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets[0];

                    // 데이터 넣기
                    Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicBrace = _dicHorBraceQuakeCal;
                    if (Global.bHighLoad) dicBrace = _dicHighLoadHorBraceQuakeCal;
                    int nCount = 0;
                    if(nType == 1)
                    {
                        dicBrace = _dicVerBraceQuakeCal;
                        if (Global.bHighLoad) dicBrace = _dicHighLoadVerBraceQuakeCal;
                    }
                    foreach (var brace in dicBrace.Values)
                    {
                        if(nCount >= nStartPos && nCount < nStartPos + nCnt)
                        {
                            string strName = brace.strLocation + "_" + brace.strInfluZoneNumber;
                            string strText = string.Format("계산서 {0}-{1} ({2}/{3})",
                                _strProjectName, strName, nCount + 1 - nStartPos, nCnt);
                            pf2.SetPosition((nCount + 1 - nStartPos) * 100 / nCnt);
                            pf2.Text = strText;

                            ExcelWorksheet subworksheet = excelPackage.Workbook.Worksheets.Copy(worksheet.Name, strName);

                            string strFirePipe = brace.strFirePipeType;
                            string strFlowType = "횡방향";

                            //============================= 종방향 내진 적용 시, "배관 형태:" 명칭 변경, 해당 되는 사항: 종방향 내진 계수 입력, 전체 하중 계산 ======
                            if (strName.Contains("종"))
                            {
                                strFirePipe = "해당 없음";
                                strFlowType = "종방향";
                            }
                            else if(strName.Contains("수직"))
                            {
                                strFlowType = "4방향";
                            }

                            subworksheet.Cells["T1"].Value = strFlowType;

                            subworksheet.Cells["H2"].Style.Font.Name = "맑은 고딕";
                            if (Encoding.Default.GetByteCount(_strProjectName) > 34)
                            {
                                subworksheet.Cells["H2"].Style.Font.Size = 9;
                            }
                            subworksheet.Cells["H2"].Value = _strProjectName;
                            subworksheet.Cells["T2"].Value = brace.strQuakeLoadType;
                            //======================================================================================================
                            subworksheet.Cells["H4"].Value = brace.strLocation;
                            subworksheet.Cells["T4"].Value = brace.strQuakeZone;
                            subworksheet.Cells["H5"].Value = brace.strInfluZoneNumber;
                            subworksheet.Cells["P5"].Value = brace.strHeightType;
                            subworksheet.Cells["V5"].Value = brace.strCp;
                            subworksheet.Cells["H8"].Value = brace.strBraceType;
                            subworksheet.Cells["H9"].Value = brace.strBraceCaliber;
                            subworksheet.Cells["H10"].Value = brace.strAuthNumber;
                            subworksheet.Cells["H11"].Value = Global.strArrInstAngle[brace.nInstAngleIdx];
                            subworksheet.Cells["H12"].Value = brace.strRatedLoad;
                            string strBracePic = System.IO.Path.Combine(Constants.strFormFolderPath, brace.strBraceType + ".png");
                            if (System.IO.File.Exists(strBracePic))
                            {
                                ExcelPicture picture = subworksheet.Drawings.AddPicture(brace.strBraceType, new FileInfo(strBracePic));
                                picture.SetPosition(300, 290);
                                picture.SetSize(336, 172);
                            }
                            subworksheet.Cells["S8"].Value = brace.strSupportFixtureType;
                            subworksheet.Cells["S9"].Value = brace.strSupportFixtureLength;
                            subworksheet.Cells["S10"].Value = brace.strMinTurningRadius;
                            subworksheet.Cells["S11"].Value = brace.strSlenderRatio;
                            subworksheet.Cells["S12"].Value = brace.strAllowLoad;
                            subworksheet.Cells["H15"].Value = brace.strAnchorInstStruct;//콘크리트, 철골
                            subworksheet.Cells["H16"].Value = brace.strAnchorInstType;//건부설치, 매입설치
                            if (brace.strAnchorInstStruct == "콘크리트")//콘크리트
                            {
                                subworksheet.Cells["B17"].Value = "           앵커 제조사 :";
                                subworksheet.Cells["B18"].Value = "    앵커 규격(근입깊이) :";
                                subworksheet.Cells["B19"].Value = "   앵커볼트 허용하중[N] :";
                            }
                            else//철골
                            {
                                subworksheet.Cells["B17"].Value = "           건부 어댑터 :";
                                subworksheet.Cells["B18"].Value = "       건부 어댑터 규격 :";
                                subworksheet.Cells["B19"].Value = "    건부 어탭터 하중[N] :";
                            }
                            if(brace.strAnchorType == "ZoneVer-HB")
                            {
                                subworksheet.Cells["H17"].Value = "pelsaren";
                            }
                            else
                            {
                                subworksheet.Cells["H17"].Value = brace.strAnchorType;
                            }
                            subworksheet.Cells["H18"].Value = brace.strAnchorStandard;
                            subworksheet.Cells["H19"].Value = brace.strCombinLoad;
                            subworksheet.Cells["H22"].Value = strFirePipe;//새로운 항목입력
                            subworksheet.Cells["H23"].Value = brace.strFirePipeCaliber;//새로운 항목입력
                            subworksheet.Cells["H24"].Value = brace.strHorBraceDist;//새로운 항목입력
                            subworksheet.Cells["H25"].Value = brace.strMaxAllowLoad;//새로운 항목입력
                            int nBom = 29;
                            for (int i = 0; i < brace.dArrPipeLength.Length; i++)
                            {
                                string strColIdx = "B" + nBom.ToString();
                                subworksheet.Cells[strColIdx].Value = brace.strFirePipeType;
                                strColIdx = "M" + nBom.ToString();
                                subworksheet.Cells[strColIdx].Value = brace.dArrPipeLength[i].ToString();
                                strColIdx = "R" + nBom.ToString();
                                subworksheet.Cells[strColIdx].Value = brace.dArrPipeWeight[i].ToString();
                                nBom += 1;
                            }
                            subworksheet.Cells["R41"].Value = brace.strTotalWeight;//새로운 항목입력
                            subworksheet.Cells["R42"].Value = brace.strOperatingWeight;//새로운 항목입력
                            subworksheet.Cells["R43"].Value = brace.strHorQuakeLoad;//새로운 항목입력
                            if (brace.strAnchorInstStruct == "콘크리트")
                            {
                                subworksheet.Cells["L45"].Value = "앵커볼트 허용하중[N]";
                            }
                            else
                            {
                                subworksheet.Cells["L45"].Value = "건부 어탭터 하중[N]";
                            }
                            subworksheet.Cells["B46"].Value = brace.strRatedLoadJudg;//사용 하중
                            subworksheet.Cells["G46"].Value = brace.strAllowLoadJudg;//지지대, 브레이스 허용 하중
                            subworksheet.Cells["L46"].Value = brace.strCombinLoadJudg;//앵커볼트, 조합하중
                            subworksheet.Cells["R46"].Value = brace.strMaxAllowLoadJudg;//영향구역 허용 하중
                            subworksheet.Cells["B47"].Value = brace.strUseRatedLoadJudg;//사용 하중
                            subworksheet.Cells["B47"].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            subworksheet.Cells["B47"].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(189, 215, 238));
                            subworksheet.Cells["G47"].Value = brace.strUseAllowLoadJudg;//사용 허용 하중
                            subworksheet.Cells["G47"].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            subworksheet.Cells["G47"].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(189, 215, 238));
                            subworksheet.Cells["L47"].Value = brace.strUseCombinLoadJudg;//앵커볼트, 사용 조합하중
                            subworksheet.Cells["L47"].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            subworksheet.Cells["L47"].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(189, 215, 238));
                            subworksheet.Cells["R47"].Value = brace.strUseMaxAllowLoadJudg;//사용 영향구역 허용하중
                            if (brace.strUseMaxAllowLoadJudg != "해당 없음")
                            {
                                subworksheet.Cells["R47"].Style.Fill.PatternType = ExcelFillStyle.Solid;
                                subworksheet.Cells["R47"].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(189, 215, 238));
                            }
                        }
                        else if (nCount >= nStartPos + nCnt)
                        {
                            break;
                        }

                        nCount++;
                    }
                    excelPackage.Workbook.Worksheets.Delete(0);
                    excelPackage.Save();
                }

                pf2.Close();

                _bSuccessExcel = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);

                _bSuccessExcel = false;
            }
        }
        private void SaveBillExcel(string strSaveFilePath, int nType, int nStartPos, int nCnt)
        {
            Microsoft.Office.Interop.Excel.Application tempApp = null;
            Workbooks tempWorkbooks = null;
            Microsoft.Office.Interop.Excel.Workbook tempWorkbook = null;
            Microsoft.Office.Interop.Excel.Workbook tempWorkbook0 = null;
            Worksheet tempWorkSheet = null;
            Worksheet tempWorkSheet0 = null;

            try
            {
                // OLE action has been rejected 오류로 인해서 필요
                MessageFilter.Register();

                ProgressForm2 pfLast = System.Windows.Forms.Application.OpenForms.OfType<ProgressForm2>().LastOrDefault();

                

                ProgressForm2 pf2 = new ProgressForm2();
                if (pfLast != null)
                {
                    pf2.StartPosition = FormStartPosition.Manual;
                    pf2.Location = new System.Drawing.Point(pfLast.Location.X + 25, pfLast.Location.Y + 25);
                }
                pf2.Text = "버팀대 내진 계산서";
                pf2.Show();
                tempApp = new Microsoft.Office.Interop.Excel.Application();
                tempWorkbooks = tempApp.Workbooks;
                tempWorkbook = tempWorkbooks.Open(Constants.strExcelBraceBillFilePath);
                tempWorkSheet = tempWorkbook.Worksheets[1];
                for (int i = 0; i < nCnt - 1; i++)
                {
                    tempWorkSheet.Copy(Type.Missing, tempWorkbook.Worksheets[tempWorkbook.Worksheets.Count]);

                    // 시트 복사 현황 출력
                    string strText = string.Format("계산서 - 워크시트 복사 ({0}/{1})", i + 1, nCnt - 1);
                    pf2.SetPosition((i + 1) * 100 / (nCnt - 1));
                    pf2.Text = strText;
                }

                tempWorkbook.SaveAs(strSaveFilePath, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing);
                tempWorkbook.Close(false, Type.Missing, Type.Missing);

                Thread.Sleep(500);
                //Open Saved Excel
                tempWorkbook0 = tempWorkbooks.Open(strSaveFilePath);

                // 데이터 넣기
                Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicBrace = _dicHorBraceQuakeCal;
                if (Global.bHighLoad) dicBrace = _dicHighLoadHorBraceQuakeCal;
                int nCount = 0;
                if (nType == 1)
                {
                    dicBrace = _dicVerBraceQuakeCal;
                    if (Global.bHighLoad) dicBrace = _dicHighLoadVerBraceQuakeCal;
                }
                foreach (var brace in dicBrace.Values)
                {
                    if (nCount >= nStartPos && nCount < nStartPos + nCnt)
                    {
                        string strName = brace.strLocation + "_" + brace.strInfluZoneNumber;
                        string strText = string.Format("계산서 {0}-{1} ({2}/{3})",
                                _strProjectName, strName, nCount + 1 - nStartPos, nCnt);
                        pf2.SetPosition((nCount + 1 - nStartPos) * 100 / nCnt);
                        pf2.Text = strText;

                        tempWorkSheet0 = tempWorkbook0.Worksheets[nCount + 1 - nStartPos];
                        tempWorkSheet0.Name = strName;
                        string strFirePipe = brace.strFirePipeType;
                        string strFlowType = "횡방향";

                        //============================= 종방향 내진 적용 시, "배관 형태:" 명칭 변경, 해당 되는 사항: 종방향 내진 계수 입력, 전체 하중 계산 ======
                        if (strName.IndexOf("종") > -1) //종방향 내진 적용 시,
                        {
                            strFirePipe = "해당 없음";
                            strFlowType = "종방향";
                        }
                        else if (strName.IndexOf("수직") > -1)
                        {
                            strFlowType = "4방향";
                        }
                        Microsoft.Office.Interop.Excel.Range range = tempWorkSheet0.Range["T1"];
                        range.Value2 = strFlowType;

                        range = tempWorkSheet0.Range["H2"];
                        Microsoft.Office.Interop.Excel.Font font = range.Font;
                        font.Name = "맑은 고딕";
                        if (Encoding.Default.GetByteCount(_strProjectName) > 34)
                        {
                            font.Size = 9;
                        }
                        range.Value2 = _strProjectName;
                        range = tempWorkSheet0.Range["T2"];
                        range.Value2 = brace.strQuakeLoadType;
                        //======================================================================================================
                        range = tempWorkSheet0.Range["H4"];
                        range.Value2 = brace.strLocation;
                        range = tempWorkSheet0.Range["T4"];
                        range.Value2 = brace.strQuakeZone;
                        range = tempWorkSheet0.Range["H5"];
                        range.Value2 = brace.strInfluZoneNumber; //새로운 동적표 항목
                        range = tempWorkSheet0.Range["P5"];
                        range.Value2 = brace.strHeightType; //새로운 동적표 항목
                        range = tempWorkSheet0.Range["V5"];
                        range.Value2 = brace.strCp;
                        range = tempWorkSheet0.Range["H8"];
                        range.Value2 = brace.strBraceType;
                        range = tempWorkSheet0.Range["H9"];
                        range.Value2 = brace.strBraceCaliber;
                        range = tempWorkSheet0.Range["H10"];
                        range.Value2 = brace.strAuthNumber;
                        range = tempWorkSheet0.Range["H11"];
                        range.Value2 = Global.strArrInstAngle[brace.nInstAngleIdx];
                        range = tempWorkSheet0.Range["H12"];
                        range.Value2 = brace.strRatedLoad;
                        range = tempWorkSheet0.Range["N16"];
                        string strBracePic = "";
                        if (brace.strBraceType == "ZoneVer_S")
                        {
                            strBracePic = Constants.strFormFolderPath + brace.strBraceType + ".png";
                        }
                        else if (brace.strBraceType == "ZoneVer_S4")
                        {
                            strBracePic = Constants.strFormFolderPath + brace.strBraceType + ".png";
                        }
                        else if (brace.strBraceType == "ZoneVer_SP")
                        {
                            strBracePic = Constants.strFormFolderPath + brace.strBraceType + ".png";
                        }
                        else if (brace.strBraceType == "ZoneVer_VS")
                        {
                            strBracePic = Constants.strFormFolderPath + brace.strBraceType + ".png";
                        }
                        else if (brace.strBraceType == "ZoneVer_L" || brace.strBraceType == "ZoneVer_L4")
                        {
                            strBracePic = Constants.strFormFolderPath + brace.strBraceType + ".png";
                        }
                        else if (brace.strBraceType == "ZoneVer_VL")
                        {
                            strBracePic = Constants.strFormFolderPath + brace.strBraceType + ".png";
                        }
                        tempWorkSheet0.Shapes.AddPicture(strBracePic, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 257, 207, 235, 152);
                        range = tempWorkSheet0.Range["S8"];
                        range.Value2 = brace.strSupportFixtureType;
                        range = tempWorkSheet0.Range["S9"];
                        range.Value2 = brace.strSupportFixtureLength;
                        range = tempWorkSheet0.Range["S10"];
                        range.Value2 = brace.strMinTurningRadius;
                        range = tempWorkSheet0.Range["S11"];
                        range.Value2 = brace.strSlenderRatio;
                        range = tempWorkSheet0.Range["S12"];
                        range.Value2 = brace.strAllowLoad;
                        range = tempWorkSheet0.Range["H15"];
                        range.Value2 = brace.strAnchorInstStruct;//콘크리트, 철골
                        range = tempWorkSheet0.Range["H16"];
                        range.Value2 = brace.strAnchorInstType;//건부설치, 매입설치
                        if (brace.strAnchorInstStruct == "콘크리트")//콘크리트
                        {
                            range = tempWorkSheet0.Range["B17"];
                            range.Value2 = "         앵커 제조사 :";
                            range = tempWorkSheet0.Range["B18"];
                            range.Value2 = "앵커 규격(근입깊이) :";
                            range = tempWorkSheet0.Range["B19"];
                            range.Value2 = "   앵커볼트 허용하중[N] :";
                        }
                        else//철골
                        {
                            range = tempWorkSheet0.Range["B17"];
                            range.Value2 = "         건부 어댑터 :";
                            range = tempWorkSheet0.Range["B18"];
                            range.Value2 = "  건부 어댑터 규격 :";
                            range = tempWorkSheet0.Range["B19"];
                            range.Value2 = "    건부 어탭터 하중[N] :";
                        }
                        range = tempWorkSheet0.Range["H17"];
                        if(brace.strAnchorType == "ZoneVer-HB")
                        {
                            range.Value2 = "pelsaren";
                        }
                        else
                        {
                            range.Value2 = brace.strAnchorType;
                        }
                        range = tempWorkSheet0.Range["H18"];
                        range.Value2 = brace.strAnchorStandard;
                        range = tempWorkSheet0.Range["H19"];
                        range.Value2 = brace.strCombinLoad;
                        range = tempWorkSheet0.Range["H22"];
                        range.Value2 = strFirePipe;//새로운 항목입력
                        range = tempWorkSheet0.Range["H23"];
                        range.Value2 = brace.strFirePipeCaliber;//새로운 항목입력
                        range = tempWorkSheet0.Range["H24"];
                        range.Value2 = brace.strHorBraceDist;//새로운 항목입력
                        range = tempWorkSheet0.Range["H25"];
                        range.Value2 = brace.strMaxAllowLoad;//새로운 항목입력
                        int nBom = 29;
                        for (int i = 0; i < brace.dArrPipeLength.Length; i++)
                        {
                            string strColIdx = "B" + nBom;
                            range = tempWorkSheet0.Range[strColIdx];
                            range.Value2 = brace.strFirePipeType;
                            strColIdx = "M" + nBom;
                            range = tempWorkSheet0.Range[strColIdx];
                            range.Value2 = brace.dArrPipeLength[i].ToString();
                            strColIdx = "R" + nBom;
                            range = tempWorkSheet0.Range[strColIdx];
                            range.Value2 = brace.dArrPipeWeight[i].ToString();
                            nBom += 1;
                        }
                        range = tempWorkSheet0.Range["R41"];
                        range.Value2 = brace.strTotalWeight;//새로운 항목입력
                        range = tempWorkSheet0.Range["R42"];
                        range.Value2 = brace.strOperatingWeight;//새로운 항목입력
                        range = tempWorkSheet0.Range["R43"];
                        range.Value2 = brace.strHorQuakeLoad;//새로운 항목입력
                        if (brace.strAnchorInstStruct == "콘크리트")//콘크리트
                        {
                            range = tempWorkSheet0.Range["L45"];
                            range.Value2 = "앵커볼트 허용하중[N]";
                        }
                        else//철골
                        {
                            range = tempWorkSheet0.Range["L45"];
                            range.Value2 = "건부 어탭터 하중[N]";
                        }
                        range = tempWorkSheet0.Range["B46"];
                        range.Value2 = brace.strRatedLoadJudg;//사용 하중
                        range = tempWorkSheet0.Range["G46"];
                        range.Value2 = brace.strAllowLoadJudg;//지지대, 브레이스 허용 하중
                        range = tempWorkSheet0.Range["L46"];
                        range.Value2 = brace.strCombinLoadJudg;//앵커볼트, 조합하중
                        range = tempWorkSheet0.Range["R46"];
                        range.Value2 = brace.strMaxAllowLoadJudg;//영향구역 허용 하중
                        range = tempWorkSheet0.Range["B47"];
                        range.Value2 = brace.strUseRatedLoadJudg;//사용 하중
                        range.Interior.Color = Color.FromArgb(189, 215, 238);
                        range = tempWorkSheet0.Range["G47"];
                        range.Value2 = brace.strUseAllowLoadJudg;//사용 허용 하중
                        range.Interior.Color = Color.FromArgb(189, 215, 238);
                        range = tempWorkSheet0.Range["L47"];
                        range.Value2 = brace.strUseCombinLoadJudg;//앵커볼트, 사용 조합하중
                        range.Interior.Color = Color.FromArgb(189, 215, 238);
                        range = tempWorkSheet0.Range["R47"];
                        range.Value2 = brace.strUseMaxAllowLoadJudg;//사용 영향구역 허용하중
                        if(brace.strUseMaxAllowLoadJudg != "해당 없음")
                        {
                            range.Interior.Color = Color.FromArgb(189, 215, 238);
                        }
                        Global.ReleaseExcelObject(range);
                    }
                    else if(nCount >= nStartPos + nCnt)
                    {
                        break;
                    }

                    nCount++;
                }
                tempWorkbook0.RefreshAll();
                tempWorkbook0.Save();
                tempWorkbook0.Close(false, Type.Missing, Type.Missing);

                pf2.Close();

                _bSuccessExcel = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);

                _bSuccessExcel = false;
            }
            finally
            {
                if (tempApp != null)
                {
                    tempApp.Quit();
                }

                MessageFilter.Revoke();

                Global.ReleaseExcelObject(tempWorkSheet0);
                Global.ReleaseExcelObject(tempWorkSheet);
                Global.ReleaseExcelObject(tempWorkbook);
                Global.ReleaseExcelObject(tempWorkbook0);
                Global.ReleaseExcelObject(tempWorkbooks);
                Global.ReleaseExcelObject(tempApp);
            }
        }

        private void SaveTotalListExcelByEPPlus(out string strSaveFilePath)
        {
            strSaveFilePath = "";
            _strSaveFilePath = "";
            string strOpenFilePath = Constants.strExcelTotalBraceBillFilePath;
            try
            {
                // 폴더 체크, 생성
                string strFolderPath = Constants.strProjectFolderPath + Global.strCurFileName;
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + Constants.strExcelFolderName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + _strProjectName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + Constants.strBillFolderName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                string strTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                if (chk_printGapji.Checked)
                {
                    strTime += "_갑지";
                }
                strFolderPath += "\\" + strTime;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strSaveFilePath = strFolderPath + "\\" + Constants.strBraceBillFileName + "_" + _strProjectName + ".xlsx";
                int nTrySaveCnt = 0;
                while (true)
                {
                    if(System.IO.File.Exists(strSaveFilePath) == false)
                    {
                        break;
                    }

                    strSaveFilePath = string.Format("{0}\\{1}_{2}({3}).xlsx",
                        strFolderPath, Constants.strBraceBillFileName, _strProjectName, ++nTrySaveCnt);
                }
                strSaveFilePath = strSaveFilePath.Replace(".xlsx", "_0.xlsx");
                _strSaveFilePath = strSaveFilePath;

                if (chk_printGapji.Checked)
                {
                    if (System.IO.File.Exists(strOpenFilePath) == false)
                    {
                        return;
                    }

                    int nCnt = 0; // progress bar ui 표시에 사용
                    int nTotalCnt = _listHorList.Count + _listVerList.Count;

                    // Progress form
                    ProgressForm2 pf2 = new ProgressForm2();
                    pf2.Text = "버팀대 종합 목록";
                    pf2.Show();

                    // Open Excel
                    using (ExcelPackage excelPackage = new ExcelPackage(new FileInfo(strOpenFilePath)))
                    {
                        // The sheets are counted from 0, as by the EPPlus this was written for; 4.5 counts from 1.
                        excelPackage.Compatibility.IsWorksheets1Based = false;
                        // 첫 시트: 프로젝트 명
                        ExcelWorksheet worksheet1 = excelPackage.Workbook.Worksheets[0];
                        string strProjectName = _strProjectName;
                        worksheet1.Cells["D17, I17"].Value = strProjectName;

                        // 세 번째 시트: 갑지
                        ExcelWorksheet worksheet3 = excelPackage.Workbook.Worksheets[2];
                        worksheet3.Cells["C4, F4"].Value = _strProjectName;
                        worksheet3.Cells["H4, J4"].Value = Global.strScale;
                        worksheet3.Cells["C5, F5"].Value = Global.strAddress;
                        worksheet3.Cells["H5, J5"].Value = Global.strUsage;
                        worksheet3.Cells["L4, M5"].Value = Global.strFloorArea + "㎡";

                        // 갑지 - 간략 내역서
                        List<string[]> listTempList = _listHorList;
                        int nLineIdx = 5;
                        for (int nHorIdx = 0; nHorIdx < 2; nHorIdx++)
                        {
                            if(nHorIdx == 1)
                            {
                                listTempList = _listVerList;
                            }

                            if (listTempList.Count > 0)
                            {
                                nLineIdx += 1;

                                var celNo = worksheet3.Cells[nLineIdx, 1, nLineIdx + 1, 1];
                                worksheet3.Column(1).AutoFit();
                                celNo.Merge = true;
                                celNo.Style.WrapText = true;
                                celNo.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celNo.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celNo.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celNo.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celNo.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celNo.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celNo.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celNo.Style.Font.Name = "맑은 고딕";
                                celNo.Style.Font.Size = 9;
                                celNo.Value = "No.";
                                var celsp = worksheet3.Cells[nLineIdx, 2, nLineIdx + 1, 2];
                                worksheet3.Column(2).AutoFit();
                                celsp.Merge = true;
                                celsp.Style.WrapText = true;
                                celsp.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celsp.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celsp.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celsp.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celsp.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celsp.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celsp.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celsp.Style.Font.Name = "맑은 고딕";
                                celsp.Style.Font.Size = 9;
                                celsp.Value = "설치 위치";
                                var celbrLoc = worksheet3.Cells[nLineIdx, 3, nLineIdx + 1, 3];
                                worksheet3.Column(3).AutoFit();
                                celbrLoc.Merge = true;
                                celbrLoc.Style.WrapText = true;
                                celbrLoc.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrLoc.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrLoc.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrLoc.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrLoc.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrLoc.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrLoc.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrLoc.Style.Font.Name = "맑은 고딕";
                                celbrLoc.Style.Font.Size = 9;
                                celbrLoc.Value = "버팀대 번호";
                                var celbrSta = worksheet3.Cells[nLineIdx, 4, nLineIdx + 1, 4];
                                worksheet3.Column(4).AutoFit();
                                celbrSta.Merge = true;
                                celbrSta.Style.WrapText = true;
                                celbrSta.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrSta.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrSta.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrSta.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrSta.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrSta.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrSta.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrSta.Style.Font.Name = "맑은 고딕";
                                celbrSta.Style.Font.Size = 9;
                                celbrSta.Value = "설치 형태";
                                var celbrType = worksheet3.Cells[nLineIdx, 5, nLineIdx + 1, 5];
                                worksheet3.Column(5).AutoFit();
                                celbrType.Merge = true;
                                celbrType.Style.WrapText = true;
                                celbrType.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrType.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrType.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrType.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrType.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrType.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrType.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrType.Style.Font.Name = "맑은 고딕";
                                celbrType.Style.Font.Size = 9;
                                celbrType.Value = "배관경";

                                var celbrCap = worksheet3.Cells[nLineIdx, 6, nLineIdx + 1, 6];
                                worksheet3.Column(6).AutoFit();
                                celbrCap.Merge = true;
                                celbrCap.Style.WrapText = true;
                                celbrCap.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrCap.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrCap.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrCap.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrCap.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrCap.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrCap.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrCap.Style.Font.Name = "맑은 고딕";
                                celbrCap.Style.Font.Size = 9;
                                celbrCap.Value = "배관길이\n(m)";
                                var celbrLength = worksheet3.Cells[nLineIdx, 7, nLineIdx + 1, 7];
                                worksheet3.Column(7).AutoFit();
                                celbrLength.Merge = true;
                                celbrLength.Style.WrapText = true;
                                celbrLength.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrLength.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrLength.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrLength.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrLength.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrLength.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrLength.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrLength.Style.Font.Name = "맑은 고딕";
                                celbrLength.Style.Font.Size = 9;
                                celbrLength.Value = "설치 각도";
                                var celbrAngle = worksheet3.Cells[nLineIdx, 8, nLineIdx + 1, 8];
                                worksheet3.Column(8).AutoFit();
                                celbrAngle.Merge = true;
                                celbrAngle.Style.WrapText = true;
                                celbrAngle.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrAngle.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrAngle.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrAngle.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrAngle.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrAngle.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrAngle.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrAngle.Style.Font.Name = "맑은 고딕";
                                celbrAngle.Style.Font.Size = 9;
                                celbrAngle.Value = "버팀대\n정격하중(N)";
                                var celbridxLoad = worksheet3.Cells[nLineIdx, 9, nLineIdx + 1, 9];
                                worksheet3.Column(9).AutoFit();
                                celbridxLoad.Merge = true;
                                celbridxLoad.Style.WrapText = true;
                                celbridxLoad.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbridxLoad.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbridxLoad.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbridxLoad.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbridxLoad.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbridxLoad.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbridxLoad.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbridxLoad.Style.Font.Name = "맑은 고딕";
                                celbridxLoad.Style.Font.Size = 9;
                                celbridxLoad.Value = "지지대\n허용하중(N)";
                                var celbrcaliber = worksheet3.Cells[nLineIdx, 10, nLineIdx + 1, 10];
                                worksheet3.Column(10).AutoFit();
                                celbrcaliber.Merge = true;
                                celbrcaliber.Style.WrapText = true;
                                celbrcaliber.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celbrcaliber.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celbrcaliber.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celbrcaliber.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celbrcaliber.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celbrcaliber.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celbrcaliber.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celbrcaliber.Style.Font.Name = "맑은 고딕";
                                celbrcaliber.Style.Font.Size = 9;
                                celbrcaliber.Value = "앵커볼트\n조합하중(N)";
                                var celrodLoad = worksheet3.Cells[nLineIdx, 11, nLineIdx + 1, 11];
                                worksheet3.Column(11).AutoFit();
                                celrodLoad.Merge = true;
                                celrodLoad.Style.WrapText = true;
                                celrodLoad.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celrodLoad.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celrodLoad.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celrodLoad.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celrodLoad.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celrodLoad.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celrodLoad.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celrodLoad.Style.Font.Name = "맑은 고딕";
                                celrodLoad.Style.Font.Size = 9;
                                celrodLoad.Value = "영향구역\n허용하중(N)";
                                var celHorLoad = worksheet3.Cells[nLineIdx, 12, nLineIdx + 1, 12];
                                worksheet3.Column(12).AutoFit();
                                celHorLoad.Merge = true;
                                celHorLoad.Style.WrapText = true;
                                celHorLoad.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celHorLoad.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celHorLoad.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celHorLoad.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celHorLoad.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celHorLoad.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celHorLoad.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celHorLoad.Style.Font.Name = "맑은 고딕";
                                celHorLoad.Style.Font.Size = 9;
                                celHorLoad.Value = "수평지진\n하중(N)";
                                var celResult = worksheet3.Cells[nLineIdx, 13, nLineIdx + 1, 13];
                                worksheet3.Column(13).AutoFit();
                                celResult.Merge = true;
                                celResult.Style.WrapText = true;
                                celResult.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                celResult.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                celResult.Style.Fill.BackgroundColor.SetColor(Color.BlanchedAlmond);
                                celResult.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                celResult.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                celResult.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                celResult.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                celResult.Style.Font.Name = "맑은 고딕";
                                celResult.Style.Font.Size = 9;
                                celResult.Value = "결 과";

                                nLineIdx += 2;
                                foreach (var brace in listTempList)
                                {
                                    // A ~ M 순서대로
                                    for (int j = 0; j < 13; j++)
                                    {
                                        var cel = worksheet3.Cells[nLineIdx, j + 1];
                                        cel.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                                        if (brace[0] == "-" && j < 12)
                                        {
                                            cel.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            cel.Style.Fill.BackgroundColor.SetColor(Color.Yellow);
                                        }
                                        if (j == 12)
                                        {
                                            cel.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                            if(brace[j] == "사용 가능")
                                            {
                                                cel.Style.Fill.BackgroundColor.SetColor(Color.LightSteelBlue);
                                            }
                                            else
                                            {
                                                cel.Style.Fill.BackgroundColor.SetColor(Color.OrangeRed);
                                            }
                                        }
                                        cel.Style.Border.Top.Style = ExcelBorderStyle.Thin;
                                        cel.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                                        cel.Style.Border.Left.Style = ExcelBorderStyle.Thin;
                                        cel.Style.Border.Right.Style = ExcelBorderStyle.Thin;
                                        cel.Style.Font.Name = "맑은 고딕";
                                        cel.Style.Font.Size = 9;
                                        cel.Value = brace[j];
                                    }

                                    nLineIdx += 1;

                                    nCnt += 1;
                                    pf2.SetPosition(nCnt * 100 / nTotalCnt);
                                    string strText = string.Format("버팀대 종합 목록 - {0}_{1} ({2}/{3})",
                                        brace[1], brace[2], nCnt, nTotalCnt);
                                    pf2.Text = strText;
                                }
                            }
                        }

                        excelPackage.SaveAs(new FileInfo(strSaveFilePath));
                    }

                    pf2.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
        }

        private void SaveTotalListExcel(out string strSaveFilePath)
        {
            Microsoft.Office.Interop.Excel.Application tempApp = null;
            Workbooks tempWorkbooks = null;
            Microsoft.Office.Interop.Excel.Workbook tempWorkbook = null;
            Worksheet tempWorkSheet = null;
            Worksheet tempWorkSheet2 = null;

            strSaveFilePath = "";
            _strSaveFilePath = "";
            string strOpenFilePath = Constants.strExcelTotalBraceBillFilePath;
            try
            {
                // 폴더 체크, 생성
                string strFolderPath = Constants.strProjectFolderPath + Global.strCurFileName;
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + Constants.strExcelFolderName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + _strProjectName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + Constants.strBillFolderName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                string strTime = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                if (chk_printGapji.Checked)
                {
                    strTime += "_갑지";
                }
                strFolderPath += "\\" + strTime;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strSaveFilePath = strFolderPath + "\\" + Constants.strBraceBillFileName + "_" + _strProjectName + ".xlsx";
                int nTrySaveCnt = 0;
                while (true)
                {
                    if (System.IO.File.Exists(strSaveFilePath) == false)
                    {
                        break;
                    }

                    strSaveFilePath = strFolderPath + "\\" + Constants.strBraceBillFileName + string.Format("_{0}({1})", _strProjectName, ++nTrySaveCnt) + ".xlsx";
                }
                strSaveFilePath = strSaveFilePath.Replace(".xlsx", "_0.xlsx");
                _strSaveFilePath = strSaveFilePath;

                if (chk_printGapji.Checked)
                {
                    if (System.IO.File.Exists(strOpenFilePath) == false)
                    {
                        return;
                    }

                    int nCnt = 0; // progress bar ui 표시에 사용
                    int nTotalCnt = _listHorList.Count + _listVerList.Count;

                    // Progress form
                    ProgressForm2 pf2 = new ProgressForm2();
                    pf2.Text = "버팀대 종합 목록";
                    pf2.Show();

                    tempApp = new Microsoft.Office.Interop.Excel.Application();
                    tempWorkbooks = tempApp.Workbooks;
                    tempWorkbook = tempWorkbooks.Open(strOpenFilePath);

                    // 워크시트 - 제품 표지
                    tempWorkSheet = tempWorkbook.Worksheets[1] as Worksheet;
                    string strProjectName = _strProjectName;
                    tempWorkSheet.Range["D17", "I17"].Value2 = strProjectName;

                    // 워크시트 - 갑지
                    Range modelRange0;
                    tempWorkSheet2 = tempWorkbook.Worksheets[3] as Worksheet;
                    tempWorkSheet2.Range["C4", "F4"].Value2 = _strProjectName;
                    tempWorkSheet2.Range["H4", "J4"].Value2 = Global.strScale;
                    tempWorkSheet2.Range["C5", "F5"].Value2 = Global.strAddress;
                    tempWorkSheet2.Range["H5", "J5"].Value2 = Global.strUsage;
                    modelRange0 = tempWorkSheet2.Range["L4", "M5"];
                    Microsoft.Office.Interop.Excel.Font font0 = modelRange0.Font;
                    modelRange0.Value2 = Global.strFloorArea + "㎡";
                    Global.ReleaseExcelObject(modelRange0);

                    // 갑지 - 간략 내역서
                    Microsoft.Office.Interop.Excel.Range modelRange = null;
                    List<string[]> listTempList = _listHorList;
                    int nLineIdx = 5;
                    for (int nHorIdx = 0; nHorIdx < 2; nHorIdx++)
                    {
                        if (nHorIdx == 1)
                        {
                            listTempList = _listVerList;
                        }

                        if (listTempList.Count > 0)
                        {
                            nLineIdx += 1;

                            modelRange0 = tempWorkSheet2.Range["A" + nLineIdx.ToString(), "A" + (nLineIdx + 1).ToString()];
                            modelRange0.Merge();
                            modelRange0.EntireColumn.AutoFit();
                            modelRange0.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange0.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            Microsoft.Office.Interop.Excel.Borders border0 = modelRange0.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange0.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange0.Value2 = "No.";
                            Microsoft.Office.Interop.Excel.Range modelRange2 = tempWorkSheet2.Range["B" + nLineIdx.ToString(), "B" + (nLineIdx + 1).ToString()];
                            modelRange2.Merge();
                            modelRange2.EntireColumn.AutoFit();
                            modelRange2.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange2.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange2.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange2.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange2.Value2 = "설치 위치";
                            Microsoft.Office.Interop.Excel.Range modelRange3 = tempWorkSheet2.Range["C" + nLineIdx.ToString(), "C" + (nLineIdx + 1).ToString()];
                            modelRange3.Merge();
                            modelRange3.EntireColumn.AutoFit();
                            modelRange3.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange3.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange3.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange3.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange3.Value2 = "버팀대 번호";
                            Microsoft.Office.Interop.Excel.Range modelRange4 = tempWorkSheet2.Range["D" + nLineIdx.ToString(), "D" + (nLineIdx + 1).ToString()];
                            modelRange4.Merge();
                            modelRange4.EntireColumn.AutoFit();
                            modelRange4.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange4.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange4.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange4.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange4.Value2 = "설치 형태";
                            Microsoft.Office.Interop.Excel.Range modelRange5 = tempWorkSheet2.Range["E" + nLineIdx.ToString(), "E" + (nLineIdx + 1).ToString()];
                            modelRange5.Merge();
                            modelRange5.EntireColumn.AutoFit();
                            modelRange5.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange5.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange5.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange5.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange5.Value2 = "배관경";

                            Microsoft.Office.Interop.Excel.Range modelRange6 = tempWorkSheet2.Range["F" + nLineIdx.ToString(), "F" + (nLineIdx + 1).ToString()];
                            modelRange6.Merge();
                            modelRange6.EntireColumn.AutoFit();
                            modelRange6.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange6.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange6.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange6.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange6.Value2 = "배관길이\n(m)";
                            Microsoft.Office.Interop.Excel.Range modelRange7 = tempWorkSheet2.Range["G" + nLineIdx.ToString(), "G" + (nLineIdx + 1).ToString()];
                            modelRange7.Merge();
                            modelRange7.EntireColumn.AutoFit();
                            modelRange7.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange7.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange7.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange7.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange7.Value2 = "설치 각도";
                            Microsoft.Office.Interop.Excel.Range modelRange8 = tempWorkSheet2.Range["H" + nLineIdx.ToString(), "H" + (nLineIdx + 1).ToString()];
                            modelRange8.Merge();
                            modelRange8.EntireColumn.AutoFit();
                            modelRange8.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange8.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange8.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange8.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange8.Value2 = "버팀대\n정격하중(N)";
                            modelRange8.ColumnWidth = 9;
                            Microsoft.Office.Interop.Excel.Range modelRange9 = tempWorkSheet2.Range["I" + nLineIdx.ToString(), "I" + (nLineIdx + 1).ToString()];
                            modelRange9.Merge();
                            modelRange9.EntireColumn.AutoFit();
                            modelRange9.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange9.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange9.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange9.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange9.Value2 = "지지대\n허용하중(N)";
                            modelRange9.ColumnWidth = 9;
                            Microsoft.Office.Interop.Excel.Range modelRange10 = tempWorkSheet2.Range["J" + nLineIdx.ToString(), "J" + (nLineIdx + 1).ToString()];
                            modelRange10.Merge();
                            modelRange10.EntireColumn.AutoFit();
                            modelRange10.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange10.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange10.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange10.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange10.Value2 = "앵커볼트\n조합하중(N)";
                            modelRange10.ColumnWidth = 9;
                            Microsoft.Office.Interop.Excel.Range modelRange11 = tempWorkSheet2.Range["K" + nLineIdx.ToString(), "K" + (nLineIdx + 1).ToString()];
                            modelRange11.Merge();
                            modelRange11.EntireColumn.AutoFit();
                            modelRange11.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange11.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange11.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange11.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange11.Value2 = "영향구역\n허용하중(N)";
                            modelRange11.ColumnWidth = 9;
                            Microsoft.Office.Interop.Excel.Range modelRange12 = tempWorkSheet2.Range["L" + nLineIdx.ToString(), "L" + (nLineIdx + 1).ToString()];
                            modelRange12.Merge();
                            modelRange12.EntireColumn.AutoFit();
                            modelRange12.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange12.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange12.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange12.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange12.Value2 = "수평지진\n하중(N)";
                            modelRange12.ColumnWidth = 9;
                            Microsoft.Office.Interop.Excel.Range modelRange13 = tempWorkSheet2.Range["M" + nLineIdx.ToString(), "M" + (nLineIdx + 1).ToString()];
                            modelRange13.Merge();
                            modelRange13.EntireColumn.AutoFit();
                            modelRange13.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                            modelRange13.Interior.Color = XlRgbColor.rgbBlanchedAlmond;
                            border0 = modelRange13.Borders;
                            border0.LineStyle = XlLineStyle.xlContinuous;
                            border0.Weight = XlBorderWeight.xlThin;
                            font0 = modelRange13.Font;
                            font0.Name = "맑은 고딕";
                            font0.Size = 9;
                            modelRange13.Value2 = "결 과";

                            Global.ReleaseExcelObject(modelRange13);

                            nLineIdx += 2;
                            foreach (var brace in listTempList)
                            {
                                // A ~ M 순서대로
                                for (int j = 0; j < 13; j++)
                                {
                                    modelRange = tempWorkSheet2.Range[Convert.ToChar(65 + j).ToString() + nLineIdx.ToString()];
                                    modelRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                                    if(brace[0] == "-" && j < 12)
                                    {
                                        modelRange.Interior.Color = XlRgbColor.rgbYellow;
                                    }
                                    if(j == 12)
                                    {
                                        if(brace[j] == "사용 가능")
                                        {
                                            modelRange.Interior.Color = XlRgbColor.rgbLightSteelBlue;
                                        }
                                        else
                                        {
                                            modelRange.Interior.Color = XlRgbColor.rgbOrangeRed;
                                        }
                                    }
                                    border0 = modelRange.Borders;
                                    border0.LineStyle = XlLineStyle.xlContinuous;
                                    border0.Weight = XlBorderWeight.xlThin;
                                    font0 = modelRange.Font;
                                    font0.Name = "맑은 고딕";
                                    font0.Size = 9;
                                    modelRange.Value2 = brace[j];
                                }

                                nLineIdx += 1;

                                nCnt += 1;
                                pf2.SetPosition(nCnt * 100 / nTotalCnt);
                                string strText = string.Format("버팀대 종합 목록 - {0}_{1} ({2}/{3})",
                                    brace[1], brace[2], nCnt, nTotalCnt);
                                pf2.Text = strText;
                            }

                            Global.ReleaseExcelObject(border0);
                        }
                    }
                    Global.ReleaseExcelObject(modelRange);
                    Global.ReleaseExcelObject(font0);
                    tempWorkbook.SaveAs(strSaveFilePath, XlFileFormat.xlOpenXMLWorkbook, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing, Type.Missing);
                    pf2.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
            finally
            {
                if (tempWorkbook != null)
                {
                    tempWorkbook.Close(false, Type.Missing, Type.Missing);
                }

                if (tempApp != null)
                {
                    tempApp.Quit();
                }

                Global.ReleaseExcelObject(tempWorkSheet2);
                Global.ReleaseExcelObject(tempWorkSheet);
                Global.ReleaseExcelObject(tempWorkbook);
                Global.ReleaseExcelObject(tempWorkbooks);
                Global.ReleaseExcelObject(tempApp);
            }
        }

        #endregion Function

        #region Event
        private void TotalListForm_Load(object sender, EventArgs e)
        {
            _strProjectName = Global.strProjectName;
            lbl_projectName.Text = _strProjectName;

            Init();
            SetData();
        }

        public void SaveTotalListExcelThread(object obj)
        {
            string strSavePath = "";
            SaveTotalListExcel(out strSavePath);
        }

        public void SaveBillExcelThread(object obj)
        {
            ThreadParam param = obj as ThreadParam;
            string strSavePath = param.strParam1;
            int nType = param.nParam1;
            int nStartPos = param.nParam2;
            int nCnt = param.nParam3;

            SaveBillExcel(strSavePath, nType, nStartPos, nCnt);
        }

        private void PrintExcel()
        {
            try
            {
                _listHorList.Clear();
                _dicHighLoadHorBraceQuakeCal.Clear();
                int nListHorCnt = this.listView_horBrace.Items.Count;
                for (int i = 0; i < nListHorCnt; i++)
                {
                    string[] arrString = new string[13];
                    for (int j = 0; j < 13; j++)
                    {
                        arrString[j] = this.listView_horBrace.Items[i].SubItems[j].Text;
                    }
                    _listHorList.Add(arrString);
                    if(_listHorList[i][0] == "-")
                    {
                        string strCode = _listHorList[i][1] + "_" + _listHorList[i][2];
                        _dicHighLoadHorBraceQuakeCal.Add(strCode, _dicHorBraceQuakeCal[strCode]);
                    }
                }

                _listVerList.Clear();
                _dicHighLoadVerBraceQuakeCal.Clear();
                int nListVerCnt = this.listView_verBrace.Items.Count;
                for (int i = 0; i < nListVerCnt; i++)
                {
                    string[] arrString = new string[13];
                    for (int j = 0; j < 13; j++)
                    {
                        arrString[j] = this.listView_verBrace.Items[i].SubItems[j].Text;
                    }
                    _listVerList.Add(arrString);
                    if (_listVerList[i][0] == "-")
                    {
                        string strCode = _listVerList[i][1] + "_" + _listVerList[i][2];
                        _dicHighLoadVerBraceQuakeCal.Add(strCode, _dicVerBraceQuakeCal[strCode]);
                    }
                }

                Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicTargetHorBraceQuakeCal;
                Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicTargetVerBraceQuakeCal;
                if (chk_printLoadHigh.Checked)
                {
                    Global.bHighLoad = true;
                    dicTargetHorBraceQuakeCal = _dicHighLoadHorBraceQuakeCal;
                    dicTargetVerBraceQuakeCal = _dicHighLoadVerBraceQuakeCal;
                }
                else
                {
                    Global.bHighLoad = false;
                    dicTargetHorBraceQuakeCal = _dicHorBraceQuakeCal;
                    dicTargetVerBraceQuakeCal = _dicVerBraceQuakeCal;
                }

                /// 상단 버팀대 종합 목록 갑지 표지 출력
                Thread thread1 = new Thread(new ParameterizedThreadStart(SaveTotalListExcelThread));
                thread1.SetApartmentState(ApartmentState.STA);
                thread1.Start();

                while (_strSaveFilePath == "")
                {
                    Thread.Sleep(100);
                }

                int nAllCount = dicTargetHorBraceQuakeCal.Count + dicTargetVerBraceQuakeCal.Count;
                int nThreadRunCount = 1;

                // 2개 이상 작업 마다 Thread를 증가시키기 위해 실행되는 갯수
                if (nAllCount > 50 && nAllCount <= 100) nThreadRunCount = 2;
                else if (nAllCount > 100 && nAllCount <= 150) nThreadRunCount = 3;
                else if (nAllCount > 150 && nAllCount <= 200) nThreadRunCount = 4;
                else if (nAllCount > 200 && nAllCount <= 250) nThreadRunCount = 5;
                else if (nAllCount > 250 && nAllCount <= 300) nThreadRunCount = 6;
                else if (nAllCount > 300 && nAllCount <= 350) nThreadRunCount = 7;
                else if (nAllCount > 350 && nAllCount <= 400) nThreadRunCount = 8;
                else if (nAllCount > 400) nThreadRunCount = 9;

                int nCount = nAllCount / nThreadRunCount;
                int nTempCount = nCount;
                int nShareVal = dicTargetHorBraceQuakeCal.Count / nCount;
                int nRemainCnt = dicTargetHorBraceQuakeCal.Count % nCount;
                int nNum = 1;
                List<string> listFilePath = new List<string>();
                List<Thread> listThread = new List<Thread>();
                for (int i = 0; i < 2; i++) // 종방향, 횡방향 횟수
                {
                    if (i == 1)
                    {
                        nTempCount = nCount;
                        nShareVal = dicTargetVerBraceQuakeCal.Count / nCount;
                        nRemainCnt = dicTargetVerBraceQuakeCal.Count % nCount;
                    }
                    if (nRemainCnt > 0) nShareVal += 1;

                    for (int j = 0; j < nShareVal; j++)
                    {
                        string strSaveFileName = _strSaveFilePath.Replace("_0.xlsx", "_") + nNum.ToString() + ".xlsx";

                        nNum++;

                        listFilePath.Add(strSaveFileName);

                        if (j == nShareVal - 1 && nRemainCnt > 0) nTempCount = nRemainCnt;
                        Thread.Sleep(300);
                        ThreadParam param = new ThreadParam(strSaveFileName, i, j * nCount, nTempCount);
                        Thread thread2 = new Thread(new ParameterizedThreadStart(SaveBillExcelThread));
                        thread2.SetApartmentState(ApartmentState.STA);
                        thread2.Start(param);
                        listThread.Add(thread2);
                    }
                }

                /// 상단 버팀대 종합 목록 갑지 표지 출력 대기
                if (chk_printGapji.Checked)
                {
                    thread1.Join();
                }
                /// 버팀대 계산서 출력 대기
                foreach (var thread in listThread)
                {
                    thread.Join();
                }

                if (_bSuccessExcel)
                {
                    string strCombineSavePath = "";
                    CombineExcelFile(_strSaveFilePath, listFilePath, out strCombineSavePath);
                    ChangeExcelToPDF(strCombineSavePath);
                    MessageBox.Show("계산서 출력 완료!", Constants.strProgramName);
                }

                _strSaveFilePath = "";

                if (Global.strAddress == "" || Global.strFloorArea == "" || Global.strScale == "" || Global.strUsage == "")
                {
                    return;
                }

                string strPostData = "userid=" + Global.strId + "&company=" + Global.strCompanyName + "&project=" + _strProjectName
                    + "&address=" + Global.strAddress + "&floorarea=" + Global.strFloorArea + "&scale=" + Global.strScale + "&usage=" + Global.strUsage;
                Global.WebAccessPostData(Constants.strURLProjectInfo, strPostData);
            }
            catch (Exception ex)
            {
                MessageBox.Show("계산서 출력 실패!\n" + ex.Message, Constants.strProgramName);
            }
        }
        private void PrintExcelByEPPlus()
        {
            int nCount = 1;
            int nCount2 = 1;
            int nShareVal;
            int nRemainCnt;
            int nNum = 1;
            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicTempVerBraceQuakeCal;
            List<string> listFilePath;

            try
            {
                _listHorList.Clear();
                _dicHighLoadHorBraceQuakeCal.Clear();
                int nListHorCnt = this.listView_horBrace.Items.Count;
                for (int i = 0; i < nListHorCnt; i++)
                {
                    string[] arrString = new string[13];
                    for (int j = 0; j < 13; j++)
                    {
                        arrString[j] = this.listView_horBrace.Items[i].SubItems[j].Text;
                    }
                    _listHorList.Add(arrString);
                    if (_listHorList[i][0] == "-")
                    {
                        string strCode = _listHorList[i][1] + "_" + _listHorList[i][2];
                        _dicHighLoadHorBraceQuakeCal.Add(strCode, _dicHorBraceQuakeCal[strCode]);
                    }
                }

                _listVerList.Clear();
                _dicHighLoadVerBraceQuakeCal.Clear();
                int nListVerCnt = this.listView_verBrace.Items.Count;
                for (int i = 0; i < nListVerCnt; i++)
                {
                    string[] arrString = new string[13];
                    for (int j = 0; j < 13; j++)
                    {
                        arrString[j] = this.listView_verBrace.Items[i].SubItems[j].Text;
                    }
                    _listVerList.Add(arrString);
                    if (_listVerList[i][0] == "-")
                    {
                        string strCode = _listVerList[i][1] + "_" + _listVerList[i][2];
                        _dicHighLoadVerBraceQuakeCal.Add(strCode, _dicVerBraceQuakeCal[strCode]);
                    }
                }

                Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicTargetHorBraceQuakeCal;
                if (chk_printLoadHigh.Checked)
                {
                    Global.bHighLoad = true;
                    dicTargetHorBraceQuakeCal = _dicHighLoadHorBraceQuakeCal;
                    dicTempVerBraceQuakeCal = _dicHighLoadVerBraceQuakeCal;
                }
                else
                {
                    Global.bHighLoad = false;
                    dicTargetHorBraceQuakeCal = _dicHorBraceQuakeCal;
                    dicTempVerBraceQuakeCal = _dicVerBraceQuakeCal;
                }

                /// 상단 버팀대 종합 목록 갑지 표지 출력
                string strSavePath = "";
                SaveTotalListExcelByEPPlus(out strSavePath);

                int nAllCount = dicTargetHorBraceQuakeCal.Count + dicTempVerBraceQuakeCal.Count;
                int nThreadRunCount = 1;

                nCount = nAllCount / nThreadRunCount;
                nCount2 = nCount;
                nShareVal = dicTargetHorBraceQuakeCal.Count / nCount;
                nRemainCnt = dicTargetHorBraceQuakeCal.Count % nCount;
                nNum = 1;
                listFilePath = new List<string>();

                // Run one after the other: both passes share the counters and the file number.
                for (int i = 0; i < 2; i++) {
                     
                    if (i == 1)
                    {
                        nCount2 = nCount;
                        nShareVal = dicTempVerBraceQuakeCal.Count / nCount;
                        nRemainCnt = dicTempVerBraceQuakeCal.Count % nCount;
                    }
                    if (nRemainCnt > 0) nShareVal += 1;

                    for (int j = 0; j < nShareVal; j++)
                    {
                        string strSaveFileName = _strSaveFilePath.Replace("_0.xlsx", "_") + nNum.ToString() + ".xlsx";

                        nNum++;
                        listFilePath.Add(strSaveFileName);

                        if (j == nShareVal - 1 && nRemainCnt > 0) nCount2 = nRemainCnt;
                        SaveBillExcelByEPPlus(strSaveFileName, i, j * nCount, nCount2, j);

                        Thread.Sleep(300);
                    }

                    Thread.Sleep(300);
                }



                if (_bSuccessExcel)
                {
                    string strCombineSavePath = "";
                    CombineExcelFile(_strSaveFilePath, listFilePath, out strCombineSavePath);
                    ChangeExcelToPDF(strCombineSavePath);
                    MessageBox.Show("계산서 출력 완료!", Constants.strProgramName);
                }

                _strSaveFilePath = "";

                if (Global.strAddress == "" || Global.strFloorArea == "" || Global.strScale == "" || Global.strUsage == "")
                {
                    return;
                }

                string strPostData = "userid=" + Global.strId + "&company=" + Global.strCompanyName + "&project=" + _strProjectName
                    + "&address=" + Global.strAddress + "&floorarea=" + Global.strFloorArea + "&scale=" + Global.strScale + "&usage=" + Global.strUsage;
                Global.WebAccessPostData(Constants.strURLProjectInfo, strPostData);
            }
            catch (Exception ex)
            {
                MessageBox.Show("계산서 출력 실패!\n" + ex.Message, Constants.strProgramName);
            }
        }

        private void btn_excelPrint_Click(object sender, EventArgs e)
        {
            try
            {
                PrintExcelByEPPlus();
            }
            catch (Exception)
            {
                PrintExcel();
            }
        }       

        private void btn_openFolder_Click(object sender, EventArgs e)
        {
            try
            {
                // 폴더 체크, 생성
                string strFolderPath = Constants.strProjectFolderPath + Global.strCurFileName;
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + Constants.strExcelFolderName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + _strProjectName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }
                strFolderPath += "\\" + Constants.strBillFolderName;
                di = new System.IO.DirectoryInfo(strFolderPath);
                if (di.Exists == false)
                {
                    di.Create();
                }

                Global.OpenFile(strFolderPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("폴더 열기 실패!\n" + ex.Message, Constants.strProgramName);
            }
        }
        #endregion Event
    }
}
