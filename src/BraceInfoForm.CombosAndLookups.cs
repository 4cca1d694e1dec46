/*
 * Drives the brace information form's linked combo boxes and read-only result fields. Choosing a
 * brace type, caliber, install angle, support fixture, anchor or fire pipe refills the lists that
 * depend on it and recomputes values such as authorization number, rated load, slenderness ratio,
 * allowable load, anchor combined load and maximum horizontal allowable load. Values come from
 * in-code switch tables (GetSlenderRatio) or from dictionaries keyed by underscore-joined
 * selections (_dicCombinLoad, _dicPipeMaxAllowLoad). Click handlers save the current brace type,
 * caliber, fixture length and fire pipe choices into fields before a dropdown changes, so the
 * change handlers can warn and put the previous type back when the refilled list cannot restore
 * the saved caliber. The apply button runs the checked rows of the horizontal and vertical brace
 * lists through ApplyData and shows how many were rejected.
 */
using System;
using System.Windows.Forms;

namespace Elletro
{
    public partial class BraceInfoForm : Form
    {
        /// <summary>
        /// Looks up a support fixture's slenderness ratio, returned, and its allowable load, given
        /// through the out parameter, both as strings. The nested table is keyed by fixture type,
        /// then length text, then install-angle index 0 to 3. An empty length, an unknown type or
        /// an unknown length leaves both "". An index outside 0 to 3, such as -1 when no angle is
        /// selected, still sets the ratio but leaves the load "". Example: "M12 전산볼트", "150", index
        /// 2 gives "57" and load "22810".
        /// </summary>
        private string GetSlenderRatio(string strSupportFixtureType, string strSupportFixtureLength, int nInstAngIdx, out string strAllowLoad)
        {
            string strSlenderRatio = "";
            // The out parameter must be assigned on every path, including the early return just
            // below.
            strAllowLoad = "";

            // No length chosen yet, so both results stay empty.
            if (strSupportFixtureLength == "")
                return strSlenderRatio;

            // Matching is exact string comparison, so a length text carrying spaces or a unit
            // suffix falls to default and yields empty results.
            switch (strSupportFixtureType)
            {
                case "M12 전산볼트":
                    switch (strSupportFixtureLength)
                    {
                        case "100":
                            strSlenderRatio = "38";
                            // Each length row holds four loads picked by the install-angle combo's
                            // SelectedIndex. In every row of this table, the load rises from index
                            // 0 to index 3.
                            if (nInstAngIdx == 0)
                                strAllowLoad = "17380";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "24570";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "30100";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "34750";
                            break;
                        case "120":
                            strSlenderRatio = "50";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "20080";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "28390";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "34770";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "40150";
                            break;
                        case "150":
                            strSlenderRatio = "57";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "13170";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "18630";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "22810";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "26340";
                            break;
                        case "200":
                            strSlenderRatio = "76";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "12610";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "17830";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "21830";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "25210";
                            break;
                        case "240":
                            strSlenderRatio = "100";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "5860";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "8290";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "10150";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "11720";
                            break;
                        case "300":
                            strSlenderRatio = "113";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "5600";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "7920";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "9700";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "11200";
                            break;
                        case "360":
                            strSlenderRatio = "150";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2610";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "3680";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "4510";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "5210";
                            break;
                        case "400":
                            strSlenderRatio = "152";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2060";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "2920";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "3570";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "4120";
                            break;
                        case "500":
                            strSlenderRatio = "189";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2020";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "2850";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "3490";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "4030";
                            break;
                        default: break;
                    }
                    break;
                // The 20A fixture has the longest list of lengths, plus one entry that takes no
                // numeric length at all.
                case "KS D 3562 #40 20A":
                    switch (strSupportFixtureLength)
                    {
                        case "200":
                            strSlenderRatio = "24";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "15670";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "22160";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "27130";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "31330";
                            break;
                        case "300":
                            strSlenderRatio = "35";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "15090";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "21340";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "26140";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "30180";
                            break;
                        case "440":
                            strSlenderRatio = "50";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "21840";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "30890";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "37830";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "43690";
                            break;
                        case "500":
                            strSlenderRatio = "58";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "21030";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "29740";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "36420";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "42060";
                            break;
                        case "800":
                            strSlenderRatio = "93";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "10820";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "15300";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "18740";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "21640";
                            break;
                        case "870":
                            strSlenderRatio = "100";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "14930";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "21120";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "25870";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "29890";
                            break;
                        case "1000":
                            strSlenderRatio = "116";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "12670";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "17920";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "21950";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "25350";
                            break;
                        case "1200":
                            strSlenderRatio = "139";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "6200";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "8760";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "10730";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "12390";
                            break;
                        case "1300":
                            strSlenderRatio = "150";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "8010";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "11330";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "13870";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "16020";
                            break;
                        case "1500":
                            strSlenderRatio = "173";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "6020";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "8510";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "10420";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "12030";
                            break;
                        case "1730":
                            strSlenderRatio = "200";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "4520";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "6400";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "7830";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "9050";
                            break;
                        case "2000":
                            strSlenderRatio = "231";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "3380";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "4790";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "5860";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "6770";
                            break;
                        case "2170":
                            strSlenderRatio = "250";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2870";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "4070";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "4980";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "5750";
                            break;
                        case "2200":
                            strSlenderRatio = "255";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "1840";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "2600";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "3190";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "3680";
                            break;
                        case "2500":
                            strSlenderRatio = "289";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2170";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "3060";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "3750";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "4330";
                            break;
                        case "2595":
                            strSlenderRatio = "300";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "1330";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "1880";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "2300";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "2660";
                            break;
                        case "2600":
                            strSlenderRatio = "300";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2000";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "2830";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "3470";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "4000";
                            break;
                        // This entry takes no numeric length. Both outputs become "해당 없음" whatever
                        // the angle index, and that text goes straight into the text boxes.
                        case "양방향":
                            strSlenderRatio = "해당 없음";
                            strAllowLoad = "해당 없음";
                            break;
                        default: break;
                    }
                    break;
                // The 25A fixture lists only five lengths, starting at 1000, so any shorter length
                // falls to default and yields empty results.
                case "KS D 3562 #40 25A":
                    switch (strSupportFixtureLength)
                    {
                        case "1000":
                            strSlenderRatio = "100";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "13960";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "19750";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "24190";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "27930";
                            break;

                        case "1500":
                            strSlenderRatio = "138";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "7850";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "11110";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "13600";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "15710";
                            break;
                        case "2000":
                            strSlenderRatio = "184";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "4420";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "6250";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "7650";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "8840";
                            break;
                        case "2500":
                            strSlenderRatio = "230";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "2830";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "4000";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "4900";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "5660";
                            break;
                        case "3265":
                            strSlenderRatio = "300";
                            if (nInstAngIdx == 0)
                                strAllowLoad = "1960";
                            else if (nInstAngIdx == 1)
                                strAllowLoad = "2780";
                            else if (nInstAngIdx == 2)
                                strAllowLoad = "3400";
                            else if (nInstAngIdx == 3)
                                strAllowLoad = "3930";
                            break;
                        default: break;
                    }
                    break;
                default: break;
            }

            // Callers write this value to txt_slenderRatio and the out value to txt_allowLoad.
            return strSlenderRatio;
        }

