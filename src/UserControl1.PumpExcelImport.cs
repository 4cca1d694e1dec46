/*
 * Reads pump and seismic stopper data from an Excel workbook into the shared _dicTotPumpInfo
 * table, keyed first by the current location and then by each pump's equipment number. GetPumpInfo
 * first resolves the workbook path, rebuilding the expected folder chain when the cached path is
 * missing, then starts Excel through COM interop and walks the data sheets one by one. Each sheet
 * must have a usage value with an equipment number in parentheses and twelve layout cells that all
 * read the usable marker text; the first failing sheet stops the scan. The location's entry is
 * replaced only when every scanned sheet passed, and the Excel objects are closed and released in
 * the finally block whatever happens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using static Elletro.Constants;
using static Elletro.Global;
using static Elletro.SaveData;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Returns true when the data was stored, and false when the workbook cannot be found, a
        /// sheet fails validation or any exception is raised; in every false case _dicTotPumpInfo
        /// keeps its earlier entry for strLocation.
        /// </summary>
        public bool GetPumpInfo()
        {
            // Starts true, so a workbook with only its first sheet skips the loop and stores an
            // empty dictionary for the location.
            bool bRtn = true;

            #region EXCEL
            // Declared outside the try so the finally block can close and release whichever
            // objects were created before a failure; any still null there were never created.
            Microsoft.Office.Interop.Excel.Application xlApp = null;
            Microsoft.Office.Interop.Excel.Workbooks xlWorkbooks = null;
            Microsoft.Office.Interop.Excel.Workbook xlWorkbook = null;
            Microsoft.Office.Interop.Excel.Worksheet xlWorksheet = null;
            #endregion
            try
            {
                // The cached path is used as is when that file exists; otherwise the path is
                // rebuilt, and each missing folder along the way is created even if the workbook
                // then turns out to be absent.
                if (!File.Exists(_strExcelStopperBillFilePath))
                {
                    string strFolderPath = strProjectFolderPath + strCurFileName;
                    DirectoryInfo di = new DirectoryInfo(strFolderPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    strFolderPath += @"\" + strExcelFolderName;
                    di = new DirectoryInfo(strFolderPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    strFolderPath += @"\" + strProjectName;
                    di = new DirectoryInfo(strFolderPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    strFolderPath += @"\" + strStopperBillFolderName;
                    di = new DirectoryInfo(strFolderPath);
                    if (!di.Exists)
                    {
                        di.Create();
                    }

                    // Example: with project folder "C:\P\", current file "F", Excel folder "X",
                    // project "Prj", stopper folder "S", file name "Bill" and location "L", the
                    // path becomes C:\P\F\X\Prj\S\Bill_Prj(L).xlsx.
                    string strStopperBillExcelFilePath = strFolderPath + @"\" + strStopperBillFileName + "_" + strProjectName + "(" + strLocation + ").xlsx";
                    if (!File.Exists(strStopperBillExcelFilePath))
                    {
                        // Returns before Excel is started, so the finally block sees only null
                        // Excel objects.
                        MessageBox.Show("내진스토퍼 데이터가 없습니다!", strProgramName);
                        return false;
                    }
                    // Caching the resolved path lets later calls skip the folder checks.
                    _strExcelStopperBillFilePath = strStopperBillExcelFilePath;
                }

                // Built fresh on each call and swapped into _dicTotPumpInfo only at the end, so a
                // failed run never leaves a partial set of pumps behind.
                Dictionary<string, st_PUMP_INFO> dicPumpInfo = new Dictionary<string, st_PUMP_INFO>();
                
                // Starts a separate Excel instance through COM; it must be quit and its objects
                // released in the finally block.
                xlApp = new Microsoft.Office.Interop.Excel.Application();
                xlWorkbooks = xlApp.Workbooks;
                xlWorkbook = xlWorkbooks.Open(_strExcelStopperBillFilePath);

                // 기본정보 입력, 배치검토
                for (int i = 0; i < xlWorkbook.Worksheets.Count - 1; i++)
                {
                    // Reset for every sheet, so after the loop bRtn reflects only the sheet that
                    // ended the scan; a break always leaves it false.
                    bRtn = true;
                    st_PUMP_INFO stPumpInfo = new st_PUMP_INFO();

                    // Excel sheet indexes start at 1, so 2 + i skips the first sheet; with Count 4
                    // the loop reads sheets 2, 3 and 4.
                    xlWorksheet = (Microsoft.Office.Interop.Excel.Worksheet)xlWorkbook.Worksheets[2 + i];

                    // 소화펌프 종류
                    stPumpInfo.strFirePumpType = (string)xlWorksheet.Range["H6"].Value2;

                    // 위치
                    stPumpInfo.strLocation = (string)xlWorksheet.Range["H7"].Value2;

                    // 용도
                    string strUsage = (string)xlWorksheet.Range["H8"].Value2;
                    // An empty H8 cell yields null; a message is shown, the path is passed to
                    // Global.OpenFile and the loop stops with bRtn false.
                    if (strUsage == null)
                    {
                        MessageBox.Show("용도 값이 없습니다!", strProgramName);
                        bRtn = false;
                        Global.OpenFile(_strExcelStopperBillFilePath);
                        break;
                    }

                    // Without an opening parenthesis no equipment number can be split out, so the
                    // sheet is rejected the same way as an empty usage.
                    if (strUsage.IndexOf("(") < 0)
                    {
                        MessageBox.Show("용도에 장비번호가 빠졌습니다. 형식에 맞게 입력하세요!\n형식: 용도(장비번호)", strProgramName);
                        bRtn = false;
                        Global.OpenFile(_strExcelStopperBillFilePath);
                        break;
                    }

                    // Example: "Fire(P-1)" splits into "Fire" and "P-1)", giving usage "Fire" and
                    // pump name "P-1" once the closing parenthesis is removed; text after a second
                    // "(" is dropped.
                    string [] arrMsg = strUsage.Split('(');
                    stPumpInfo.strUsage = arrMsg[0];
                    if (arrMsg.Length > 1)
                    {
                        stPumpInfo.strPumpName = arrMsg[1].Replace(")", "");
                    }

                    // 출력 [KW]
                    stPumpInfo.dKw = (double)xlWorksheet.Range["H10"].Value2;

                    // 토출량 [LPM]
                    stPumpInfo.dHp = (double)xlWorksheet.Range["J10"].Value2;

                    // 내진스토퍼 검토기준
                    stPumpInfo.strAnchorStandard = (string)xlWorksheet.Range["H13"].Value2;

                    // 내진스토퍼 모델
                    stPumpInfo.strStopperModel = (string)xlWorksheet.Range["H14"].Value2;

                    // Long 스토퍼 설치개수
                    stPumpInfo.nStopperLongCnt = Convert.ToInt32(xlWorksheet.Range["O11"].Value2);

                    // Short 스토퍼 설치개수
                    stPumpInfo.nStopperShortCnt = Convert.ToInt32(xlWorksheet.Range["O12"].Value2);

                    // Long 앵커볼트 설치개수
                    stPumpInfo.nAnchorLongCnt = Convert.ToInt32(xlWorksheet.Range["O13"].Value2);
                    
                    // Short 앵커볼트 설치개수
                    stPumpInfo.nAnchorShortCnt = Convert.ToInt32(xlWorksheet.Range["O14"].Value2);

                    #region 상부 배치검토
                    // 본체-토출배관
                    if (xlWorksheet.Range["H40"].Value2 != "사용가능")
                    {
                        // Every layout cell is checked even after one fails, and any value other
                        // than the usable marker text, an empty cell included, clears bRtn.
                        bRtn = false;
                    }

                    // 본체-토출배관-성토층-우물반(벽체)
                    if (xlWorksheet.Range["O40"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 본체-흡입배관
                    if (xlWorksheet.Range["H41"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 본체-흡입배관-성토층-우물반(벽체)
                    if (xlWorksheet.Range["O41"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 본체-흡출배관
                    if (xlWorksheet.Range["H42"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 본체-흡출배관-성토층-우물반(벽체)
                    if (xlWorksheet.Range["O42"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 스토퍼재-토출배관
                    if (xlWorksheet.Range["H43"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 스토퍼재-토출배관-성토층-우물반(벽체)
                    if (xlWorksheet.Range["O43"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 스토퍼재-흡입배관
                    if (xlWorksheet.Range["H44"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 스토퍼재-흡입배관-성토층-우물반(벽체)
                    if (xlWorksheet.Range["O44"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 스토퍼재-흡출배관
                    if (xlWorksheet.Range["H45"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // 스토퍼재-흡출배관-성토층-우물반(벽체)
                    if (xlWorksheet.Range["O45"].Value2 != "사용가능")
                    {
                        bRtn = false;
                    }

                    // A single message covers all twelve cells of the sheet, and the scan stops at
                    // this sheet.
                    if (!bRtn)
                    {
                        MessageBox.Show("사용불가 항목이 있습니다. 스토퍼 데이터를 재설정 하세요!", strProgramName);
                        Global.OpenFile(_strExcelStopperBillFilePath);
                        break;
                    }
                        
                    #endregion

                    // The equipment number in the usage parentheses is the key, so two sheets with
                    // the same number make Add throw, the catch sets bRtn to false, and nothing is
                    // stored.
                    dicPumpInfo.Add(stPumpInfo.strPumpName, stPumpInfo);
                }
                // bRtn is true here only when the loop finished without a break or never ran.
                if (bRtn)
                {
                    // An existing entry for the location is replaced whole, so pumps from an
                    // earlier import that no longer appear in the workbook are dropped.
                    if (_dicTotPumpInfo.ContainsKey(strLocation))
                    {
                        _dicTotPumpInfo[strLocation] = dicPumpInfo;
                    }
                    else
                    {
                        _dicTotPumpInfo.Add(strLocation, dicPumpInfo);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is discarded without a message; the caller sees only false.
                bRtn = false;
            }
            finally
            {
                if (xlWorkbook != null)
                {
                    // Close(false) discards any changes so the workbook on disk is left as it was,
                    // before Quit ends the Excel instance.
                    xlWorkbook.Close(false);
                }
                if (xlApp != null)
                {
                    xlApp.Quit();
                }

                // The COM references are released after Close and Quit, from the sheet up to the
                // application.
                Global.ReleaseExcelObject(xlWorksheet);
                Global.ReleaseExcelObject(xlWorkbook);
                Global.ReleaseExcelObject(xlWorkbooks);
                Global.ReleaseExcelObject(xlApp);
            }
            // An exception from a cast or Convert on an empty or non-numeric cell is caught,
            // and the method then returns false.
            return bRtn;
        }
    }
}
