/*
 * Builds the quantity legend tables for a drawing. OutputTotalQuantity merges the brace, fixture
 * and earthquake-joint legend data held in the control's fields into one running total per legend
 * table name, then inserts each table block and writes its counts as MText cells. DrawLegendTable
 * only places the empty table blocks that the drawing does not already contain. In both, brace
 * tables set the anchor: the first is placed at a point the user picks and later brace tables run
 * along X from it, with every length scaled by Global.dLegendScaleRate. OutputTotalQuantity also
 * replaces _dicBraceLegend, _dicFixtureLegend and _dicEarthQuakeJointLegend, so later callers see
 * reordered and merged data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Internal;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Sums the counts of every entry whose bExist is set, per table name, then draws each
        /// table with one text cell per count slot. Zero counts are written as "-". Pos stays at
        /// the origin unless a brace table is drawn, because only that draw asks the user for the
        /// anchor point.
        /// </summary>
        public void OutputTotalQuantity()
        {
            MyCommands acmycmd = new MyCommands();

            Point3d Pos = new Point3d(0, 0, 0);

            // Running totals keyed by legend table name, so each table name is drawn once however
            // many sources report it.
            Dictionary<string, st_BRACE_LEGEND_INFO> dicBraceLegend = new Dictionary<string, st_BRACE_LEGEND_INFO>();
            Dictionary<string, st_FIXTURE_LEGEND_INFO> dicFixtureLegend = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();
            Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO> dicEarthQuakeJointLegend = new Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>();

            // Reorders the outer brace entries by their smallest inner key under ordinal
            // comparison, with null or empty inner dictionaries sorting first under an empty key.
            // The next loop walks this rebuilt dictionary, so the sort affects the order in which
            // totals are first added to dicBraceLegend.
            _dicBraceLegend = _dicBraceLegend.OrderBy(outer => (outer.Value == null || outer.Value.Count <= 0 ? string.Empty : outer.Value.Keys.OrderBy(k => k, StringComparer.Ordinal).First()))
                         .ToDictionary(outer => outer.Key, outer => outer.Value);

            foreach (Dictionary<string, st_BRACE_LEGEND_INFO> dicTempLegend in _dicBraceLegend.Values)
            {
                foreach (st_BRACE_LEGEND_INFO st_BraceLegend in dicTempLegend.Values)
                {
                    if (!st_BraceLegend.bExist)
                    {
                        continue;
                    }

                    // 범례표
                    string strKey = st_BraceLegend.strLegendTableName;
                    // On the first sighting of a table name, a zeroed total is created with 12
                    // slots per brace kind and 3 each for support fixtures and anchors; later
                    // sightings fetch the stored total instead.
                    st_BRACE_LEGEND_INFO st_SumBraceLegend = new st_BRACE_LEGEND_INFO();
                    if (dicBraceLegend.ContainsKey(strKey))
                    {
                        st_SumBraceLegend = dicBraceLegend[strKey];
                    }
                    else
                    {
                        st_SumBraceLegend.bExist = true;
                        st_SumBraceLegend.strLegendTableName = strKey;

                        st_SumBraceLegend.nArrFourBraceCnt = new int[12];
                        st_SumBraceLegend.nArrHorBraceCnt = new int[12];
                        st_SumBraceLegend.nArrVerBraceCnt = new int[12];
                        st_SumBraceLegend.nArrSupportFixtureCnt = new int[3];
                        st_SumBraceLegend.nArrAnchorCnt = new int[3];
                    }

                    // The loop is bounded by the total's 12 slots, so each source entry must carry
                    // brace arrays of at least 12 elements.
                    for (int i = 0; i < st_SumBraceLegend.nArrFourBraceCnt.Length; i++)
                    {
                        st_SumBraceLegend.nArrFourBraceCnt[i] += st_BraceLegend.nArrFourBraceCnt[i];
                        st_SumBraceLegend.nArrHorBraceCnt[i] += st_BraceLegend.nArrHorBraceCnt[i];
                        st_SumBraceLegend.nArrVerBraceCnt[i] += st_BraceLegend.nArrVerBraceCnt[i];
                    }
                    // The anchor array length (3) bounds both the support-fixture and the anchor
                    // sums.
                    for (int i = 0; i < st_SumBraceLegend.nArrAnchorCnt.Length; i++)
                    {
                        st_SumBraceLegend.nArrSupportFixtureCnt[i] += st_BraceLegend.nArrSupportFixtureCnt[i];
                        st_SumBraceLegend.nArrAnchorCnt[i] += st_BraceLegend.nArrAnchorCnt[i];
                    }

                    // Stores the updated total, adding it when this is the first entry for the
                    // table name.
                    if (dicBraceLegend.ContainsKey(strKey))
                    {
                        dicBraceLegend[strKey] = st_SumBraceLegend;
                    }
                    else
                    {
                        dicBraceLegend.Add(strKey, st_SumBraceLegend);
                    }

                    
                }
            }
            // Collapses fixture tables whose keys carry the "(수동)" marker onto their base name, so
            // each base name ends up with a single inner dictionary.
            Dictionary<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>> dicTempFixtureLegend = new Dictionary<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>>();
            for (int i = 0; i < _dicFixtureLegend.Count; i++)
            {
                KeyValuePair<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>> Dictionary = _dicFixtureLegend.ElementAt(i);
                string strTableName = Dictionary.Key;
                string strFind = "(수동)";
                if (strTableName.Contains(strFind))
                {
                    int nPos = strTableName.IndexOf(strFind);
                    // The base name is the text before the first marker, e.g. "A(수동)2" gives "A".
                    string strNewFile = strTableName.Substring(0, nPos);
                    // Collects every key that starts with the base key followed by "(수동)", then
                    // keeps only the manual variants.
                    var orig = _dicFixtureLegend
                                    .Where(kv => kv.Key.StartsWith(strNewFile + strFind, StringComparison.Ordinal))
                                    .ToDictionary(kv => kv.Key, kv => kv.Value)
                                    .OrderByDescending(kv => kv.Key)
                                    .Where(kv => kv.Key.Contains(strFind))
                                    .Select(kv => kv);

                    // Takes the largest marked key in descending order. The current key always
                    // passes the filter, so a pair is always found; the IsNullOrEmpty check only
                    // guards the default pair.
                    var pair = orig.OrderByDescending(kv => kv.Key)
                                   .Where(kv => kv.Key.Contains(strFind))
                                   .Select(kv => kv)
                                   .FirstOrDefault();

                    if (!string.IsNullOrEmpty(pair.Key))
                    {
                        Dictionary<string, st_FIXTURE_LEGEND_INFO> dicTemp = pair.Value;

                        // A marked entry overwrites any plain entry already stored under the base
                        // name, and a plain key that comes later is skipped by ContainsKey. The
                        // largest marked variant therefore wins in any order: keys "A", "A(수동)"
                        // and "A(수동)2" all yield "A" mapped to the value of "A(수동)2".
                        if(!dicTempFixtureLegend.ContainsKey(strNewFile))
                        {
                            dicTempFixtureLegend.Add(strNewFile, dicTemp);
                        }
                        else
                        {
                            dicTempFixtureLegend[strNewFile] = dicTemp;
                        }
                    }
                        

                }
                else
                {
                    if(!dicTempFixtureLegend.ContainsKey(Dictionary.Key))
                    {
                        dicTempFixtureLegend.Add(Dictionary.Key, Dictionary.Value);
                    }
                        
                }
            }
            // After this, the field's keys are base names, so a repeat call works on data that is
            // already merged.
            _dicFixtureLegend = dicTempFixtureLegend;
            foreach (Dictionary<string, st_FIXTURE_LEGEND_INFO> dicTempLegend in _dicFixtureLegend.Values)
            {
                foreach (st_FIXTURE_LEGEND_INFO st_FixtureLegend in dicTempLegend.Values)
                {
                    if (!st_FixtureLegend.bExist)
                    {
                        continue;
                    }

                    // 범례표
                    string strLegendTableName = st_FixtureLegend.strLegendTableName;
                    // A new fixture total copies nFixtureSymbolTypeIdx from the first entry seen
                    // for its table; later entries only add to the 4 count slots.
                    st_FIXTURE_LEGEND_INFO st_SumFixtureLegend = new st_FIXTURE_LEGEND_INFO();
                    if (dicFixtureLegend.ContainsKey(strLegendTableName))
                    {
                        st_SumFixtureLegend = dicFixtureLegend[strLegendTableName];
                    }
                    else
                    {
                        st_SumFixtureLegend.bExist = true;
                        st_SumFixtureLegend.strLegendTableName = strLegendTableName;
                        st_SumFixtureLegend.nFixtureSymbolTypeIdx = st_FixtureLegend.nFixtureSymbolTypeIdx;
                        st_SumFixtureLegend.nArrCnt = new int[4];
                    }

                    for (int i = 0; i < st_SumFixtureLegend.nArrCnt.Length; i++)
                    {
                        st_SumFixtureLegend.nArrCnt[i] += st_FixtureLegend.nArrCnt[i];
                    }

                    if (dicFixtureLegend.ContainsKey(strLegendTableName))
                    {
                        dicFixtureLegend[strLegendTableName] = st_SumFixtureLegend;
                    }
                    else
                    {
                        dicFixtureLegend.Add(strLegendTableName, st_SumFixtureLegend);
                    }
                }
            }

            Dictionary<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>> dicTempEarthQuakeJointLegend = new Dictionary<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>>();
            for (int i = 0; i < _dicEarthQuakeJointLegend.Count; i++)
            {
                KeyValuePair<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>> Dictionary = _dicEarthQuakeJointLegend.ElementAt(i);
                string strTableName = Dictionary.Key;
                string strFind = "(수동)";
                if (strTableName.Contains(strFind))
                {
                    int nPos = strTableName.IndexOf(strFind);
                    string strNewFile = strTableName.Substring(0, nPos);
                    // Unlike the fixture pass, a candidate here is any key whose first nPos
                    // characters equal the base name. A longer name that shares that prefix and
                    // contains the marker therefore also qualifies for the descending pick below.
                    var orig = _dicEarthQuakeJointLegend
                                    .Where(kv => (kv.Key.Length >= nPos ? kv.Key.Substring(0, nPos) : kv.Key) == strNewFile)
                                    .ToDictionary(kv => kv.Key, kv => kv.Value)
                                    .OrderByDescending(kv => kv.Key)
                                    .Where(kv => kv.Key.Contains(strFind))
                                    .Select(kv => kv);

                    var pair = orig.OrderByDescending(kv => kv.Key)
                                   .Where(kv => kv.Key.Contains(strFind))
                                   .Select(kv => kv)
                                   .FirstOrDefault();

                    if (!string.IsNullOrEmpty(pair.Key))
                    {
                        Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO> dicTemp = pair.Value;

                        if (!dicTempEarthQuakeJointLegend.ContainsKey(strNewFile))
                        {
                            dicTempEarthQuakeJointLegend.Add(strNewFile, dicTemp);
                        }
                        else
                        {
                            dicTempEarthQuakeJointLegend[strNewFile] = dicTemp;
                        }
                    }


                }
                else
                {
                    if (!dicTempEarthQuakeJointLegend.ContainsKey(Dictionary.Key))
                    {
                        dicTempEarthQuakeJointLegend.Add(Dictionary.Key, Dictionary.Value);
                    }

                }
            }
            _dicEarthQuakeJointLegend = dicTempEarthQuakeJointLegend;
            foreach (Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO> dicTempLegend in _dicEarthQuakeJointLegend.Values)
            {
                foreach (st_EARTHQUAKEJOINT_LEGEND_INFO st_EarthQuakeJointLegend in dicTempLegend.Values)
                {
                    if (!st_EarthQuakeJointLegend.bExist)
                    {
                        continue;
                    }

                    // 범례표
                    string strLegendTableName = st_EarthQuakeJointLegend.strLegendTableName;
                    st_EARTHQUAKEJOINT_LEGEND_INFO st_SumEarthQuakeJointLegend = new st_EARTHQUAKEJOINT_LEGEND_INFO();
                    if (dicEarthQuakeJointLegend.ContainsKey(strLegendTableName))
                    {
                        st_SumEarthQuakeJointLegend = dicEarthQuakeJointLegend[strLegendTableName];
                    }
                    else
                    {
                        st_SumEarthQuakeJointLegend.bExist = true;
                        st_SumEarthQuakeJointLegend.strLegendTableName = strLegendTableName;
                        // Earthquake-joint totals have 10 count slots.
                        st_SumEarthQuakeJointLegend.nArrCnt = new int[10];
                    }

                    for (int i = 0; i < st_SumEarthQuakeJointLegend.nArrCnt.Length; i++)
                    {
                        st_SumEarthQuakeJointLegend.nArrCnt[i] += st_EarthQuakeJointLegend.nArrCnt[i];
                    }

                    if (dicEarthQuakeJointLegend.ContainsKey(strLegendTableName))
                    {
                        dicEarthQuakeJointLegend[strLegendTableName] = st_SumEarthQuakeJointLegend;
                    }
                    else
                    {
                        dicEarthQuakeJointLegend.Add(strLegendTableName, st_SumEarthQuakeJointLegend);
                    }
                }
            }

            // Size value passed to every brace and earthquake-joint cell; the fixture pass resets
            // it per cell.
            double dInterval = 400 * Global.dLegendScaleRate;
            double dOffSet = 0;
            // Name of the previously drawn brace table; its kind sets how far the next table
            // shifts along X.
            string strPreLegendTableName = "";
            int nPreHorMainRebarSpac = 0;

            for (int i = 0; i < dicBraceLegend.Count; i++)
            {
                st_BRACE_LEGEND_INFO st_BraceLegend = dicBraceLegend.Values.ToList()[i];
                if (!st_BraceLegend.bExist)
                {
                    continue;
                }

                string strLegendTableName = st_BraceLegend.strLegendTableName;
                Point3d LegendPos;

                // The first brace table drawn is inserted at a user-picked point, and that point
                // becomes the anchor Pos for every later table.
                if (strPreLegendTableName == "")
                {
                    Pos = _myParent.InsertBlockPickPoint(strLegendTableName, out BoundBlock2d boundbl, Global.dLegendScaleRate);
                    LegendPos = new Point3d(Pos.X, Pos.Y, 0);
                }
                else
                {
                    // Offsets accumulate by the width of the previous table: 7000 after S4, the
                    // CPVC horizontal table or a VL/VS table, 15000 after a "종방향" table, and 11000
                    // otherwise. With scale 1, a generic table followed by a VL table puts the
                    // third table at Pos.X + 18000.
                    if (strPreLegendTableName == "MS-범례-S4" || strPreLegendTableName == "MS-범례-SP(CPVC)횡" || strPreLegendTableName.Contains("VL") || strPreLegendTableName.Contains("VS"))
                    {
                        dOffSet += 7000 * Global.dLegendScaleRate;
                    }
                    else if (strPreLegendTableName.Contains("종방향"))
                    {
                        dOffSet += 15000 * Global.dLegendScaleRate;
                    }
                    else
                    {
                        dOffSet += 11000 * Global.dLegendScaleRate;
                    }
                    LegendPos = new Point3d(Pos.X + dOffSet, Pos.Y, 0);
                    _brace.InsertBlock(strLegendTableName, LegendPos, 0, Global.dLegendScaleRate);
                }

                int cnt = 0;
                int nCnt = 0;

                // VL and VS tables show only slots 9 down to 2, as eight rows. With scale 1, j = 9
                // lands in row 0 at Y + 350 and j = 2 in row 7 at Y + 5250.
                if (strLegendTableName.IndexOf("VL") > -1 || strLegendTableName.IndexOf("VS") > -1)
                {
                    for (int j = st_BraceLegend.nArrFourBraceCnt.Length - 1; j >= 0; j--)
                    {
                        if (j >= 2 && j <= 9)
                        {
                            Point3d t_Pos = new Point3d(LegendPos.X + 3965 * Global.dLegendScaleRate, LegendPos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                            nCnt = st_BraceLegend.nArrFourBraceCnt[j];
                            string str = nCnt.ToString();
                            if (nCnt == 0)
                            {
                                str = "-";
                            }
                            acmycmd.CreateMText(t_Pos, 0, str, dInterval, strLegendTableName, 3);

                            cnt++;
                        }
                    }
                }
                else
                {
                    // Other tables list all 12 slots bottom-up starting from index 11, with rows
                    // 700 apart and the first count column at X + 3965.
                    for (int j = st_BraceLegend.nArrFourBraceCnt.Length - 1; j >= 0; j--)
                    {
                        if (st_BraceLegend.strLegendTableName == "MS-범례-SP(CPVC)횡")
                        {
                            Point3d t_Pos = new Point3d(LegendPos.X + 3965 * Global.dLegendScaleRate, LegendPos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                            // Only the CPVC horizontal table and S4 multiply by Global.nQuantity,
                            // and the CPVC table shows its horizontal counts in that first column.
                            nCnt = st_BraceLegend.nArrHorBraceCnt[j] * Global.nQuantity;
                            string str = nCnt.ToString();
                            if (nCnt == 0)
                            {
                                str = "-";
                            }
                            acmycmd.CreateMText(t_Pos, 0, str, dInterval, strLegendTableName, 3);
                        }
                        else if (st_BraceLegend.strLegendTableName == "MS-범례-S4")
                        {
                            Point3d t_Pos = new Point3d(LegendPos.X + 3965 * Global.dLegendScaleRate, LegendPos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                            nCnt = st_BraceLegend.nArrFourBraceCnt[j] * Global.nQuantity;
                            string str = nCnt.ToString();
                            if (nCnt == 0)
                            {
                                str = "-";
                            }
                            acmycmd.CreateMText(t_Pos, 0, str, dInterval, strLegendTableName, 3);
                        }
                        else
                        {
                            Point3d t_Pos = new Point3d(LegendPos.X + 3965 * Global.dLegendScaleRate, LegendPos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                            nCnt = st_BraceLegend.nArrFourBraceCnt[j];
                            string str = nCnt.ToString();
                            if (nCnt == 0)
                            {
                                str = "-";
                            }
                            acmycmd.CreateMText(t_Pos, 0, str, dInterval, strLegendTableName, 3);

                            // Generic tables add the horizontal count in a second column at X +
                            // 7990.
                            Point3d t_Pos1 = new Point3d(LegendPos.X + 7990 * Global.dLegendScaleRate, LegendPos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                            nCnt = st_BraceLegend.nArrHorBraceCnt[j];
                            str = nCnt.ToString();
                            if (nCnt == 0)
                            {
                                str = "-";
                            }
                            acmycmd.CreateMText(t_Pos1, 0, str, dInterval, strLegendTableName, 3);
                        }


                        // "종방향" tables also get a third column at X + 11960 holding the vertical
                        // count.
                        if (strLegendTableName.IndexOf("종방향") > -1)
                        {
                            Point3d t_Pos = new Point3d(LegendPos.X + 11960 * Global.dLegendScaleRate, LegendPos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                            nCnt = st_BraceLegend.nArrVerBraceCnt[j];
                            string str = nCnt.ToString();
                            if (nCnt == 0)
                            {
                                str = "-";
                            }
                            acmycmd.CreateMText(t_Pos, 0, str, dInterval, strLegendTableName, 3);
                        }


                        cnt++;
                    }
                }

                strPreLegendTableName = st_BraceLegend.strLegendTableName;
            }

            strPreLegendTableName = "";
            dOffSet = 0;
            for (int i = 0; i < dicEarthQuakeJointLegend.Count; i++)
            {
                st_EARTHQUAKEJOINT_LEGEND_INFO st_EarthQuakeJointLegend = dicEarthQuakeJointLegend.Values.ToList()[i];
                if (!st_EarthQuakeJointLegend.bExist)
                {
                    continue;
                }

                string strLegendTableName = st_EarthQuakeJointLegend.strLegendTableName;

                // Set before drawing, so after the loop it holds the last earthquake-joint name,
                // which decides the first fixture table's shift.
                strPreLegendTableName = strLegendTableName;

                if (strPreLegendTableName.IndexOf("고정장치") > -1)
                {
                    dOffSet += 8000 * Global.dLegendScaleRate;
                }

                // Every earthquake-joint table is inserted at the same point, 13000 above the
                // brace anchor. Each gets ten rows, from slot 9 down.
                Point3d t_Pos = new Point3d(Pos.X, Pos.Y + 13000 * Global.dLegendScaleRate, 0);
                _brace.InsertBlock(strLegendTableName, t_Pos, 0, Global.dLegendScaleRate);
                int cnt = 0;
                int nCnt = 0;

                for (int j = st_EarthQuakeJointLegend.nArrCnt.Length - 1; j >= 0; j--)
                {
                    Point3d t_Pos1 = new Point3d(t_Pos.X + 3965 * Global.dLegendScaleRate, t_Pos.Y + (cnt * 700 + 350) * Global.dLegendScaleRate, 0);
                    nCnt = st_EarthQuakeJointLegend.nArrCnt[j];
                    string str = nCnt.ToString();
                    if (nCnt == 0)
                    {
                        str = "-";
                    }
                    acmycmd.CreateMText(t_Pos1, 0, str, dInterval, strLegendTableName, 3);

                    cnt++;
                }
            }

            // Fixture tables share the raised row at Pos.Y + 13000 and start at the anchor X.
            dOffSet = 0;
            for (int i = 0; i < dicFixtureLegend.Count; i++)
            {
                st_FIXTURE_LEGEND_INFO st_FixtureLegend = dicFixtureLegend.Values.ToList()[i];
                if (!st_FixtureLegend.bExist)
                {
                    continue;

                }

                string strLegendTableName = st_FixtureLegend.strLegendTableName;
                // The "(절연)" marker is dropped, so the plain block name is both inserted and
                // passed with the text.
                if (strLegendTableName.Contains("(절연)"))
                {
                    strLegendTableName = strLegendTableName.Replace("(절연)", "");
                }

                // The shift depends on the previous name: 7000 after a "지진분리이음" table, 8000 after
                // a "고정장치" table, and none otherwise, so other consecutive fixture tables share
                // one X.
                if (strPreLegendTableName.IndexOf("지진분리이음") > -1)
                {
                    dOffSet += 7000 * Global.dLegendScaleRate;
                }
                else if (strPreLegendTableName.IndexOf("고정장치") > -1)
                {
                    dOffSet += 8000 * Global.dLegendScaleRate;
                }
                strPreLegendTableName = strLegendTableName;
                Point3d t_Pos = new Point3d(Pos.X + dOffSet, Pos.Y + 13000 * Global.dLegendScaleRate, 0);
                _brace.InsertBlock(strLegendTableName, t_Pos, 0, Global.dLegendScaleRate);
                int cnt = 0;
                int nCnt = 0;

                for (int j = st_FixtureLegend.nArrCnt.Length - 1; j >= 0; j--)
                {
                    // Tables with a positive symbol type index show only slots 1 and 0; the others
                    // show all four, with rows 1200 apart starting 600 up.
                    if (st_FixtureLegend.nFixtureSymbolTypeIdx > 0 && j > 1)
                    {
                        continue;
                    }

                    Point3d t_Pos1 = new Point3d(t_Pos.X + 6000 * Global.dLegendScaleRate, t_Pos.Y + (cnt * 1200 + 600) * Global.dLegendScaleRate, 0);
                    string str = "";
                    // A zero count prints "-" at whatever size the previous cell left in
                    // dInterval.
                    if (st_FixtureLegend.nArrCnt[j] == 0)
                    {
                        str = "-";
                    }
                    else if (st_FixtureLegend.strLegendTableName.Contains("양방향"))
                    {
                        dInterval = 300 * Global.dLegendScaleRate;
                        // Two-way counts are halved, rounding up, then scaled: a count of 5 with
                        // nQuantity 1 gives 3 and prints "3*2" over "=6" at the smaller size 300.
                        nCnt = ((st_FixtureLegend.nArrCnt[j] + 1) / 2) * Global.nQuantity;
                        str = string.Format("{0}*2\n={1}", nCnt, nCnt * 2);
                    }
                    else
                    {
                        dInterval = 400 * Global.dLegendScaleRate;
                        nCnt = (st_FixtureLegend.nArrCnt[j]) * Global.nQuantity;
                        str = nCnt.ToString();
                    }
                    acmycmd.CreateMText(t_Pos1, 0, str, dInterval, strLegendTableName, 3);

                    cnt++;
                }
            }
            // Runs once, after every block and text has been created.
            acmycmd.UpdateScreen();
        }

        /// <summary>
        /// Inserts only the legend table blocks that IsExistBlock does not find and writes no
        /// counts. Returns false when no brace table was found or placed. A Pos1 of (0, 0) means no
        /// anchor yet, so a legend sitting exactly at the origin is treated as absent.
        /// </summary>
        public bool DrawLegendTable(Dictionary<string, st_BRACE_LEGEND_INFO> dicBraceLegendInfo, Dictionary<string, st_FIXTURE_LEGEND_INFO> dicFixtureLegendInfo, int nEarthQuakeJointCnt)
        {
            Point3d Pos = new Point3d(0, 0, 0);
            Point3d Pos1 = new Point3d(0, 0, 0);
            double dOffSet = 0;
            string strPreLegendTableName = "";


            for (int i = 0; i < dicBraceLegendInfo.Count; i++)
            {
                st_BRACE_LEGEND_INFO st_BraceLegend = dicBraceLegendInfo.Values.ToList()[i];
                if (!st_BraceLegend.bExist)
                {
                    continue;
                }

                string strLegendTableName = st_BraceLegend.strLegendTableName;

                // 기존에 도면상에 범례표가 있는지 체크
                if (!_myParent.IsExistBlock(_dicArea, Global.strLocation, strLegendTableName, strLegendTableName, out Pos))
                {
                    // The first missing brace table takes a user-picked point as the anchor. Each
                    // later missing table shifts by 15000 after a "종방향" table, or by 11000
                    // otherwise.
                    if (Pos1.X == 0 && Pos1.Y == 0)
                    {
                        Pos1 = _myParent.InsertBlockPickPoint(strLegendTableName, out BoundBlock2d bl, Global.dLegendScaleRate, _dicArea, Global.strLocation);
                    }
                    else
                    {
                        if (strPreLegendTableName.IndexOf("종방향") > -1)
                        {
                            dOffSet += 15000 * Global.dLegendScaleRate;
                        }
                        else
                        {
                            dOffSet += 11000 * Global.dLegendScaleRate;
                        }
                        
                        Point3d t_Pos = new Point3d(Pos1.X + dOffSet, Pos1.Y, 0);
                        _myParent.InsertBlock(strLegendTableName, t_Pos, 0, Global.dLegendScaleRate);
                    }

                    // Only inserted tables update the previous name, so tables already in the
                    // drawing do not affect the spacing.
                    strPreLegendTableName = strLegendTableName;
                }

                // 최초의 범례표 위치를 알아옴.
                if (Pos1.X == 0 && Pos1.Y == 0)
                {
                    // If nothing has been picked yet, the first table already in the drawing
                    // supplies the anchor through IsExistBlock's out value.
                    Pos1 = Pos;
                }
            }
            // 도면상에 범례가 없으면
            if (Pos1.X == 0 && Pos1.Y == 0)
            {
                // With no anchor, fixture and earthquake-joint tables are not placed; this
                // includes an empty input or one where no entry has bExist set.
                return false;
            }


            dOffSet = 0;
            for (int i = 0; i < dicFixtureLegendInfo.Count; i++)
            {
                st_FIXTURE_LEGEND_INFO st_FixtureLegend = dicFixtureLegendInfo.Values.ToList()[i];
                if (!st_FixtureLegend.bExist)
                {
                    continue;

                }

                string strLegendTableName = st_FixtureLegend.strLegendTableName;
                if (strLegendTableName.Contains("(절연)"))
                {
                    strLegendTableName = strLegendTableName.Replace("(절연)", "");
                }

                // 기존에 도면상에 범례표가 있는지 체크
                if (!_myParent.IsExistBlock(_dicArea, Global.strLocation, strLegendTableName, strLegendTableName, out Pos))
                {
                    // i counts every entry, including skipped and present ones, so only a missing
                    // table at index 0 stays at the anchor X. Each later missing table adds 8000,
                    // and all of them sit 13000 above the anchor.
                    if (i > 0)
                    {
                        dOffSet += 8000 * Global.dLegendScaleRate;
                    }

                    Pos = new Point3d(Pos1.X + dOffSet, Pos1.Y + 13000 * Global.dLegendScaleRate, 0);

                    _brace.InsertBlock(strLegendTableName, Pos, 0, Global.dLegendScaleRate);
                }
            }
            Point3d t_EarthQuakeJointPos;
            // The single earthquake-joint block is added only when joints were counted and the
            // drawing has none yet. It goes on the anchor row, 7000 to the right.
            if (nEarthQuakeJointCnt > 0 && !_myParent.IsExistBlock(_dicArea, Global.strLocation, Constants.strLayerLegendEarthQuakeJoint, Constants.strLayerLegendEarthQuakeJoint, out t_EarthQuakeJointPos))
            {
                Pos = Pos1;

                Point3d temp = new Point3d(Pos.X + 7000 * Global.dLegendScaleRate, Pos.Y, 0);
                _brace.InsertBlock(Constants.strLayerLegendEarthQuakeJoint, temp, 0, Global.dLegendScaleRate);
            }



            return true;
        }
    }
}