        /// <summary>
        /// Recomputes the authorization number and rated load boxes from the brace type, caliber
        /// and install-angle index. GetAuthNumber returns the number and hands back the load
        /// through its out parameter.
        /// </summary>
        private void SetAuthNumberAndRatedLoad()
        {
            string strBraceType = cmb_braceType.Text;
            string strBraceCaliber = cmb_braceCaliber.Text;
            // With no caliber chosen, the two boxes keep their previous contents rather than being
            // cleared.
            if (strBraceCaliber == "")
                return;

            // SelectedIndex is -1 when no angle is selected, and it is passed on unchanged.
            int nInstAngIdx = cmb_instAngle.SelectedIndex;
            string strRatedLoad = "";
            string strAuthNumber = GetAuthNumber(strBraceType, strBraceCaliber, nInstAngIdx, out strRatedLoad);

            txt_authNumber.Text = strAuthNumber;
            txt_ratedLoad.Text = strRatedLoad;
        }

        /// <summary>
        /// Refills the caliber list for a brace type, then tries to restore the caliber saved in
        /// _strCurSelBraceCaliber by cmb_braceType_Click. Clearing first keeps sizes from the
        /// previous type out of the list.
        /// </summary>
        private void SetBraceCaliberItem(string strBraceType)
        {
            cmb_braceCaliber.Items.Clear();

            // A type not listed here leaves the caliber list empty.
            switch (strBraceType)
            {
                case "ZoneVer_S":
                    cmb_braceCaliber.Items.Add("40A");
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    break;
                case "ZoneVer_S4":
                    cmb_braceCaliber.Items.Add("40A");
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    break;
                case "ZoneVer_SP":
                    cmb_braceCaliber.Items.Add("40A");
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    break;
                // ZoneVer_VS starts at 50A, so a saved 40A caliber cannot be restored for it.
                case "ZoneVer_VS":
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    break;
                // ZoneVer_L has the widest range, 25A to 300A.
                case "ZoneVer_L":
                    cmb_braceCaliber.Items.Add("25A");
                    cmb_braceCaliber.Items.Add("32A");
                    cmb_braceCaliber.Items.Add("40A");
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    cmb_braceCaliber.Items.Add("125A");
                    cmb_braceCaliber.Items.Add("150A");
                    cmb_braceCaliber.Items.Add("200A");
                    cmb_braceCaliber.Items.Add("250A");
                    cmb_braceCaliber.Items.Add("300A");
                    break;
                case "ZoneVer_L4":
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    cmb_braceCaliber.Items.Add("125A");
                    cmb_braceCaliber.Items.Add("150A");
                    cmb_braceCaliber.Items.Add("200A");
                    break;
                case "ZoneVer_VL":
                    cmb_braceCaliber.Items.Add("50A");
                    cmb_braceCaliber.Items.Add("65A");
                    cmb_braceCaliber.Items.Add("80A");
                    cmb_braceCaliber.Items.Add("100A");
                    cmb_braceCaliber.Items.Add("125A");
                    cmb_braceCaliber.Items.Add("150A");
                    cmb_braceCaliber.Items.Add("200A");
                    break;
            }

            // cmb_braceType_SelectedIndexChanged reads cmb_braceCaliber.Text right after this call
            // and treats "" as a caliber that does not fit the new type.
            cmb_braceCaliber.Text = _strCurSelBraceCaliber;
        }

