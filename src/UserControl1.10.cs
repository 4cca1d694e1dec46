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
        public void ChangeBrace(string strAreaName, int nSelIdx, e_BRACE_TYPE eBraceType, bool bJoint, e_DIST_TYPE eDistType, int nBoltSize, bool bReset)
        {
            throw new NotImplementedException("B6 overloaded braces re-arranged: UserControl1.ChangeBrace");
        }

        public void GetBraceIndexInfoOfLine(string strAreaName, int nLineIdx, out int n0, out int n1, out int n2, out int n3, out int n4, out int n5)
        {
            throw new NotImplementedException("B6 overloaded braces re-arranged: UserControl1.GetBraceIndexInfoOfLine");
        }

        public void SelDrawBrace(List<string> listZoneNoH, List<string> listZoneNoV)
        {
            throw new NotImplementedException("B9 total list, influence zones redrawn: UserControl1.SelDrawBrace");
        }
    }
}
