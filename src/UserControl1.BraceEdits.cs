using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwApp = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Turns the brace nSelIdx of the area into eBraceType in place (auto re-arrangement).
        /// eDistType becomes the distance type of the line end the brace stands at: the start for
        /// the first brace of its line, the end for the last, the nearer end for a lone brace; a
        /// brace between others keeps its types. The type numbers of this and the following braces
        /// are counted again and their zone numbers cleared, as AddBrace does, its block named anew, and the braces are
        /// drawn again (bReset: layers not cleared, no regen; the caller redraws). bJoint and
        /// nBoltSize are not used here.
        /// </summary>
        public void ChangeBrace(string strAreaName, int nSelIdx, e_BRACE_TYPE eBraceType, bool bJoint, e_DIST_TYPE eDistType, int nBoltSize, bool bReset)
        {
            List<st_BRACE_SET_INFO> listBrace;
            if (!_brace.DicTotBrace.TryGetValue(strAreaName, out listBrace) || nSelIdx < 0 || nSelIdx >= listBrace.Count) return;

            st_BRACE_SET_INFO stSel = listBrace[nSelIdx];
            stSel.eBraceType = eBraceType;
            bool bFirst = nSelIdx == 0 || listBrace[nSelIdx - 1].nLineIdx != stSel.nLineIdx;
            bool bLast = nSelIdx == listBrace.Count - 1 || listBrace[nSelIdx + 1].nLineIdx != stSel.nLineIdx;
            if (bFirst && (!bLast || stSel.dFrontDist <= stSel.dBackDist))
                stSel.eStartDistType = eDistType;
            else if (bLast)
                stSel.eEndDistType = eDistType;
            // The block name follows the type, from the brace's unit line as Brace.MoveBrace names it.
            List<st_UNIT_LINE> listUnit;
            if (_brace.DicTotUnitLine.TryGetValue(strAreaName, out listUnit) && stSel.nUnitLineIdx >= 0 && stSel.nUnitLineIdx < listUnit.Count)
                stSel.strBraceName = _brace.GetBraceDir(listUnit[stSel.nUnitLineIdx].strLayer, eBraceType, listUnit[stSel.nUnitLineIdx].line.Angle, out stSel.dBraceAngle, out stSel.strCaliber);
            // Valve braces are four-way braces 600 from the valve (Brace.AddBrace).
            stSel.bValveBrace = stSel.bValveBrace && stSel.eStartDistType == e_DIST_TYPE.dt600 && eBraceType == e_BRACE_TYPE.FourWayBrace;
            listBrace[nSelIdx] = stSel;

            int nHor = 0, nVer = 0, nFour = 0;
            for (int i = 0; i < listBrace.Count; i++)
            {
                st_BRACE_SET_INFO st = listBrace[i];
                bool bFour = st.eBraceType == e_BRACE_TYPE.FourWayBrace;
                if (i >= nSelIdx && !st.bBranchBrace)
                {
                    st.nIdx = i;
                    if (bFour || st.eBraceType == e_BRACE_TYPE.HorizontalBrace) st.nHorBraceIdx = nHor;
                    if (bFour || st.eBraceType == e_BRACE_TYPE.VerticalBrace) st.nVerBraceIdx = nVer;
                    if (bFour) st.nFourBraceIdx = nFour;
                    st.nHorLastNo = 0;
                    st.nVerLastNo = 0;
                    st.stInfluZoneInfo = new st_INFLU_ZONE_INFO();
                    listBrace[i] = st;
                }
                if (bFour || st.eBraceType == e_BRACE_TYPE.HorizontalBrace) nHor++;
                if (bFour || st.eBraceType == e_BRACE_TYPE.VerticalBrace) nVer++;
                if (bFour) nFour++;
            }

            if (!bReset) _brace.LayerClearRelatedBrace(_dicArea, strAreaName, true);
            _brace.DrawBrace(bReset, false);
            if (!bReset) ZwApp.DocumentManager.MdiActiveDocument?.Editor.Regen();
        }

        /// <summary>
        /// Brace index ranges of one line (AddBraceHorVer): n0/n1 the line's first and last brace,
        /// n2 the number of braces of the first kind (horizontal and four-way) at its start, then the
        /// following vertical group: n3 its first index (where a vertical brace goes when there is
        /// none), n4 its last, n5 its count.
        /// </summary>
        public void GetBraceIndexInfoOfLine(string strAreaName, int nLineIdx, out int n0, out int n1, out int n2, out int n3, out int n4, out int n5)
        {
            n0 = n1 = n3 = n4 = -1;
            n2 = n5 = 0;
            List<st_LINE_INFO> listLine;
            List<st_BRACE_SET_INFO> listBrace;
            if (!_brace.DicTotLineInfo.TryGetValue(strAreaName, out listLine) || !_brace.DicTotBrace.TryGetValue(strAreaName, out listBrace)
                || nLineIdx < 0 || nLineIdx >= listLine.Count) return;

            st_LINE_INFO stLine = listLine[nLineIdx];
            n0 = stLine.nBraceStartIdx;
            n1 = stLine.nRealBraceCnt > 0 ? stLine.nBraceEndIdx : n0 - 1;
            int i = n0;
            while (i >= 0 && i <= n1 && i < listBrace.Count && listBrace[i].eBraceType != e_BRACE_TYPE.VerticalBrace) i++;
            n2 = i - n0;
            n3 = i;
            while (i >= 0 && i <= n1 && i < listBrace.Count && listBrace[i].eBraceType == e_BRACE_TYPE.VerticalBrace) i++;
            n5 = i - n3;
            n4 = i - 1;
        }

        /// <summary>
        /// Draws the braces of the current area again with only the given influence zones (their
        /// numbers before the total list renumbered them from 001) numbered. The lists are
        /// emptied afterwards, so later drawings show every zone again.
        /// </summary>
        public void SelDrawBrace(List<string> listZoneNoH, List<string> listZoneNoV)
        {
            _brace.ListHorInfluZoneNumber = listZoneNoH;
            _brace.ListVerInfluZoneNumber = listZoneNoV;
            try
            {
                _brace.LayerClearRelatedBrace(_dicArea, Global.strLocation, true);
                _brace.DrawBrace(false);
            }
            finally
            {
                _brace.ListHorInfluZoneNumber = new List<string>();
                _brace.ListVerInfluZoneNumber = new List<string>();
            }
            ZwApp.DocumentManager.MdiActiveDocument?.Editor.Regen();
        }
    }
}