        /// <summary>
        /// Switches the anchor section between two modes based on the mounting-structure text.
        /// "콘크리트" offers four anchor makers and labels the fields for anchor bolts. Any other value
        /// offers only "ZoneVer-HB" and labels the fields for the adapter.
        /// </summary>
        private void SetAnchorTypeItem(string strAnchorInstStruct)
        {
            cmb_anchorType.Items.Clear();

            if (strAnchorInstStruct == "콘크리트")
            {
                cmb_anchorType.Items.Add("MKT");
                cmb_anchorType.Items.Add("FISHER");
                cmb_anchorType.Items.Add("HILTI");
                cmb_anchorType.Items.Add("메이크순");
                lbl_anchorType.Text = "앵커 제조사";
                lbl_anchorStandard.Text = "앵커 규격(근입깊이)";
                lbl_combinLoad.Text = "앵커볼트 허용하중[N]";
            }
            else
            {
                cmb_anchorType.Items.Add("ZoneVer-HB");
                lbl_anchorType.Text = "건부 어댑터";
                lbl_anchorStandard.Text = "건부 어댑터 규격";
                lbl_combinLoad.Text = "건부 어탭터 하중[N]";
            }

            // Setting index 0 after Clear changes the index from -1 and raises
            // cmb_anchorType_SelectedIndexChanged, which in turn refills the standard and
            // install-type lists.
            if (cmb_anchorType.Items.Count > 0)
                cmb_anchorType.SelectedIndex = 0;
        }

