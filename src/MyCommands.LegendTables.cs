/*
 * Counts, places and saves the legend tables for braces, branch-pipe fixtures and earthquake
 * joints. GetBraceLegendTableName turns the brace block names found in a drawing into empty brace
 * legend entries, keyed by legend table name. GetFixtureBlockOfDWG and
 * GetEarthQuakeJointBlockOfDWG count blocks inside an area and return filled fixture and joint
 * entries. DrawLegendTable lays every entry marked bExist out in rows and writes each insertion
 * point back into its dictionary, and SaveManEstimateData writes the counts to a line-based .dat
 * file. The remaining helpers map a brace name or fixture type to the block names of its detail
 * view, note and legend table, and each one picks its insulator or STS variant from the pipe type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// Places one legend table block for each entry whose bExist is set. The first table
        /// placed, whichever group it comes from, goes through InsertBlockPickPoint, and its
        /// returned point becomes the anchor for all later tables. Brace tables then go in a row to
        /// the right of the anchor. Fixture tables go in a second row, and the joint table goes at
        /// a fixed offset. Each entry's ptLegendTablePos is updated in the caller's dictionaries.
        /// All offsets are in drawing units multiplied by Global.dLegendScaleRate (written r
        /// below).
        /// </summary>
        public bool DrawLegendTable(Dictionary<string, st_BRACE_LEGEND_INFO> dicBraceLegendInfo, Dictionary<string, st_FIXTURE_LEGEND_INFO> dicFixtureLegendInfo, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO> dicEarthQuakeJointLegendInfo)
        {
            // Anchor of the layout. An X and Y of both 0 is read everywhere below as "no table
            // placed yet", so the first bExist entry of any group becomes the pick-point
            // insertion.
            Point3d lastBBInsertPt = new Point3d(0, 0, 0);
            Point3d pt0 = new Point3d(0, 0, 0);
            // Running X offset from the anchor, not from the previous table. It only grows within
            // a row, so each table's position is the sum of all the gaps before it.
            double dPitchX = 0;
            // Name of the brace table placed just before. The gap before the next brace table
            // depends on what the previous table was, not on the one being placed.
            string strPreName = "";
            bool bDrawIsNeccessary = true;
            for (int i = 0; i < dicBraceLegendInfo.Count; i++)
            {
                // The entries are structs, so stLor is a copy. Changes to it only reach the
                // dictionary through the write-back by key further down. The list is rebuilt on
                // each pass, and the order follows the dictionary's Values enumeration.
                var stLor = dicBraceLegendInfo.Values.ToList()[i];

                if (stLor.bExist == true)
                {
                    string strBlockName = stLor.strLegendTableName;

                    if (lastBBInsertPt.X == 0 && lastBBInsertPt.Y == 0)
                    {
                        BoundBlock2d bb2d;

                        lastBBInsertPt = InsertBlockPickPoint(strBlockName, out bb2d, Global.dLegendScaleRate);
                        stLor.ptLegendTablePos = lastBBInsertPt;                        
                    }
                    else
                    {
                        // Trace with r = 1 and the anchor at X = 100: the first table is at 100.
                        // If it is a plain L table, the next one is at 100 + 11000 = 11100. If
                        // that one's name contains "VL", the third is at 11100 + 7000 = 18100. A
                        // previous name containing "종방향" would add 15000 instead.
                        if (strPreName == "MS-범례-S4" || strPreName == "MS-범례-SP(CPVC)횡" || strPreName.Contains("VL") || strPreName.Contains("VS"))
                        {
                            dPitchX = dPitchX + 7000 * Global.dLegendScaleRate;
                        }
                        else if (strPreName.Contains("종방향"))
                        {
                            dPitchX = dPitchX + 15000 * Global.dLegendScaleRate;
                        }
                        else
                        {
                            dPitchX = dPitchX + 11000 * Global.dLegendScaleRate;
                        }
                        // Brace tables share the anchor's Y, so they form a single horizontal row.
                        Point3d ptInsert = new Point3d(lastBBInsertPt.X + dPitchX, lastBBInsertPt.Y, 0);
                        stLor.ptLegendTablePos = ptInsert;

                        InsertBlock(strBlockName, ptInsert, 0, Global.dLegendScaleRate);
                    }
                    // Writes the updated copy back under the table name. This only replaces the
                    // existing entry when the dictionary key equals strLegendTableName, as it does
                    // for entries built by GetBraceLegendTableName.
                    dicBraceLegendInfo[strBlockName] = stLor;

                    strPreName = strBlockName;

                    if (lastBBInsertPt.X == 0 && lastBBInsertPt.Y == 0)
                        lastBBInsertPt = pt0;

                    bDrawIsNeccessary = true;
                }
            }
            // Vertical lift of the fixture row above the brace row, multiplied by r at each use.
            // When no brace table was placed, nAddY is 0 and the first fixture table becomes the
            // anchor itself. For example, with r = 1 and braces anchored at Y = 200, every fixture
            // table sits at Y = 13200.
            int nAddY = 13000;
            if (lastBBInsertPt.X == 0 && lastBBInsertPt.Y == 0)
                nAddY = 0;
            // Resets the offset so the fixture row starts at the anchor's X instead of continuing
            // after the last brace table.
            dPitchX = 0;
            for (int i = 0; i < dicFixtureLegendInfo.Count; i++)
            {
                var stLor = dicFixtureLegendInfo.Values.ToList()[i];

                if (stLor.bExist == true)
                {
                    string strBlockName = stLor.strLegendTableName;
                    // The block that gets inserted drops the "(절연)" marker from the table name, so
                    // an insulated entry is drawn with the block of the plain name.
                    if (strBlockName.Contains("(절연)"))
                        strBlockName = strBlockName.Replace("(절연)", "");

                    if (lastBBInsertPt.X == 0 && lastBBInsertPt.Y == 0)
                    {
                        BoundBlock2d bb2d;

                        lastBBInsertPt = InsertBlockPickPoint(strBlockName, out bb2d, Global.dLegendScaleRate);

                        // The recorded position adds dPitchX and nAddY, but both are still 0 on
                        // this branch, so it equals the point returned by InsertBlockPickPoint.
                        Point3d ptInsert = new Point3d(lastBBInsertPt.X + dPitchX, lastBBInsertPt.Y + nAddY * Global.dLegendScaleRate, 0);
                        stLor.ptLegendTablePos = ptInsert;
                    }
                    else
                    {
                        // The gap is tied to the dictionary index, not to whether a table was
                        // already placed in this row. With braces present, a sole existing entry
                        // at index 1 lands 8000×r right of the anchor. Entries at index 0 and 2
                        // land at +0 and +8000×r. Entries that are not marked bExist add no gap.
                        if (i > 0)
                            dPitchX = dPitchX + 8000 * Global.dLegendScaleRate;
                        Point3d ptInsert = new Point3d(lastBBInsertPt.X + dPitchX, lastBBInsertPt.Y + nAddY * Global.dLegendScaleRate, 0);
                        stLor.ptLegendTablePos = ptInsert;

                        InsertBlock(strBlockName, ptInsert, 0, Global.dLegendScaleRate);
                    }
                    // The write-back uses the key the entry was read under (an insulated table is
                    // drawn with the plain block, but keeps its own entry).
                    dicFixtureLegendInfo[stLor.strLegendTableName] = stLor;

                    bDrawIsNeccessary = true;
                }
            }

            // Only the first joint entry is looked at. Unlike the other groups, the draw flag is
            // set here before bExist is checked.
            if (dicEarthQuakeJointLegendInfo.Count > 0)
            {
                bDrawIsNeccessary = true;

                var stLor = dicEarthQuakeJointLegendInfo.Values.ToList()[0];

                if (stLor.bExist == true)
                {
                    string strBlockName = stLor.strLegendTableName;

                    if (lastBBInsertPt.X == 0 && lastBBInsertPt.Y == 0)
                    {
                        BoundBlock2d bb2d;

                        lastBBInsertPt = InsertBlockPickPoint(strBlockName, out bb2d, Global.dLegendScaleRate);
                        stLor.ptLegendTablePos = lastBBInsertPt;
                    }
                    else
                    {
                        // The joint table is offset 7000×r from the anchor itself, in the brace
                        // row's Y. This offset is the same however many brace or fixture tables
                        // were placed.
                        Point3d ptInsert = new Point3d(lastBBInsertPt.X + 7000 * Global.dLegendScaleRate, lastBBInsertPt.Y, 0);
                        stLor.ptLegendTablePos = ptInsert;

                        InsertBlock(strBlockName, ptInsert, 0, Global.dLegendScaleRate);
                    }
                    // Writes back under strLegendTableName, which is also the key when the entry
                    // matches the dictionary's key.
                    dicEarthQuakeJointLegendInfo[strBlockName] = stLor;
                }
            }
            return bDrawIsNeccessary;
        }
        /// <summary>
        /// Writes the manual estimate counts to a text file named after the project, location and
        /// quantity, one value or comma-separated group per line. Every exception inside, including
        /// failures to create a folder, open the file or read a null count array, is caught and
        /// reported only with a message box.
        /// </summary>
        public void SaveManEstimateData(int nQty, Dictionary<string, st_BRACE_LEGEND_INFO> dicBraceLegendInfo, Dictionary<string, st_FIXTURE_LEGEND_INFO> dicFixtureLegendInfo, st_EARTHQUAKEJOINT_LEGEND_INFO stJointLegendInfo)
        {
            try
            {
                // Builds the folder chain program folder → estimate folder → project folder,
                // creating each level if it is missing.
                string strDataFileFolderPath = Constants.strProgramFolderPath + Constants.strEstimateFolderName + @"\";
                DirectoryInfo di = new DirectoryInfo(strDataFileFolderPath);
                if (di.Exists == false)
                    di.Create();

                strDataFileFolderPath = strDataFileFolderPath + Global.strProjectName + @"\";
                di = new DirectoryInfo(strDataFileFolderPath);
                if (di.Exists == false)
                    di.Create();

                // Example: Global.strLocation "B1" with nQty 3 gives the base file
                // "B1_qty(3)_견적(수동).dat" in the project folder.
                strDataFileFolderPath = strDataFileFolderPath + Global.strLocation + "_qty(" + nQty.ToString() + ")";
                string strDataFilePath = strDataFileFolderPath + "_견적(수동).dat";

                // On an existing file, the user chooses between overwriting and keeping it. The
                // counter i supplies the suffixes _1, _2 and so on for both branches.
                if (File.Exists(strDataFilePath))
                {
                    int i = 1;
                    if (System.Windows.MessageBox.Show("수동으로 생성된 견적 파일이 이미 있습니다. 덮어 쓰시겠습니까?", Constants.strProgramName, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        // Overwrite branch: deletes the base file and every numbered copy in an
                        // unbroken run from _1, then goes back to the base name. Trace: if the
                        // base and _1 exist, both are deleted, the loop stops at the missing _2,
                        // and the data goes to the base file.
                        while (File.Exists(strDataFilePath))
                        {
                            File.Delete(strDataFilePath);
                            strDataFilePath = strDataFileFolderPath + string.Format(string.Format("_견적(수동)_{0}.dat", i++));
                        }
                        strDataFilePath = strDataFileFolderPath + "_견적(수동).dat";
                    }
                    else
                    {
                        // Keep branch: advances to the first free suffix. If the base and _1
                        // exist, the data goes to the _2 file.
                        while (File.Exists(strDataFilePath))
                        {
                            strDataFilePath = strDataFileFolderPath + string.Format(string.Format("_견적(수동)_{0}.dat", i++));
                        }
                    }
                }

                // StreamWriter(path) creates or truncates the file and writes UTF-8. The writer is
                // closed only after the last line succeeds.
                StreamWriter sw = new StreamWriter(strDataFilePath);

                // 1. 버팀대 수량 입력

                sw.WriteLine(dicBraceLegendInfo.Count.ToString());
                // Brace block layout: a count line, then for each entry its bExist, its table
                // name, 12 lines of "four,horizontal,vertical" counts and 3 lines of "support
                // fixture,anchor" counts. A reader must consume exactly these line counts per
                // entry.
                foreach (var data in dicBraceLegendInfo.Values)
                {
                    sw.WriteLine(data.bExist.ToString());
                    sw.WriteLine("" + data.strLegendTableName);

                    for (int i = 0; i < 12; i++)
                    {
                        string s = data.nArrFourBraceCnt[i].ToString() + "," + data.nArrHorBraceCnt[i].ToString() + "," + data.nArrVerBraceCnt[i].ToString();
                        sw.WriteLine(s);
                    }
                    for (int i = 0; i < 3; i++)
                    {
                        string s = data.nArrSupportFixtureCnt[i].ToString() + "," + data.nArrAnchorCnt[i].ToString();
                        sw.WriteLine(s);
                    }
                }

                // 2. 배관고정장치 입력

                sw.WriteLine(dicFixtureLegendInfo.Count);
                // Fixture block: a count line, then for each entry a literal "True", the name, the
                // symbol type index and one line per nArrCnt element. The bExist and direction
                // fields are not written.
                foreach (var data in dicFixtureLegendInfo.Values)
                {
                    sw.WriteLine("True");
                    sw.WriteLine("" + data.strLegendTableName);
                    sw.WriteLine("" + data.nFixtureSymbolTypeIdx);
                    // The number of lines follows the array's actual length. Entries built by
                    // GetFixtureBlockOfDWG have 4, so a reader relying on a fixed count depends on
                    // that allocation.
                    for (int i = 0; i < data.nArrCnt.Length; i++)
                    {
                        string s = data.nArrCnt[i].ToString();
                        sw.WriteLine(s);
                    }
                }

                // 3. 신축이음 입력

                sw.WriteLine(stJointLegendInfo.bExist.ToString());
                // The joint section has no count line before it, so a reader must know nArrCnt's
                // length, which is 10 when the entry comes from GetEarthQuakeJointBlockOfDWG.
                sw.WriteLine("" + stJointLegendInfo.strLegendTableName);
                for (int i = 0; i < stJointLegendInfo.nArrCnt.Length; i++)
                {
                    string s = stJointLegendInfo.nArrCnt[i].ToString();
                    sw.WriteLine(s);
                }

                sw.Close();
            }
            catch (System.Exception)
            {
                // Reached for any failure in the method. Part of the file may already have been
                // written at that point, and the exception details are discarded.
                System.Windows.MessageBox.Show("견적 데이터 파일 저장실패!", Constants.strProgramName);
            }
        }

        /// <summary>
        /// Counts fixture blocks inside the area and returns one legend entry per symbol type and
        /// direction group that has a nonzero total. Entries are added in this order: short hanger
        /// one-way, Multi38 one-way, short hanger two-way, Multi38 two-way, Multi12.
        /// DrawLegendTable lays them out in the order it enumerates them. An area with no matching
        /// blocks gives an empty dictionary. Dictionary.Add throws if two groups map to the same
        /// table name.
        /// </summary>
        public Dictionary<string, st_FIXTURE_LEGEND_INFO> GetFixtureBlockOfDWG(BoundBlock2d areabb2d, bool bAuto = true)
        {
            Dictionary<string, st_FIXTURE_LEGEND_INFO> dicLegendInfo = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();

            // Slot j of nArrCnt holds the count for strArrCaliber[j]. The short hanger uses all
            // four slots, and the Multi groups use only slots 0 and 1.
            string[] strArrCaliber = { "25", "32", "40", "50" };
            st_FIXTURE_LEGEND_INFO stFixtureLegendInfo;
            int nCnt = 0;

            // Pass 0 handles the one-way block names and pass 1 the two-way ones. Each pass builds
            // a short hanger group and a Multi38 group.
            for (int i = 0; i < 2; i++)
            {
                int nTotalCnt = 0;
                string strBlockName;
                stFixtureLegendInfo = new st_FIXTURE_LEGEND_INFO();
                stFixtureLegendInfo.nArrCnt = new int[4];

                for (int j = 0; j < strArrCaliber.Length; j++)
                {
                    // Derives each caliber's block name by replacing every "25" in the 25A
                    // constant name, so the constant must contain "25" only where the caliber
                    // goes.
                    if (i == 0)
                        strBlockName = Constants.strLayerBranchShortHangerOneWay25A.Replace("25", strArrCaliber[j]);
                    else
                        strBlockName = Constants.strLayerBranchShortHangerTwoWay25A.Replace("25", strArrCaliber[j]);

                    nCnt = GetBlockCount(areabb2d, strBlockName, strBlockName);

                    // Two-way counts are stored doubled, while nTotalCnt adds the raw count and is
                    // only used for the greater-than-zero test. Example: 3 two-way 32A blocks
                    // store 6 in slot 1.
                    stFixtureLegendInfo.nArrCnt[j] = (i == 0) ? nCnt : nCnt * 2;

                    nTotalCnt = nTotalCnt + nCnt;
                }

                if (nTotalCnt > 0)
                {
                    stFixtureLegendInfo.bExist = true;
                    stFixtureLegendInfo.nFixtureSymbolTypeIdx = (int)eFixtureSymbolType.SHORTHANGER;
                    stFixtureLegendInfo.nFixtureDirTypeIdx = (i == 0) ? (int)eFixtureDirType.ONEWAY : (int)eFixtureDirType.TWOWAY;

                    // The table name also decides the dictionary key. bAuto chooses whether the
                    // automatic or the manual pipe type selects the insulator variant.
                    string strTableName = GetFixtureLegendTableName(stFixtureLegendInfo.nFixtureSymbolTypeIdx, stFixtureLegendInfo.nFixtureDirTypeIdx, bAuto);
                    stFixtureLegendInfo.strLegendTableName = strTableName;
                    dicLegendInfo.Add(strTableName, stFixtureLegendInfo);
                }

                nTotalCnt = 0;
                stFixtureLegendInfo = new st_FIXTURE_LEGEND_INFO();
                stFixtureLegendInfo.nArrCnt = new int[4];

                // Multi38 slot 0 counts the single 25–40A block and slot 1 the 50A block. Slots 2
                // and 3 stay 0.
                strBlockName = (i == 0) ? Constants.strLayerBranchMulti38OneWay25_40A : Constants.strLayerBranchMulti38TwoWay25_40A;
                nCnt = GetBlockCount(areabb2d, strBlockName, strBlockName);
                stFixtureLegendInfo.nArrCnt[0] = (i == 0) ? nCnt : nCnt * 2;

                nTotalCnt = nTotalCnt + nCnt;

                strBlockName = (i == 0) ? Constants.strLayerBranchMulti38OneWay50A : Constants.strLayerBranchMulti38TwoWay50A;
                nCnt = GetBlockCount(areabb2d, strBlockName, strBlockName);

                stFixtureLegendInfo.nArrCnt[1] = (i == 0) ? nCnt : nCnt * 2;
                nTotalCnt = nTotalCnt + nCnt;

                if (nTotalCnt > 0)
                {
                    stFixtureLegendInfo.bExist = true;
                    stFixtureLegendInfo.nFixtureSymbolTypeIdx = (int)eFixtureSymbolType.MULTI38;
                    stFixtureLegendInfo.nFixtureDirTypeIdx = (i == 0) ? (int)eFixtureDirType.ONEWAY : (int)eFixtureDirType.TWOWAY;

                    string strTableName = GetFixtureLegendTableName(stFixtureLegendInfo.nFixtureSymbolTypeIdx, stFixtureLegendInfo.nFixtureDirTypeIdx, bAuto);
                    stFixtureLegendInfo.strLegendTableName = strTableName;
                    dicLegendInfo.Add(strTableName, stFixtureLegendInfo);
                }
            }

            // Multi12 has only one-way blocks, so its counts are never doubled, and its direction
            // is always ONEWAY.
            int nTotalCnt2 = 0;
            stFixtureLegendInfo = new st_FIXTURE_LEGEND_INFO();
            stFixtureLegendInfo.nArrCnt = new int[4];

            nCnt = GetBlockCount(areabb2d, Constants.strLayerBranchMulti12OneWay25_40A, Constants.strLayerBranchMulti12OneWay25_40A);
            stFixtureLegendInfo.nArrCnt[0] = nCnt;
            nTotalCnt2 = nTotalCnt2 + nCnt;

            nCnt = GetBlockCount(areabb2d, Constants.strLayerBranchMulti12OneWay50A, Constants.strLayerBranchMulti12OneWay50A);

            stFixtureLegendInfo.nArrCnt[1] = nCnt;
            nTotalCnt2 = nTotalCnt2 + nCnt;

            if (nTotalCnt2 > 0)
            {
                stFixtureLegendInfo.bExist = true;
                stFixtureLegendInfo.nFixtureSymbolTypeIdx = (int)eFixtureSymbolType.MULTI12;
                stFixtureLegendInfo.nFixtureDirTypeIdx = (int)eFixtureDirType.ONEWAY;

                string strTableName = GetFixtureLegendTableName(stFixtureLegendInfo.nFixtureSymbolTypeIdx, stFixtureLegendInfo.nFixtureDirTypeIdx, bAuto);
                stFixtureLegendInfo.strLegendTableName = strTableName;
                dicLegendInfo.Add(strTableName, stFixtureLegendInfo);
            }

            return dicLegendInfo;
        }
        /// <summary>
        /// Counts the earthquake joint blocks for caliber indices 2 to 11, through
        /// ConvertIdxToCaliber (40A to 300A), into a 10-slot array. The table name is set even when
        /// nothing is found. bExist becomes true as soon as any caliber has a nonzero count.
        /// </summary>
        public st_EARTHQUAKEJOINT_LEGEND_INFO GetEarthQuakeJointBlockOfDWG(BoundBlock2d areabb2d)
        {
            st_EARTHQUAKEJOINT_LEGEND_INFO stLegendInfo = default(st_EARTHQUAKEJOINT_LEGEND_INFO);
            stLegendInfo.strLegendTableName = Constants.strLayerLegendEarthQuakeJoint;
            stLegendInfo.nArrCnt = new int[10];

            for (int i = 2; i < 12; i++)
            {
                // Example: index 2 gives caliber 40 and the block name "MS-신축40", whose count goes
                // into slot 0. Index 11 gives 300, which goes into slot 9.
                string strBlockName = @"MS-신축" + ConvertIdxToCaliber(i).ToString();
                int nCnt = GetBlockCount(areabb2d, strBlockName, strBlockName);
                if (nCnt > 0)
                    stLegendInfo.bExist = true;

                stLegendInfo.nArrCnt[i - 2] = nCnt;
            }

            return stLegendInfo;
        }

        /// <summary>
        /// Reads the caliber as the digits between the first "_" and the first uppercase "A" and
        /// maps it to an index from 0 to 11. Example: a name containing "_65A" gives "_65" → 65 →
        /// 4. Substring throws if there is no "_" or an "A" comes before it. Convert.ToInt32 throws
        /// if the text between them is not a number.
        /// </summary>
        private int ConvertCaliberToIdx(string strBraceName)
        {
            int nIdx1 = strBraceName.IndexOf(@"_");
            int nIdx2 = strBraceName.IndexOf("A");

            int nCaliber = Convert.ToInt32(strBraceName.Substring(nIdx1, nIdx2 - nIdx1).Replace("_", ""));
            // 25, and any caliber not listed below, maps to index 0.
            int nCaliberIdx = 0;
            if (nCaliber == 32) nCaliberIdx = 1;
            else if (nCaliber == 40) nCaliberIdx = 2;
            else if (nCaliber == 50) nCaliberIdx = 3;
            else if (nCaliber == 65) nCaliberIdx = 4;
            else if (nCaliber == 80) nCaliberIdx = 5;
            else if (nCaliber == 100) nCaliberIdx = 6;
            else if (nCaliber == 125) nCaliberIdx = 7;
            else if (nCaliber == 150) nCaliberIdx = 8;
            else if (nCaliber == 200) nCaliberIdx = 9;
            else if (nCaliber == 250) nCaliberIdx = 10;
            else if (nCaliber == 300) nCaliberIdx = 11;

            return nCaliberIdx;
        }
        /// <summary>
        /// The inverse of ConvertCaliberToIdx for indices 1 to 11. Index 0, and any other value,
        /// gives 25.
        /// </summary>
        private int ConvertIdxToCaliber(int nIdx)
        {
            int nCaliber = 25;
            if (nIdx == 1)
                nCaliber = 32;
            else if (nIdx == 2) nCaliber = 40;
            else if (nIdx == 3) nCaliber = 50;
            else if (nIdx == 4) nCaliber = 65;
            else if (nIdx == 5) nCaliber = 80;
            else if (nIdx == 6) nCaliber = 100;
            else if (nIdx == 7) nCaliber = 125;
            else if (nIdx == 8) nCaliber = 150;
            else if (nIdx == 9) nCaliber = 200;
            else if (nIdx == 10) nCaliber = 250;
            else if (nIdx == 11) nCaliber = 300;

            return nCaliber;
        }
        /// <summary>
        /// Classifies a brace block name into one of seven codes: S, S4, SP, VL, VS, L or L4. The
        /// checks run in order, so "_S타입" wins over "수직". A name matching none of the markers
        /// becomes L, or L4 when it contains "4방향".
        /// </summary>
        public string GetBraceType(string strBraceName)
        {
            string strType = "";
            if (strBraceName.Contains("_S타입"))
            {
                strType = "S";
                if (strBraceName.Contains("4방향"))
                    strType = "S4";
            }
            else if (strBraceName.Contains("_SP타입"))
            {
                strType = "SP";
            }
            else if (strBraceName.Contains("수직"))
            {
                strType = "VL";
                if (strBraceName.Contains("_VS타입"))
                    strType = "VS";
            }
            else
            {
                strType = "L";
                if (strBraceName.Contains("4방향"))
                    strType = "L4";
            }
            return strType;
        }
        /// <summary>
        /// Builds the detail-view block name as "MS-ZoneVer-" + type + "타입-기본 상세도" + a direction or
        /// caliber suffix + an optional "STS". Example: an L brace with "_250A" and a manual pipe
        /// type containing "3576" gives "MS-ZoneVer-L타입-기본 상세도(250A~300A)STS". S4, L4, VL and VS
        /// get no bracketed suffix.
        /// </summary>
        public string GetMatchedBraceBlockNameOfDetailView(string strBraceName)
        {
            string strType = GetBraceType(strBraceName);
            string strExt = "";
            if (strType == "S")
            {
                if (strBraceName.Contains("종"))
                    strExt = "(종방향)";
                else
                    strExt = "(횡방향)";
            }
            else if (strType == "L")
            {
                // Index 10 or 11 (250A or 300A) picks the large-caliber sheet, and every other
                // index the 40A~200A sheet. The name must parse in ConvertCaliberToIdx, or this
                // throws.
                if (ConvertCaliberToIdx(strBraceName) >= 10)
                    strExt = "(250A~300A)";
                else
                    strExt = "(40A~200A)";
            }

            string strExt2 = "";
            // SP always gets the transverse suffix and never STS. VS and VL never get STS. The
            // remaining types get STS when the manual pipe type contains "3576" or equals "KS D
            // 3595".
            if (strType == "SP")
            {
                strExt = "(횡방향)";
                strExt2 = "";
            }
            else if (strType != "VS" && strType != "VL")
            {
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                {
                    strExt2 = "STS";
                }
            }
            return "MS-ZoneVer-" + strType + "타입-기본 상세도" + strExt + strExt2;
        }
        /// <summary>
        /// Picks the horizontal note block for the S and L families and SP, and the vertical note
        /// block for VS and VL.
        /// </summary>
        public string GetMatchedBraceBlockNameOfNote(string strBraceName)
        {
            string strType = GetBraceType(strBraceName);

            string strRet = "";
            if (strType == "S" || strType == "SP" || strType == "S4" || strType == "L" || strType == "L4")
                strRet = "MS-노트-기본-수평직선배관 흔들림 방지 버팀대";
            else if (strType == "VS" || strType == "VL")
                strRet = "MS-노트-기본-수직직선배관 흔들림 방지 버팀대";

            return strRet;
        }
        /// <summary>
        /// Builds "MS-가지배관 고정장치-" + type + direction. Any symbol index other than MULTI38 or
        /// MULTI12 falls back to the short hanger name, and any direction other than TWOWAY to
        /// one-way.
        /// </summary>
        public string GetMatchedFixtureBlockNameOfDetailView(int nFixtureSymbolTypeIdx, int nFixtureDirTypeIdx)
        {
            string strFixtureType = "단축행거";
            if (nFixtureSymbolTypeIdx == (int)eFixtureSymbolType.MULTI38)
                strFixtureType = "Multi(삼부)";
            else if (nFixtureSymbolTypeIdx == (int)eFixtureSymbolType.MULTI12)
                strFixtureType = "Multi(연부)";
            string strExt = "(단방향)";
            if (nFixtureDirTypeIdx == (int)eFixtureDirType.TWOWAY)
                strExt = "(양방향)";
            return @"MS-가지배관 고정장치-" + strFixtureType + strExt;
        }
        /// <summary>
        /// Only MULTI12 has its own note block. Every other symbol type shares the default note.
        /// </summary>
        public string GetMatchedFixtureBlockNameOfNote(int nFixtureSymbolTypeIdx)
        {
            string strBlockName = @"MS-노트-기본-가지배관 고정장치";
            if (nFixtureSymbolTypeIdx == (int)eFixtureSymbolType.MULTI12)
                strBlockName = @"MS-노트-기본-가지배관 고정장치-Multi(연부)";

            return strBlockName;
        }
        /// <summary>
        /// Turns the brace block names in dicBlock's values, whose keys are not read, into legend
        /// entries with zeroed count arrays (12, 12, 12, 3, 3) and bExist left false.
        /// DrawLegendTable skips these until bExist is set elsewhere. Within each family (plain,
        /// H-beam, PC, vertical, S-type), the first branch takes precedence over the else-if, so a
        /// family adds at most one entry. SP adds its own, which gives at most six entries.
        /// </summary>
        public void GetBraceLegendTableName(Dictionary<string, string> dicBlock, out Dictionary<string, st_BRACE_LEGEND_INFO> dicBraceLegendInfo)
        {
            dicBraceLegendInfo = new Dictionary<string, st_BRACE_LEGEND_INFO>();
            // A longitudinal brace anywhere in the set selects the longitudinal table for the
            // whole plain family, even if 4-way or transverse braces are also present.
            if (dicBlock.Values.Contains("MS-종방향버팀대") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendLL4Ver;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                // The same pipe-type rule used throughout picks the insulator table name. The
                // dictionary key follows that final name.
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendLL4VerInsulator;


                // The guard keeps Add from throwing if two branches ever resolve to the same table
                // name.
                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
            else if (dicBlock.Values.Contains("MS-4방향버팀대") == true || dicBlock.Values.Contains("MS-횡방향버팀대") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendLL4;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendLL4Insulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }

            if (dicBlock.Values.Contains("MS-종방향버팀대_HBeam") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendLL4HBeamVer;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendLL4HBeamVerInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
            else if (dicBlock.Values.Contains("MS-4방향버팀대_HBeam") == true || dicBlock.Values.Contains("MS-횡방향버팀대_HBeam") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendLL4HBeam;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendLL4HBeamInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }

            if (dicBlock.Values.Contains("MS-종방향버팀대_PC") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendLL4PCVer;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendLL4PCVerInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
            else if (dicBlock.Values.Contains("MS-4방향버팀대_PC") == true || dicBlock.Values.Contains("MS-횡방향버팀대_PC") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendLL4PC;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendLL4PCInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }

            // The vertical four-way table takes precedence over the VS table, so the VS table is
            // only added when no "MS-수직사방향" block is present.
            if (dicBlock.Values.Contains("MS-수직사방향") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendVL;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendVLInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
            else if (dicBlock.Values.Contains("MS-수직사방향_VS타입") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendVS;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendVSInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }

            if (dicBlock.Values.Contains("MS-종방향버팀대_S타입") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendSS4Ver;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];
                if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                    stLor.strLegendTableName = Constants.strLayerLegendSS4VerInsulator;

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
            else if (dicBlock.Values.Contains("MS-4방향버팀대_S타입") == true || dicBlock.Values.Contains("MS-횡방향버팀대_S타입") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];

                // With S-type 4-way braces but no S-type transverse ones, the S4 table is used,
                // and it has no insulator variant. Once any S-type transverse brace is present,
                // the SS4 table or its insulator variant is used instead.
                if (!dicBlock.Values.Contains("MS-횡방향버팀대_S타입"))
                    stLor.strLegendTableName = Constants.strLayerLegendS4;
                else if (dicBlock.Values.Contains("MS-횡방향버팀대_S타입"))
                {
                    stLor.strLegendTableName = Constants.strLayerLegendSS4;
                    if (Global.strManFirePipeType.IndexOf("3576") > -1 || Global.strManFirePipeType == "KS D 3595")
                        stLor.strLegendTableName = Constants.strLayerLegendSS4Insulator;
                }
                if (stLor.strLegendTableName != "" && !dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
            // The SP table is added independently of the S-type branches and has no insulator
            // variant.
            if (dicBlock.Values.Contains("MS-횡방향버팀대_SP타입") == true)
            {
                st_BRACE_LEGEND_INFO stLor = default(st_BRACE_LEGEND_INFO);
                stLor.strLegendTableName = Constants.strLayerLegendSPHor;
                stLor.nArrFourBraceCnt = new int[12];
                stLor.nArrHorBraceCnt = new int[12];
                stLor.nArrVerBraceCnt = new int[12];
                stLor.nArrSupportFixtureCnt = new int[3];
                stLor.nArrAnchorCnt = new int[3];

                if (!dicBraceLegendInfo.ContainsKey(stLor.strLegendTableName))
                    dicBraceLegendInfo.Add(stLor.strLegendTableName, stLor);
            }
        }
        /// <summary>
        /// Maps a fixture symbol type and direction to its legend table name. An unmatched
        /// combination returns "". MULTI12 maps to the one-way table whatever direction is passed.
        /// </summary>
        public string GetFixtureLegendTableName(int nFixtureType, int nFixtureDir, bool bAuto)
        {
            string strTableName = "";

            // Automatic runs check Global.strFirePipeType, and manual runs (bAuto false) check
            // Global.strManFirePipeType.
            string strPipeTypeCode = Global.strFirePipeType;
            if (bAuto == false)
                strPipeTypeCode = Global.strManFirePipeType;

            // Only the short hanger tables have insulator variants. The Multi tables ignore the
            // pipe type.
            if (nFixtureType == (int)eFixtureSymbolType.SHORTHANGER && nFixtureDir == (int)eFixtureDirType.ONEWAY)
            {
                strTableName = Constants.strLayerLegendFixtureShortHangerOneWay;
                if (strPipeTypeCode.IndexOf("3576") > -1 || strPipeTypeCode == "KS D 3595")
                    strTableName = Constants.strLayerLegendFixtureShortHangerOneWayInsulator;
            }
            else if (nFixtureType == (int)eFixtureSymbolType.SHORTHANGER && nFixtureDir == (int)eFixtureDirType.TWOWAY)
            {
                strTableName = Constants.strLayerLegendFixtureShortHangerTwoWay;
                if (strPipeTypeCode.IndexOf("3576") > -1 || strPipeTypeCode == "KS D 3595")
                    strTableName = Constants.strLayerLegendFixtureShortHangerTwoWayInsulator;
            }
            else if (nFixtureType == (int)eFixtureSymbolType.MULTI38 && nFixtureDir == (int)eFixtureDirType.ONEWAY)
                strTableName = Constants.strLayerLegendFixtureMulti38OneWay;
            else if (nFixtureType == (int)eFixtureSymbolType.MULTI38 && nFixtureDir == (int)eFixtureDirType.TWOWAY)
                strTableName = Constants.strLayerLegendFixtureMulti38TwoWay;
            else if (nFixtureType == (int)eFixtureSymbolType.MULTI12)
                strTableName = Constants.strLayerLegendFixtureMulti12OneWay;

            return strTableName;
        }
    }
}
