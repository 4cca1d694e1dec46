/*
 * Holds the drawing-derived data for one Brace instance: eight symbol tables keyed by int, header
 * and line-type lookups, and eight per-location collections keyed by a location string. The
 * per-location collections are exposed through properties that return the live dictionaries.
 * ClearBraceData empties only those eight per-location collections. The two count methods read
 * from them and treat an unknown location as zero. The constructor sets the parent control before
 * calling Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;

namespace Elletro
{
    internal partial class Brace
    {
        /// <summary>
        /// Assigned in the constructor before Init runs, so Init can already use it.
        /// </summary>
        private UserControl1 _parent;

        /// <summary>
        /// The eight symbol tables each map an int key to an st_SYMBOL, and ClearBraceData never
        /// touches them, so their contents survive a reset.
        /// </summary>
        private Dictionary<int, st_SYMBOL> _dicValveSymbol = new Dictionary<int, st_SYMBOL>();//밸브 기계실  02-40 
        private Dictionary<int, st_SYMBOL> _dicExceptSymbol = new Dictionary<int, st_SYMBOL>();//밸브 욕실 02-50
        private Dictionary<int, st_SYMBOL> _dicConnectSymbol = new Dictionary<int, st_SYMBOL>();// 연결부속 01-10
        private Dictionary<int, st_SYMBOL> _dicTF1Symbol = new Dictionary<int, st_SYMBOL>();//T부속 기계실 02-10
        private Dictionary<int, st_SYMBOL> _dicTF2Symbol = new Dictionary<int, st_SYMBOL>();//T부속 욕실 02-20
        private Dictionary<int, st_SYMBOL> _dicBFSymbol = new Dictionary<int, st_SYMBOL>();//분기부속 01-80
        private Dictionary<int, st_SYMBOL> _dicEndSymbol = new Dictionary<int, st_SYMBOL>();// 말단부속 01-90
        private Dictionary<int, st_SYMBOL> _dicJointSymbol = new Dictionary<int, st_SYMBOL>();// 기계실 조인트 01-20

        /// <summary>
        /// Neither the header lookup nor the line-type offset table is emptied by ClearBraceData.
        /// </summary>
        private Dictionary<string, st_HEADER_INFO> _dicHeaderInfo = new Dictionary<string, st_HEADER_INFO>();
        private Dictionary<string, int> _dicLineTypeTableIdx = new Dictionary<string, int>();// 테이블 찾아올 때 인덱스 옵셋

        /// <summary>
        /// These two int-to-length maps sit outside the per-location data and are also left intact
        /// by ClearBraceData.
        /// </summary>
        private Dictionary<int, double> _dicBranchLineLength1 = new Dictionary<int, double>();
        private Dictionary<int, double> _dicBranchLineLength2 = new Dictionary<int, double>();

        /// <summary>
        /// The eight per-location collections below are keyed by the same location string that
        /// GetBranchFixtureCount and GetEarthQuakeJointCount receive, and they are exactly the set
        /// ClearBraceData empties.
        /// </summary>
        private Dictionary<string, List<st_BRACE_SET_INFO>> _dicTotBrace = new Dictionary<string, List<st_BRACE_SET_INFO>>();
        private Dictionary<string, List<st_LINE_INFO>> _dicTotLineInfo = new Dictionary<string, List<st_LINE_INFO>>();
        private Dictionary<string, List<st_UNIT_LINE>> _dicTotUnitLine = new Dictionary<string, List<st_UNIT_LINE>>();
        private Dictionary<string, List<st_SYSTEMATIC_LINE_INFO>> _dicTotSystematicLineInfo = new Dictionary<string, List<st_SYSTEMATIC_LINE_INFO>>();
        private Dictionary<string, List<st_EARTHQUAKE_JOINT_INFO>> _dicTotEarthQuakeJoint = new Dictionary<string, List<st_EARTHQUAKE_JOINT_INFO>>();

        private Dictionary<string, List<st_BRANCH_FIXTURE_INFO>> _dicTotBranchFixture = new Dictionary<string, List<st_BRANCH_FIXTURE_INFO>>();//분기부속
        private Dictionary<string, List<st_BRANCH_LINE_INFO>> _dicTotBranchLineInfo = new Dictionary<string, List<st_BRANCH_LINE_INFO>>();
        private Dictionary<string, List<st_UNIT_LINE>> _dicTotBranchUnitLine = new Dictionary<string, List<st_UNIT_LINE>>();

        /// <summary>
        /// Neither the branch brace counter nor the load flag is reset by ClearBraceData, so a
        /// caller that clears data must also reset IsLoadBraceData if needed.
        /// </summary>
        private int _nBranchBraceCnt;
        private bool _bLoadBraceData;

        private List<DBObjectCollection> _listBranchLineColl = new List<DBObjectCollection>();

        private List<st_MOVELINE_INFO> _listMoveLine = new List<st_MOVELINE_INFO>();

        private List<string> _listHorInfluZoneNumber = new List<string>();//횡방향영향구역 스케줄코드
        private List<string> _listVerInfluZoneNumber = new List<string>();//종방향영향구역 스케줄코드

        /// <summary>
        /// Getters return the stored instances rather than copies, so edits made through them
        /// change this object's state; a setter replaces the instance that later clears and counts
        /// use.
        /// </summary>
        public Dictionary<string, List<st_BRACE_SET_INFO>> DicTotBrace { get => _dicTotBrace; set => _dicTotBrace = value; }
        public Dictionary<string, List<st_LINE_INFO>> DicTotLineInfo { get => _dicTotLineInfo; set => _dicTotLineInfo = value; }
        public Dictionary<string, List<st_UNIT_LINE>> DicTotUnitLine { get => _dicTotUnitLine; set => _dicTotUnitLine = value; }
        public Dictionary<string, List<st_SYSTEMATIC_LINE_INFO>> DicTotSystematicLineInfo { get => _dicTotSystematicLineInfo; set => _dicTotSystematicLineInfo = value; }
        public Dictionary<string, List<st_EARTHQUAKE_JOINT_INFO>> DicTotEarthQuakeJoint { get => _dicTotEarthQuakeJoint; set => _dicTotEarthQuakeJoint = value; }
        public Dictionary<string, List<st_BRANCH_FIXTURE_INFO>> DicTotBranchFixture { get => _dicTotBranchFixture; set => _dicTotBranchFixture = value; }
        public Dictionary<string, List<st_BRANCH_LINE_INFO>> DicTotBranchLineInfo { get => _dicTotBranchLineInfo; set => _dicTotBranchLineInfo = value; }
        public Dictionary<string, List<st_UNIT_LINE>> DicTotBranchUnitLine { get => _dicTotBranchUnitLine; set => _dicTotBranchUnitLine = value; }
        public List<string> ListHorInfluZoneNumber { get => _listHorInfluZoneNumber; set => _listHorInfluZoneNumber = value; }
        public List<string> ListVerInfluZoneNumber { get => _listVerInfluZoneNumber; set => _listVerInfluZoneNumber = value; }
        public bool IsLoadBraceData { get => _bLoadBraceData; set => _bLoadBraceData = value; }

        public Brace(UserControl1 parent)
        {
            this._parent = parent;
            Init();
        }

        /// <summary>
        /// Clears in place rather than reallocating, so any dictionary reference obtained earlier
        /// through a property sees the emptied contents.
        /// </summary>
        public void ClearBraceData()
        {
            this._dicTotBrace.Clear();
            this._dicTotLineInfo.Clear();
            this._dicTotUnitLine.Clear();
            this._dicTotBranchFixture.Clear();
            this._dicTotBranchLineInfo.Clear();
            this._dicTotBranchUnitLine.Clear();
            this._dicTotSystematicLineInfo.Clear();
            this._dicTotEarthQuakeJoint.Clear();
        }

        /// <summary>
        /// An absent location returns 0, the same result as a location whose list is empty. A null
        /// location throws, since Dictionary.ContainsKey rejects null keys.
        /// </summary>
        public int GetBranchFixtureCount(string strLocation)
        {
            if(!this._dicTotBranchFixture.ContainsKey(strLocation)) { return 0; }
            return this._dicTotBranchFixture[strLocation].Count();
        }

        /// <summary>
        /// Follows the same rule as GetBranchFixtureCount, applied to the earthquake joint lists.
        /// </summary>
        public int GetEarthQuakeJointCount(string strLocation)
        {
            if (!this._dicTotEarthQuakeJoint.ContainsKey(strLocation)) { return 0; }
            return this._dicTotEarthQuakeJoint[strLocation].Count();
        }
    }
}