        /// <summary>
        /// Refills the anchor standard and install-type lists. It compares the selected anchor type
        /// index against e_AnchorType values, then selects the first entry of each list that is not
        /// empty. An index matching none of the cases leaves both lists empty.
        /// </summary>
        private void SetAnchorStandardItem()
        {
            cmb_anchorStandard.Items.Clear();
            cmb_anchorInstType.Items.Clear();

            switch (cmb_anchorType.SelectedIndex)
            {
                case (int)e_AnchorType.MKT:
                case (int)e_AnchorType.FISHER:
                case (int)e_AnchorType.HILTI:
                    // Inside these cases the shown text is checked as well. "ZoneVer-HB" takes its
                    // standards from _strAnchorStandardData3, and any other text uses
                    // _strAnchorStandardData1.
                    if (cmb_anchorType.Text == "ZoneVer-HB")
                    {
                        foreach (string strAnchorData in _strAnchorStandardData3)
                        {
                            cmb_anchorStandard.Items.Add(strAnchorData);
                        }
                    }
                    else
                    {
                        foreach (string strAnchorData in _strAnchorStandardData1)
                        {
                            cmb_anchorStandard.Items.Add(strAnchorData);
                        }
                    }

                    // These cases offer four install types. The chosen text becomes part of the
                    // combined-load dictionary key.
                    cmb_anchorInstType.Items.Add("천정형");
                    cmb_anchorInstType.Items.Add("벽면형");
                    cmb_anchorInstType.Items.Add("측면형");
                    cmb_anchorInstType.Items.Add("바닥면형");
                    break;
                // This maker takes only the first two entries of _strAnchorStandardData2 and
                // offers two install types, so that array needs at least two items.
                case (int)e_AnchorType.MAKESUN:
                    cmb_anchorStandard.Items.Add(_strAnchorStandardData2[0]);
                    cmb_anchorStandard.Items.Add(_strAnchorStandardData2[1]);
                    cmb_anchorInstType.Items.Add("천정형");
                    cmb_anchorInstType.Items.Add("벽면형");
                    break;
            }

            // Each selection here raises its own change handler, and both handlers recompute
            // txt_combinLoad. The install type is selected last, so its recompute is the one left
            // showing.
            if (cmb_anchorStandard.Items.Count > 0)
                cmb_anchorStandard.SelectedIndex = 0;

            if (cmb_anchorInstType.Items.Count > 0)
                cmb_anchorInstType.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the anchor's combined allowable load as text. For "콘크리트" it builds a key from
        /// type, standard, install type, angle index and an S or L suffix, then reads
        /// _dicCombinLoad. For any other structure it takes the value from the standard text
        /// itself. A missing input, an angle index below 0 or a key not in the dictionary gives "".
        /// </summary>
        private string GetAnchorCombinLoad(string strBraceType, string strAnchorInstStruct, string strAnchorType, string strAnchorStandard, string strAnchorInstType, int nInstAngleIdx)
        {
            string strCombinLoad = "";

            // Brace types ZoneVer_S, ZoneVer_S4, ZoneVer_SP and ZoneVer_VS use the "S" suffix.
            // Every other type, including an empty one, uses "L".
            string strKey = "L";
            if (strBraceType == "ZoneVer_S" || strBraceType == "ZoneVer_S4" || strBraceType == "ZoneVer_SP" || strBraceType == "ZoneVer_VS")
                strKey = "S";

            if (strAnchorInstStruct == "콘크리트")
            {
                if (strAnchorType == "" || strAnchorStandard == "" || strAnchorInstType == "" || nInstAngleIdx < 0)
                    return strCombinLoad;

                // Example: anchor MKT, standard std, install type 천정형, angle index 1 and brace
                // ZoneVer_S give the key "MKT_std_천정형_1_S".
                string strKeyPath = (strAnchorType + "_" + strAnchorStandard + "_" + strAnchorInstType + "_" + nInstAngleIdx.ToString()) + "_" + strKey;
                if (_dicCombinLoad.ContainsKey(strKeyPath))
                    strCombinLoad = _dicCombinLoad[strKeyPath];
            }
            else
            {
                // The load is carried in the standard text after the "ZV-HB_" marker. Replace
                // strips every occurrence of the marker. A standard without the marker yields "".
                if (strAnchorStandard.IndexOf("ZV-HB_") > -1)
                    strCombinLoad = strAnchorStandard.Replace("ZV-HB_", "");
            }

            return strCombinLoad;
        }

        /// <summary>
        /// Looks up the maximum horizontal allowable load by joining pipe type, caliber and
        /// horizontal brace distance with underscores, for example "CPVC_50A_8". A key absent from
        /// _dicPipeMaxAllowLoad, including one built from an empty part, gives "".
        /// </summary>
        private string GetMaxHorAllowLoad(string strFirePipeType, string strFirePipeCaliber, string strHorBraceDist)
        {
            string strMaxHorAllowLoad = "";

            string strKeyPath = (strFirePipeType + "_" + strFirePipeCaliber + "_" + strHorBraceDist);
            if (_dicPipeMaxAllowLoad.ContainsKey(strKeyPath))
                strMaxHorAllowLoad = _dicPipeMaxAllowLoad[strKeyPath];

            return strMaxHorAllowLoad;
        }

        /// <summary>
        /// Refills the fire pipe caliber list. "CPVC" gets 25A to 80A, and any other pipe type gets
        /// 25A to 300A. The texts must match the caliber part of the _dicPipeMaxAllowLoad keys.
        /// </summary>
        private void SetFirePipeCaliberItem()
        {
            cmb_firePipeCaliber.Items.Clear();

            if (cmb_firePipeType.Text == "CPVC")
            {
                cmb_firePipeCaliber.Items.Add("25A");
                cmb_firePipeCaliber.Items.Add("32A");
                cmb_firePipeCaliber.Items.Add("40A");
                cmb_firePipeCaliber.Items.Add("50A");
                cmb_firePipeCaliber.Items.Add("65A");
                cmb_firePipeCaliber.Items.Add("80A");
            }
            else
            {
                cmb_firePipeCaliber.Items.Add("25A");
                cmb_firePipeCaliber.Items.Add("32A");
                cmb_firePipeCaliber.Items.Add("40A");
                cmb_firePipeCaliber.Items.Add("50A");
                cmb_firePipeCaliber.Items.Add("65A");
                cmb_firePipeCaliber.Items.Add("80A");
                cmb_firePipeCaliber.Items.Add("100A");
                cmb_firePipeCaliber.Items.Add("125A");
                cmb_firePipeCaliber.Items.Add("150A");
                cmb_firePipeCaliber.Items.Add("200A");
                cmb_firePipeCaliber.Items.Add("250A");
                cmb_firePipeCaliber.Items.Add("300A");
            }

            if (cmb_firePipeCaliber.Items.Count > 1)
                cmb_firePipeCaliber.SelectedIndex = 0;
            else
                cmb_firePipeCaliber.Text = _strFirePipeCaliber;
        }

        /// <summary>
        /// Fills the fixed horizontal brace distance choices. These texts become the last part of
        /// the key in GetMaxHorAllowLoad, so they must match the dictionary keys exactly. No item
        /// is selected here.
        /// </summary>
        private void SetHorBraceDistItem()
        {
            cmb_horBraceDist.Items.Clear();
            cmb_horBraceDist.Items.Add("6");
            cmb_horBraceDist.Items.Add("8");
            cmb_horBraceDist.Items.Add("9");
            cmb_horBraceDist.Items.Add("11");
            cmb_horBraceDist.Items.Add("12");
        }

        /// <summary>
        /// Refills calibers for the newly chosen brace type. When the click handler saved a caliber
        /// and the refill cannot restore it, it warns and puts back the type saved in
        /// _strPrevBraceType. Dependent values are recomputed only when a caliber had been saved.
        /// </summary>
        private void cmb_braceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strBraceType = cmb_braceType.Text;
            SetBraceCaliberItem(strBraceType);
            
            if(_strCurSelBraceCaliber != "")
            {
                if(cmb_braceCaliber.Text == "")
                {
                    MessageBox.Show("관경에 맞는 버팀대가 아닙니다. 다른 버팀대를 선택하세요!", Constants.strProgramName);
                    // Restoring the type by Text depends on _strPrevBraceType having been filled
                    // by cmb_braceType_Click before the change.
                    cmb_braceType.Text = _strPrevBraceType;
                }

                // Runs even after the warning, so the fields match whatever type and caliber are
                // current once the restore has happened.
                SetAuthNumberAndRatedLoad();
                
                SetSupportFixtureType();
            }
        }

