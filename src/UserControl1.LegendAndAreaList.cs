/*
 * Builds the legend tables in the CAD drawing from quantity files and keeps the list of areas in
 * order. LoadEstQuantity reads each quantity file into the stopper, brace, fixture and
 * earthquake-joint legend dictionaries, keyed by file name. ClearLegendData empties all four
 * dictionaries, and LegendForm is opened with this control. GetBraceLegendTableName and
 * GetFixtureLegendTableName map the current Global selections to a legend block name.
 * DrawStopperLegendTable stacks the stopper schedule blocks at a picked point. The remaining
 * handlers reorder listView_area and keep cmb_area parallel to it, reverse the brace direction in
 * an area, and open an in-place editor over a list row.
 */
using System;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        #region 범례표 출력1
        /// <summary>
        /// Draws the stopper schedule: one body row for each pump of the current location, a head
        /// on top, and then one legend block for each entry in dicStopperLegendInfo placed in a row
        /// above the head. It returns false when the head point ends up at the origin.
        /// </summary>
        public bool DrawStopperLegendTable(Dictionary<string, st_STOPPER_LEGEND_INFO> dicStopperLegendInfo)
        {
            Point3d ptBase = new Point3d(0, 0, 0);
            Point3d ptClick = new Point3d(0, 0, 0);
            Point3d ptTemp = new Point3d(0, 0, 0);
            double dX = 0.0;
            // Throws KeyNotFoundException if _dicTotPumpInfo has no entry for Global.strLocation.
            // A count of 0 inserts only the head, at the click point.
            int nTotCntPumpLegend = _dicTotPumpInfo[Global.strLocation].Count;
            string strBaseLegendHeaderName = Constants.strLayerLegendStopperSchedule;
            // The head and body block names are the layer name plus a suffix, so they must match
            // the block definitions that InsertBlock looks up.
            string strLegendTableHeadName = strBaseLegendHeaderName + "(헤드)";
            string strLegendTableBodyName = strBaseLegendHeaderName + "(바디)";

            // Only an empty drawing gets the head and body blocks. If the table already exists,
            // its head's position is taken as the click and head point.
            if (_myParent.IsExistBlock(_dicArea, Global.strLocation, strBaseLegendHeaderName, strLegendTableHeadName, out ptBase) == false)
            {
                ptClick = _myParent.GetClickPoint();
                for (int i = 0; i < nTotCntPumpLegend; i++)
                {
                    // Body rows are stacked upward, 712.5 units apart at scale 1. With a scale of
                    // 1, three pumps and a click at (100, 200), the bodies sit at Y 200, 912.5 and
                    // 1625.
                    Point3d ptBody = new Point3d(ptClick.X, ptClick.Y + (712.5 * i * Global.dLegendScaleRate), 0);
                    _myParent.InsertBlock(strLegendTableBodyName, ptBody, 0, Global.dLegendScaleRate, strBaseLegendHeaderName);
                }
                // The head goes one row above the last body. In the example above that is Y
                // 2337.5, and that point becomes ptTemp, the anchor for the legend blocks.
                ptTemp = new Point3d(ptClick.X, ptClick.Y + (712.5 * nTotCntPumpLegend * Global.dLegendScaleRate), 0);
                _myParent.InsertBlock(strLegendTableHeadName, ptTemp, 0, Global.dLegendScaleRate, strBaseLegendHeaderName);
            }
            else
                ptClick = ptTemp = ptBase;

            int nCnt = 0;
            for (int i = 0; i < dicStopperLegendInfo.Count; i++)
            {
                string strBlockName = dicStopperLegendInfo.Values.ToList()[i].strLegendTableName;
                dX = 6836.0;
                // Legend blocks sit 3137.5 units above the head, in columns 6836 units apart. In
                // the example, the first block goes at (100, 5475) and the second at (6936, 5475).
                // Columns follow the dictionary's enumeration order.
                Point3d ptInsert = new Point3d(ptTemp.X + (dX * nCnt * Global.dLegendScaleRate), ptTemp.Y + (3137.5 * Global.dLegendScaleRate), 0);
                // A table drawn before already holds the block there (on its own layer, as InsertBlock puts it).
                BoundBlock2d bbInsert = new BoundBlock2d(new Point2d(ptInsert.X - 1, ptInsert.Y - 1), new Point2d(ptInsert.X + 1, ptInsert.Y + 1));
                if (_myParent.GetBlockCount(bbInsert, strBlockName, strBlockName) == 0)
                    _myParent.InsertBlock(strBlockName, ptInsert, 0, Global.dLegendScaleRate, "");
                // nCnt always equals i here, so each entry takes the next column.
                nCnt++;
            }

            // False whenever ptClick is the origin: a cancelled pick, or a click exactly on the
            // origin.
            if ((ptClick.X == 0) && (ptClick.Y == 0))
            {
                return false;
            }

            return true;
        }
        #endregion //범례표 출력1

        #region 범례표 출력2
        /// <summary>
        /// Reads one quantity file into the shared legend dictionaries under strFileName. Paths
        /// containing the stopper marker are read as a stopper list. All other paths are read as a
        /// brace section and then a fixture section, plus an earthquake-joint section when the path
        /// also contains the new-format marker. Brace, fixture and joint counts are multiplied by
        /// nQuantity.
        /// </summary>
        public void LoadEstQuantity(string strFileName, int nQuantity, string strFilePath)
        {
            try
            {
                // The using block closes the reader even when parsing throws, and the catch then
                // reports the failure.
                using(StreamReader reader = File.OpenText(strFilePath))
                {
                    if(strFilePath.IndexOf("스토퍼견적") > -1)
                    {
                        Dictionary<string, st_STOPPER_LEGEND_INFO> dicStopperLegendInfo = new Dictionary<string, st_STOPPER_LEGEND_INFO>();
                        // The first line is read only to move past it.
                        string strTemp = reader.ReadLine(); //옥내or옥외

                        strTemp = reader.ReadLine();
                        // Convert.ToInt32 returns 0 for the null that ReadLine gives at end of
                        // file, so a missing count line reads as an empty list.
                        int nStopperLegendCnt = Convert.ToInt32(strTemp);
                        for(int i = 0; i < nStopperLegendCnt; i++)
                        {
                            st_STOPPER_LEGEND_INFO stInfo = new st_STOPPER_LEGEND_INFO();
                            // Each stopper record is four lines: table name, model, stopper count,
                            // anchor count. These counts are stored as read, not multiplied by
                            // nQuantity.
                            stInfo.strLegendTableName = reader.ReadLine();
                            stInfo.strStopperModel = reader.ReadLine();
                            strTemp = reader.ReadLine();
                            stInfo.nStopperCnt = Convert.ToInt32(strTemp);
                            strTemp = reader.ReadLine();
                            stInfo.nAnchorCnt = Convert.ToInt32(strTemp);

                            // Entries are keyed by model. A repeated model throws
                            // ArgumentException, which goes to the catch, so nothing from this
                            // file is stored.
                            dicStopperLegendInfo.Add(stInfo.strStopperModel, stInfo);
                        }

                        // Added even when the list is empty. Loading the same file name again
                        // throws until ClearLegendData runs.
                        _dicStopperLegend.Add(strFileName, dicStopperLegendInfo);
                    }
                    else
                    {
                        Dictionary<string, st_BRACE_LEGEND_INFO> dicBraceLegendInfo = new Dictionary<string, st_BRACE_LEGEND_INFO>();
                        string strTemp = reader.ReadLine();
                        // The brace section starts with a record count. Each record is then a flag
                        // line, a name line, 12 lines of three numbers and 3 lines of two numbers.
                        int nTotCount = Convert.ToInt32(strTemp);
                        for (int i = 0; i < nTotCount; i++)
                        {
                            st_BRACE_LEGEND_INFO stInfo = new st_BRACE_LEGEND_INFO();
                            // The array sizes fix the record layout. A file with fewer lines
                            // desynchronises every read after it.
                            stInfo.nArrFourBraceCnt = new int[12];
                            stInfo.nArrHorBraceCnt = new int[12];
                            stInfo.nArrVerBraceCnt = new int[12];
                            stInfo.nArrSupportFixtureCnt = new int[3];
                            stInfo.nArrAnchorCnt = new int[3];

                            strTemp = reader.ReadLine();
                            // The flag is stored, but the record is kept whether it is true or
                            // false.
                            stInfo.bExist = Convert.ToBoolean(strTemp);
                            strTemp = reader.ReadLine();
                            stInfo.strLegendTableName = strTemp;

                            //Brace 수량 초기화
                            for (int j = 0; j < 12; j++)
                            {
                                strTemp = reader.ReadLine();
                                string[] strSplits = strTemp.Split(',');
                                // Each line is four-way, horizontal and vertical counts. The line
                                // "2,1,0" with nQuantity 3 stores 6, 3 and 0 for that index.
                                stInfo.nArrFourBraceCnt[j] = Convert.ToInt32(strSplits[0]) * nQuantity;
                                stInfo.nArrHorBraceCnt[j] = Convert.ToInt32(strSplits[1]) * nQuantity;
                                stInfo.nArrVerBraceCnt[j] = Convert.ToInt32(strSplits[2]) * nQuantity;
                            }

                            //고정장치
                            for (int j = 0; j < 3; j++)
                            {
                                strTemp = reader.ReadLine();
                                string[] strSplits = strTemp.Split(',');
                                // Each of these lines is a support-fixture count followed by an
                                // anchor count, both multiplied by nQuantity.
                                stInfo.nArrSupportFixtureCnt[j] = Convert.ToInt32(strSplits[0]) * nQuantity;
                                stInfo.nArrAnchorCnt[j] = Convert.ToInt32(strSplits[1]) * nQuantity;
                            }

                            // Keyed by legend table name, so two records with the same name throw
                            // and abort the load.
                            dicBraceLegendInfo.Add(stInfo.strLegendTableName, stInfo);
                        }

                        // An empty brace list leaves no entry for this file, unlike the stopper
                        // branch.
                        if (dicBraceLegendInfo.Count > 0)
                        {
                            _dicBraceLegend.Add(strFileName, dicBraceLegendInfo);
                        }


                        Dictionary<string, st_FIXTURE_LEGEND_INFO> dicFixtureLegendInfo = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();
                        strTemp = reader.ReadLine();
                        // The length test tells the two fixture layouts apart. A count such as "3"
                        // is shorter than 4 characters, while "True" and "False" are 4 and 5,
                        // which marks a single record with no count line. A count of 1000 or more
                        // would be parsed as a boolean.
                        if (strTemp.Length < 4)
                        {
                            int nFixtureTotCnt = Convert.ToInt32(strTemp);
                            for (int i = 0; i < nFixtureTotCnt; i++)
                            {
                                strTemp = reader.ReadLine();
                                // A record whose flag is false is only this one line, and the next
                                // record starts right after it.
                                bool bExist = Convert.ToBoolean(strTemp);
                                if (bExist == true)
                                {
                                    st_FIXTURE_LEGEND_INFO stFixtureLegendInfo = new st_FIXTURE_LEGEND_INFO();
                                    stFixtureLegendInfo.bExist = bExist;
                                    strTemp = reader.ReadLine();
                                    stFixtureLegendInfo.strLegendTableName = strTemp;
                                    strTemp = reader.ReadLine();
                                    stFixtureLegendInfo.nFixtureSymbolTypeIdx = Convert.ToInt32(strTemp);

                                    stFixtureLegendInfo.nArrCnt = new int[4];
                                    for (int j = 0; j < stFixtureLegendInfo.nArrCnt.Length; j++)
                                    {
                                        strTemp = reader.ReadLine();
                                        // Four counts for each fixture record, each multiplied by
                                        // nQuantity.
                                        stFixtureLegendInfo.nArrCnt[j] = Convert.ToInt32(strTemp) * nQuantity;
                                    }

                                    dicFixtureLegendInfo.Add(stFixtureLegendInfo.strLegendTableName, stFixtureLegendInfo);
                                }
                            }

                            if (dicFixtureLegendInfo.Count > 0)
                            {
                                _dicFixtureLegend.Add(strFileName, dicFixtureLegendInfo);
                            }
                        }
                        else
                        {
                            // Single-record layout: the line already read is the existence flag.
                            bool bExist = Convert.ToBoolean(strTemp);
                            if (bExist == true)
                            {
                                st_FIXTURE_LEGEND_INFO stFixtureLegendInfo = new st_FIXTURE_LEGEND_INFO();
                                stFixtureLegendInfo.bExist = bExist;
                                strTemp = reader.ReadLine();
                                stFixtureLegendInfo.strLegendTableName = strTemp;
                                strTemp = reader.ReadLine();
                                stFixtureLegendInfo.nFixtureSymbolTypeIdx = Convert.ToInt32(strTemp);

                                stFixtureLegendInfo.nArrCnt = new int[4];
                                for (int j = 0; j < stFixtureLegendInfo.nArrCnt.Length; j++)
                                {
                                    strTemp = reader.ReadLine();
                                    stFixtureLegendInfo.nArrCnt[j] = Convert.ToInt32(strTemp) * nQuantity;
                                }

                                dicFixtureLegendInfo.Add(stFixtureLegendInfo.strLegendTableName, stFixtureLegendInfo);
                            }

                            if (dicFixtureLegendInfo.Count > 0)
                            {
                                _dicFixtureLegend.Add(strFileName, dicFixtureLegendInfo);
                            }
                        }

                        // Files without this marker have no joint section, so their joint lines
                        // are never read.
                        if (strFilePath.IndexOf("견적new") > -1)
                        {
                            //지진장치
                            Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO> dicEarthQuakeJointLegendInfo = new Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>();
                            strTemp = reader.ReadLine();
                            // Convert.ToBoolean returns false for null, so a file ending before
                            // this line simply adds no joints.
                            bool bExist1 = Convert.ToBoolean(strTemp);
                            if (bExist1 == true)
                            {
                                st_EARTHQUAKEJOINT_LEGEND_INFO stEarthQuakeJointLegendInfo = new st_EARTHQUAKEJOINT_LEGEND_INFO();
                                stEarthQuakeJointLegendInfo.bExist = bExist1;
                                strTemp = reader.ReadLine();
                                stEarthQuakeJointLegendInfo.strLegendTableName = strTemp;

                                // A joint record is a name line followed by exactly 10 count
                                // lines.
                                stEarthQuakeJointLegendInfo.nArrCnt = new int[10];
                                for (int j = 0; j < stEarthQuakeJointLegendInfo.nArrCnt.Length; j++)
                                {
                                    strTemp = reader.ReadLine();
                                    stEarthQuakeJointLegendInfo.nArrCnt[j] = Convert.ToInt32(strTemp) * nQuantity;
                                }

                                dicEarthQuakeJointLegendInfo.Add(stEarthQuakeJointLegendInfo.strLegendTableName, stEarthQuakeJointLegendInfo);
                            }

                            if (dicEarthQuakeJointLegendInfo.Count > 0)
                            {
                                _dicEarthQuakeJointLegend.Add(strFileName, dicEarthQuakeJointLegendInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether the file is missing, a number is malformed, a line runs out
                // or a key repeats, is shown in a message box. Dictionaries already added for this
                // file before the failure stay in place.
                MessageBox.Show(strFileName + " 견적 파일 읽기 실패!\n" + ex.Message, Constants.strProgramName);
            }
            
        }
        #endregion //범례표 출력2
        private void btn_legend_Click(object sender, EventArgs e)
        {
            // The form is shown modelessly and gets this control as its owner of the data.
            LegendForm legendForm = new LegendForm(this);
            legendForm.Show();
        }

        #region 구역이름 복창하기 Event
        /// <summary>
        /// Empties all four legend dictionaries so that LoadEstQuantity can add the same file names
        /// again without a duplicate-key exception.
        /// </summary>
        public void ClearLegendData()
        {
            _dicBraceLegend.Clear();
            _dicFixtureLegend.Clear();
            _dicEarthQuakeJointLegend.Clear();
            _dicStopperLegend.Clear();
        }
        #endregion //구역이름 복창하기 Event

        #region 범례표 이름 가져오기
        //브레이스
        public string GetBraceLegendTableName(st_BRACE_QUAKE_CAL_INFO stBraceQuakeCalInfo)
        {
            // Chooses the brace legend block from Global.nArrangeBraceIdx, the brace type, the
            // pipe type and the anchor fields. It returns an empty string for any combination not
            // listed, including an index outside 0 to 3.
            string strLegendTableName = "";

            if (Global.nArrangeBraceIdx == 0) //옥내
            {
                // The L4 branch also takes ZoneVer_L when the zone number contains either marker
                // character. This test must come before the plain ZoneVer_L branch, or those zones
                // would get the Ver tables.
                if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_L4" ||
                   (((stBraceQuakeCalInfo.strInfluZoneNumber.IndexOf("횡") > -1) || (stBraceQuakeCalInfo.strInfluZoneNumber.IndexOf("가") > -1)) && (stBraceQuakeCalInfo.strBraceType == "ZoneVer_L")))
                {
                    // Pipe types form two groups: KS D 3507 and KS D 3562 #40 give the base table,
                    // while any type containing 3576 or equal to KS D 3595 gives the Insulator
                    // table. Other pipe types leave the name empty.
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendLL4;
                        // H-Beam is tested first, so it wins over a PC anchor. For example,
                        // ZoneVer_L4 with KS D 3507, H-Beam and MKT PC EASY_M12(40) gives the LL4
                        // H-Beam table.
                        if (stBraceQuakeCalInfo.strAnchorInstStruct == "H-Beam")
                        {
                            strLegendTableName = Constants.strLayerLegendLL4HBeam;
                        }
                        else if(((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "PC EASY_M12(40)")) ||
                            ((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "BSZ-SU 10(PC)")))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4PC;
                        }
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendLL4Insulator;
                        if (stBraceQuakeCalInfo.strAnchorInstStruct == "H-Beam")
                        {
                            strLegendTableName = Constants.strLayerLegendLL4HBeamInsulator;
                        }
                        else if (((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "PC EASY_M12(40)")) ||
                            ((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "BSZ-SU 10(PC)")))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4PCInsulator;
                        }
                    }
                }
                else if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_L")
                {
                    // ZoneVer_L without a marker gets the Ver tables, with the same H-Beam-then-PC
                    // overrides as above.
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendLL4Ver;
                        if (stBraceQuakeCalInfo.strAnchorInstStruct == "H-Beam")
                        {
                            strLegendTableName = Constants.strLayerLegendLL4HBeamVer;
                        }
                        else if (((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "PC EASY_M12(40)")) ||
                            ((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "BSZ-SU 10(PC)")))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4PCVer;
                        }
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendLL4VerInsulator;
                        if (stBraceQuakeCalInfo.strAnchorInstStruct == "H-Beam")
                        {
                            strLegendTableName = Constants.strLayerLegendLL4HBeamVerInsulator;
                        }
                        else if (((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "PC EASY_M12(40)")) ||
                            ((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "BSZ-SU 10(PC)")))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4PCVerInsulator;
                        }
                    }
                }
                else if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_S4" ||
                   (((stBraceQuakeCalInfo.strInfluZoneNumber.IndexOf("횡") > -1) || (stBraceQuakeCalInfo.strInfluZoneNumber.IndexOf("가") > -1)) && (stBraceQuakeCalInfo.strBraceType == "ZoneVer_S")))
                {
                    // The S4 group has no H-Beam or PC variants, only base and Insulator.
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendSS4;
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendSS4Insulator;
                    }
                }
                else if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_S")
                {
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendSS4Ver;
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendSS4VerInsulator;
                    }
                }
                else if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_SP")
                {
                    // ZoneVer_SP gets the same table whatever the pipe type.
                    strLegendTableName = Constants.strLayerLegendSPHor;
                }
            }
            else if (Global.nArrangeBraceIdx == 1) //옥외
            {
                // Outdoor layout: only ZoneVer_L and ZoneVer_S are mapped, always to the Ver
                // tables. ZoneVer_L4, ZoneVer_S4 and ZoneVer_SP return an empty string.
                if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_L")
                {
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendLL4Ver;
                        if (stBraceQuakeCalInfo.strAnchorInstStruct == "H-Beam")
                        {
                            strLegendTableName = Constants.strLayerLegendLL4HBeamVer;
                        }
                        else if (((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "PC EASY_M12(40)")) ||
                            ((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "BSZ-SU 10(PC)")))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4PCVer;
                        }
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendLL4VerInsulator;
                        if (stBraceQuakeCalInfo.strAnchorInstStruct == "H-Beam")
                        {
                            strLegendTableName = Constants.strLayerLegendLL4HBeamVerInsulator;
                        }
                        else if (((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "PC EASY_M12(40)")) ||
                            ((stBraceQuakeCalInfo.strAnchorType == "MKT") && (stBraceQuakeCalInfo.strAnchorStandard == "BSZ-SU 10(PC)")))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4PCVerInsulator;
                        }
                    }
                }
                else if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_S")
                {
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendSS4Ver;
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendSS4VerInsulator;
                    }
                }
            }
            else if (Global.nArrangeBraceIdx == 2) //스프링클러
            {
                // CPVC pipe maps only ZoneVer_SP and ZoneVer_S4. Other brace types return an empty
                // string.
                if(stBraceQuakeCalInfo.strFirePipeType == "CPVC")
                {
                    if(stBraceQuakeCalInfo.strBraceType == "ZoneVer_SP")
                    {
                        strLegendTableName = Constants.strLayerLegendSPHor;
                    }
                    else if(stBraceQuakeCalInfo.strBraceType == "ZoneVer_S4")
                    {
                        strLegendTableName = Constants.strLayerLegendS4;
                    }
                }
                else
                {
                    // For non-CPVC pipe, L and L4 share a table, and S and S4 share one. There are
                    // no anchor-based variants here.
                    if((stBraceQuakeCalInfo.strBraceType == "ZoneVer_L") || (stBraceQuakeCalInfo.strBraceType == "ZoneVer_L4"))
                    {
                        if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4;
                        }
                        else if((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                        {
                            strLegendTableName = Constants.strLayerLegendLL4Insulator;
                        }
                    }
                    else if((stBraceQuakeCalInfo.strBraceType == "ZoneVer_S") || (stBraceQuakeCalInfo.strBraceType == "ZoneVer_S4"))
                    {
                        if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                        {
                            strLegendTableName = Constants.strLayerLegendSS4;
                        }
                        else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                        {
                            strLegendTableName = Constants.strLayerLegendSS4Insulator;
                        }
                    }
                }
            }
            else if (Global.nArrangeBraceIdx == 3) //배관지지대
            {
                // Index 3 maps only ZoneVer_VL and ZoneVer_VS, each to a base or Insulator table
                // by pipe group.
                if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_VL")
                {
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendVL;
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendVLInsulator;
                    }
                }
                else if (stBraceQuakeCalInfo.strBraceType == "ZoneVer_VS")
                {
                    if ((stBraceQuakeCalInfo.strFirePipeType == "KS D 3507") || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3562 #40"))
                    {
                        strLegendTableName = Constants.strLayerLegendVS;
                    }
                    else if ((stBraceQuakeCalInfo.strFirePipeType.IndexOf("3576") > -1) || (stBraceQuakeCalInfo.strFirePipeType == "KS D 3595"))
                    {
                        strLegendTableName = Constants.strLayerLegendVSInsulator;
                    }
                }
            }

            return strLegendTableName;
        }

        //고정장치
        public string GetFixtureLegendTableName(int nFixtureType, int nFixtureDir)
        {
            // The name is chosen from Global.nFixtureSymbolTypeIdx and Global.nFixtureDirTypeIdx.
            // Symbol 0 and 1 each have a one-way and a two-way table for direction 0 and 1. Any
            // other combination returns an empty string.
            string strLegendTableName = "";

            //피팅 싱글브레이스
            if ((Global.nFixtureSymbolTypeIdx == 0) && (Global.nFixtureDirTypeIdx == 0))
            {
                strLegendTableName = Constants.strLayerLegendFixtureShortHangerOneWay;
            }
            else if ((Global.nFixtureSymbolTypeIdx == 0) && (Global.nFixtureDirTypeIdx == 1))
            {
                strLegendTableName = Constants.strLayerLegendFixtureShortHangerTwoWay;
            }
            //피팅 트리플브레이스
            else if ((Global.nFixtureSymbolTypeIdx == 1) && (Global.nFixtureDirTypeIdx == 0))
            {
                strLegendTableName = Constants.strLayerLegendFixtureMulti38OneWay;
            }
            else if ((Global.nFixtureSymbolTypeIdx == 1) && (Global.nFixtureDirTypeIdx == 1))
            {
                strLegendTableName = Constants.strLayerLegendFixtureMulti38TwoWay;
            }
            //버텀브레이스
            else if(Global.nFixtureSymbolTypeIdx == 2)
            {
                // Symbol type 2 gives the same table for every direction index.
                strLegendTableName = Constants.strLayerLegendFixtureMulti12OneWay;
            }

            return strLegendTableName;
        }
        #endregion //범례표 이름 가져오기

        #region 역방향, 방향켜기 버튼 Event
        private void btn_reverseSet_Click(object sender, EventArgs e)
        {
            // An area must be selected, because ReverseSet is applied to the area named in
            // cmb_area.
            if (cmb_area.Text == "")
            {
                MessageBox.Show("구역을 선택하세요!");
                return;
            }

            // The current layer is remembered here and restored after ReverseSet, which may change
            // it.
            string strTemp = _myParent.GetCurrentLayer();

            // The save command is sent before the dimension style import and ReverseSet modify the
            // drawing.
            _myParent.SendCommand("QSAVE\n");
            _myParent.ImportDimensionStyle(Constants.strMSDimStyleName);
            _brace.ReverseSet(_dicArea, cmb_area.Text);

            _myParent.SetCurrentLayer(strTemp, true, 7);
        }
        #endregion //역방향, 방향켜기 버튼 Event

        #region Tree 버튼 이벤트
        /// <summary>
        /// Moves every checked row to the top, keeping the order of the checked rows. With A,B,C,D
        /// and B and D checked, the result is B,D,A,C.
        /// </summary>
        private void btn_top_Click(object sender, EventArgs e) //리스트뷰 맨위로 이동
        {
            List<string> listAddItem = new List<string>();
            // The loop runs from the last row to the first, so removing row i does not shift the
            // rows still to be visited.
            for (int i = listView_area.Items.Count - 1; i >= 0; i--)
            {
                if (listView_area.Items[i].Checked == true)
                {
                    listAddItem.Add(listView_area.Items[i].Text);
                    listView_area.Items[i].Remove();
                    // cmb_area must hold the same items in the same order as listView_area,
                    // because it is removed from by the same index.
                    cmb_area.Items.RemoveAt(i);
                }
            }

            for (int i = 0; i < listAddItem.Count; i++)
            {
                // The texts were collected bottom-first, so inserting each at 0 restores top-first
                // order: D goes in first, then B goes above it.
                listView_area.Items.Insert(0, listAddItem[i]);
                listView_area.Items[0].Checked = true;
                cmb_area.Items.Insert(0, listAddItem[i]);
            }

            // Removing and inserting items can change the combo's text, so it is reset to the
            // current location.
            cmb_area.Text = Global.strLocation;
        }

        /// <summary>
        /// Moves the checked rows up one place as one block, placed just above the topmost checked
        /// row. With A,B,C,D and C and D checked, the result is A,C,D,B.
        /// </summary>
        private void btn_up_Click(object sender, EventArgs e) //리스트뷰 한칸 위로 이동
        {
            List<string> listAddItem = new List<string>();
            int nTotCount = listView_area.Items.Count - 1;

            int nIdx = 0;
            for (int i = nTotCount; i >= 0; i--)
            {
                if (listView_area.Items[i].Checked == true)
                {
                    listAddItem.Add(listView_area.Items[i].Text);
                    listView_area.Items[i].Remove();
                    cmb_area.Items.RemoveAt(i);
                    // Because the loop runs downward, nIdx ends at the smallest checked index.
                    nIdx = i;
                }
            }

            // One row above the topmost checked row, clamped to 0 when that row is already first.
            // With nothing checked, nIdx is 0 and no rows are inserted.
            nIdx--;
            if(nIdx < 0)
            {
                nIdx = 0;
            }

            for (int i = 0; i < listAddItem.Count; i++)
            {
                // Each text is inserted at the same index, so the bottom-first list ends up
                // top-first: D goes in at 1, then C pushes it down.
                listView_area.Items.Insert(nIdx, listAddItem[i]);
                listView_area.Items[nIdx].Checked = true;
                cmb_area.Items.Insert(nIdx, listAddItem[i]);
            }

            cmb_area.Text = Global.strLocation;
        }

        /// <summary>
        /// Moves the checked rows down one place as one block. With A,B,C,D and B checked, the
        /// result is A,C,B,D.
        /// </summary>
        private void btn_down_Click(object sender, EventArgs e) //리스트뷰 한칸 아래로 이동
        {
            List<string> listAddItem = new List<string>();
            int nTotCount = listView_area.Items.Count - 1;

            int nIdx = 0;
            bool bInsert = false;
            for (int i = nTotCount; i >= 0; i--)
            {
                if (listView_area.Items[i].Checked == true)
                {
                    listAddItem.Add(listView_area.Items[i].Text);
                    listView_area.Items[i].Remove();
                    cmb_area.Items.RemoveAt(i);
                    // The first checked row met in the downward loop is the lowest one, so nIdx
                    // holds the largest checked index.
                    if (bInsert == false)
                    {
                        bInsert = true;
                        nIdx = i;
                    }
                }
            }

            // The lowest checked index, minus the rows removed above it, plus one to pass the next
            // row and one to land after it. With B and C checked: 2 - 2 + 2 = 2 in the remaining
            // A,D, which gives A,D,B,C.
            nIdx = nIdx - listAddItem.Count + 2;
            // Clamp so a selection ending on the last row is appended. With D checked in A,B,C,D:
            // 3 - 1 + 2 = 4, clamped to the remaining count of 3.
            if(nIdx > listView_area.Items.Count)
            {
                nIdx = listView_area.Items.Count;
            }

            for (int i = 0; i < listAddItem.Count; i++)
            {
                listView_area.Items.Insert(nIdx, listAddItem[i]);
                listView_area.Items[nIdx].Checked = true;
                cmb_area.Items.Insert(nIdx, listAddItem[i]);
            }

            cmb_area.Text = Global.strLocation;
        }

        /// <summary>
        /// Moves every checked row to the end, keeping their order. With B and D checked in
        /// A,B,C,D, the result is A,C,B,D.
        /// </summary>
        private void btn_bottom_Click(object sender, EventArgs e) //리스트뷰 맨아래로 이동
        {
            List<string> listAddItem = new List<string>();
            for (int i = listView_area.Items.Count - 1; i >= 0; i--)
            {
                if (listView_area.Items[i].Checked == true)
                {
                    // Inserting at 0 while walking upward leaves the list in top-to-bottom order,
                    // so appending keeps the original order.
                    listAddItem.Insert(0, listView_area.Items[i].Text);
                    listView_area.Items[i].Remove();
                    cmb_area.Items.RemoveAt(i);
                }
            }

            for (int i = 0; i < listAddItem.Count; i++)
            {
                listView_area.Items.Add(listAddItem[i]);
                listView_area.Items[listView_area.Items.Count - 1].Checked = true;
                cmb_area.Items.Add(listAddItem[i]);
            }

            cmb_area.Text = Global.strLocation;
        }
        #endregion //Tree 버튼 이벤트

        #region 리스트뷰 관련 이벤트
        /// <summary>
        /// Opens textBox1 over the first column of the double-clicked row for in-place editing. The
        /// item and sub-item are kept in fields so that they outlive this handler.
        /// </summary>
        private void listView_area_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            _curItem = listView_area.GetItemAt(e.X, e.Y);

            if (_curItem == null)
                return;

            _curSubItem = _curItem.GetSubItemAt(e.X, e.Y);
            // Only the first column (sub-item index 0) is editable. Clicks on other columns do
            // nothing.
            if (_curItem.SubItems.IndexOf(_curSubItem) > 0)
            {
                return;
            }

            int left = _curSubItem.Bounds.Left + (int)2;
            int width = _curSubItem.Bounds.Width;

            // Sub-item bounds are relative to the list view, so the list view's Left and Top are
            // added to place the text box in this control's coordinates. The left edge is moved 2
            // pixels right.
            this.textBox1.SetBounds(left + this.listView_area.Left, _curSubItem.Bounds.Top + this.listView_area.Top, width, _curSubItem.Bounds.Height);
            textBox1.Text = _curSubItem.Text;
            textBox1.Show();
            textBox1.Focus();
        }
        #endregion //리스트뷰 관련 이벤트
    }
}