        /// <summary>
        /// The caliber feeds both the auth-number lookup and the fixture choices, so both are
        /// refreshed.
        /// </summary>
        private void cmb_braceCaliber_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAuthNumberAndRatedLoad();

            SetSupportFixtureType();
        }

        /// <summary>
        /// The install angle is part of the auth-number lookup and the combined-load key, so both
        /// are recomputed from the current selections.
        /// </summary>
        private void cmb_instAngle_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAuthNumberAndRatedLoad();

            txt_combinLoad.Text = GetAnchorCombinLoad(cmb_braceType.Text, cmb_anchorInstStruct.Text, cmb_anchorType.Text, 
                cmb_anchorStandard.Text, cmb_anchorInstType.Text, cmb_instAngle.SelectedIndex);
        }

        /// <summary>
        /// Refills the length list for the new fixture type before cmb_supportFixtureLength.Text is
        /// read, so the ratio and load use whatever length is left after that refill.
        /// </summary>
        private void cmb_supportFixtureType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSupportFixtureLength(cmb_supportFixtureType.SelectedIndex);

            string strAllowLoad = "";
            txt_slenderRatio.Text = GetSlenderRatio(cmb_supportFixtureType.Text, cmb_supportFixtureLength.Text, cmb_instAngle.SelectedIndex, out strAllowLoad);
            txt_allowLoad.Text = strAllowLoad;
        }

        /// <summary>
        /// Recomputes the ratio and load with the current type and angle index. An empty length
        /// text clears both boxes through GetSlenderRatio's early return.
        /// </summary>
        private void cmb_supportFixtureLength_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strAllowLoad = "";
            int nInstAngleIdx = cmb_instAngle.SelectedIndex;
            txt_slenderRatio.Text = GetSlenderRatio(cmb_supportFixtureType.Text, cmb_supportFixtureLength.Text, nInstAngleIdx, out strAllowLoad);
            txt_allowLoad.Text = strAllowLoad;
        }

        /// <summary>
        /// A click on the column 0 header toggles check marks. With more than one row selected, the
        /// selected rows take the opposite of the first selected row's state. Otherwise every row
        /// is checked if none was checked, or unchecked if any was, and the list is sorted
        /// ascending by column 0. A click on column 6 flips that column's sort between ascending
        /// and descending. Clicks on other columns do nothing.
        /// </summary>
        private void listView_horBrace_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0)
            {
                if (listView_horBrace.SelectedItems.Count > 1)
                {

                    ListView.SelectedListViewItemCollection selectedItems = listView_horBrace.SelectedItems;
                    // The first selected row decides the direction, so a mixed selection ends up
                    // all checked or all unchecked.
                    bool isNone = selectedItems[0].Checked;

                    foreach (ListViewItem info in selectedItems)
                    {
                        info.Checked = !isNone;
                    }
                }
                else
                {
                    // One checked row anywhere is enough to make this click uncheck every row.
                    bool bIsChecked = (listView_horBrace.CheckedItems.Count > 0) ? true : false;

                    for (int i = 0; i < listView_horBrace.Items.Count; i++)
                    {
                        listView_horBrace.Items[i].Checked = !bIsChecked;
                    }

                    listView_horBrace.Sorting = SortOrder.Ascending;

                    // A fresh Sorter is installed, given the order and column, and then Sort is
                    // called so the new settings are applied.
                    listView_horBrace.ListViewItemSorter = new Sorter();
                    Sorter s = ((Sorter)listView_horBrace.ListViewItemSorter);

                    s.order = listView_horBrace.Sorting;
                    s.nColumn = e.Column;

                    listView_horBrace.Sort();
                }


            }
            else if (e.Column == 6)
            {
                {
                    // Toggling from the current Sorting means the first column 6 click after a
                    // column 0 sort sorts descending.
                    listView_horBrace.Sorting = (listView_horBrace.Sorting == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;

                    listView_horBrace.ListViewItemSorter = new Sorter();
                    Sorter s = ((Sorter)listView_horBrace.ListViewItemSorter);

                    s.order = listView_horBrace.Sorting;
                    s.nColumn = e.Column;

                    listView_horBrace.Sort();
                }
            }
        }

        /// <summary>
        /// Asks whether brace kinds should change too, then applies the settings to each checked
        /// row of the horizontal list and then of the vertical list. Rows where ApplyData returns
        /// false are counted, and each count is shown in its own label. Unchecked rows are skipped
        /// and not counted.
        /// </summary>
        private void btn_apply_Click(object sender, EventArgs e)
        {
            bool bCheckKind = false;
            DialogResult result = MessageBox.Show("버팀대 종류도 변경 하시겠습니까?", Constants.strProgramName, MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
                bCheckKind = true;

            int nCantUseCnt = 0;
            for (int i = 0; i < listView_horBrace.Items.Count; i++)
            {
                if (listView_horBrace.Items[i].Checked)
                {
                    // The row index is passed together with the list kind, so ApplyData must read
                    // the same row order that the ListView shows.
                    bool bResult = ApplyData(e_BRACE_TYPE.HorizontalBrace, i, bCheckKind);
                    
                    if (!bResult)
                        nCantUseCnt++;
                }
            }

            lbl_horCantUseCnt.Text = "사용 불가: " + nCantUseCnt.ToString();

            // Reset so the vertical count is kept apart from the horizontal one.
            nCantUseCnt = 0;
            for (int i = 0; i < listView_verBrace.Items.Count; i++)
            {
                if (listView_verBrace.Items[i].Checked)
                {
                    bool bResult = ApplyData(e_BRACE_TYPE.VerticalBrace, i, bCheckKind);

                    if (!bResult)
                        nCantUseCnt++;
                }
            }

            lbl_verCantUseCnt.Text = "사용 불가: " + nCantUseCnt.ToString();
        }

        /// <summary>
        /// After refilling the calibers, warns and restores the saved pipe type when
        /// cmb_firePipeType_Click saved a caliber and the caliber box ends up empty.
        /// </summary>
        private void cmb_firePipeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetFirePipeCaliberItem();

            if (_strFirePipeCaliber != "")
            {
                if (cmb_firePipeCaliber.Text == "")
                {
                    MessageBox.Show("관경에 맞지않는 소화배관 입니다. 다른 배관을 선택하세요!", Constants.strProgramName);
                    cmb_firePipeType.Text = _strFirePipeType;
                }
            }
        }

        /// <summary>
        /// Opening the brace type dropdown saves the current type, caliber and fixture length. The
        /// change handler then restores the type, or reapplies the caliber, from these fields.
        /// </summary>
        private void cmb_braceType_Click(object sender, EventArgs e)
        {
            _strPrevBraceType = cmb_braceType.Text;
            _strCurSelBraceCaliber = cmb_braceCaliber.Text;
            _strSupportFixtureLength = cmb_supportFixtureLength.Text;
        }

        /// <summary>
        /// First link of the anchor chain: the structure refills the anchor types, the types refill
        /// the standards and install types, and those changes recompute the combined load.
        /// </summary>
        private void cmb_anchorInstStruct_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAnchorTypeItem(cmb_anchorInstStruct.Text);
        }

        private void cmb_anchorType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetAnchorStandardItem();
        }

        /// <summary>
        /// The standard is part of the lookup key, and for a non-concrete structure it also holds
        /// the load value, so any change recomputes txt_combinLoad.
        /// </summary>
        private void cmb_anchorStandard_SelectedIndexChanged(object sender, EventArgs e)
        {
            txt_combinLoad.Text = GetAnchorCombinLoad(cmb_braceType.Text, cmb_anchorInstStruct.Text, cmb_anchorType.Text, 
                cmb_anchorStandard.Text, cmb_anchorInstType.Text, cmb_instAngle.SelectedIndex);
        }

        /// <summary>
        /// The install type is part of the concrete lookup key, so a change recomputes
        /// txt_combinLoad with all current selections.
        /// </summary>
        private void cmb_anchorInstType_SelectedIndexChanged(object sender, EventArgs e)
        {
            txt_combinLoad.Text = GetAnchorCombinLoad(cmb_braceType.Text, cmb_anchorInstStruct.Text, cmb_anchorType.Text, 
                cmb_anchorStandard.Text, cmb_anchorInstType.Text, cmb_instAngle.SelectedIndex);
        }

        /// <summary>
        /// Saves the current fixture length into _strSupportFixtureLength before the fixture type,
        /// and with it the length list, changes.
        /// </summary>
        private void cmb_supportFixtureType_Click(object sender, EventArgs e)
        {
            _strSupportFixtureLength = cmb_supportFixtureLength.Text;
        }

        /// <summary>
        /// These saved values let cmb_firePipeType_SelectedIndexChanged decide whether to warn and
        /// which pipe type to put back.
        /// </summary>
        private void cmb_firePipeType_Click(object sender, EventArgs e)
        {
            _strFirePipeType = cmb_firePipeType.Text;
            _strFirePipeCaliber = cmb_firePipeCaliber.Text;
        }

        /// <summary>
        /// Only a distance change recomputes txt_maxAllowLoad. The pipe type and caliber are read
        /// as they currently stand.
        /// </summary>
        private void cmb_horBraceDist_SelectedIndexChanged(object sender, EventArgs e)
        {
            txt_maxAllowLoad.Text = GetMaxHorAllowLoad(cmb_firePipeType.Text, cmb_firePipeCaliber.Text, cmb_horBraceDist.Text);
        }
    }
}
