/*
 * Value-type records that carry pipe lines, braces, branch fixtures, cross lines, influence zones,
 * legends, quake calculations, pumps and estimates from step to step. None has a constructor or
 * methods, so a default instance holds zeros, false, the zero enum member and null strings, lists,
 * arrays and entities; every List and array field must be allocated before it is indexed. Because
 * these are structs, reading one out of a List or array yields a copy, and a change reaches the
 * collection only when the copy is written back. Copying a struct still shares its List, array and
 * entity references with the original.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

#nullable disable
namespace Elletro
{
  public struct st_SYMBOL
  {
    public Point3d ptSymbol;
  }

  /// <summary>
  /// The fields have no logic linking them: counts such as nBraceCnt and index pairs such as
  /// nBraceStartIdx and nBraceEndIdx are separate ints, so code that changes one must update the
  /// related ones itself.
  /// </summary>
  public struct st_LINE_INFO
  {
    public string strAreaName;
    public int nBraceCnt;
    public int nHorBraceCnt;
    public int nVerBraceCnt;
    public int nRealBraceCnt;
    public int nBraceStartIdx;
    public int nBraceEndIdx;
    public int nLineIdx;
    public int nUnitLineCnt;
    public int nUnitLineFirstIdx;
    public int nUnitLineEndIdx;
    public int nUnitLineMaxCaliberIdx;
    public int nUnitLineMaxCaliber;
    public int nStartCaliber;
    public int nEndCaliber;
    public int nOffsetMaxCaliber;
    public int nOffsetMaxCaliberLineIdx;
    public int nOffsetPrevLineIdx;
    public int nOffsetNextLineIdx;
    public double dLength;
    public double dOffsetTotLength;
    public double dStartDist;
    public double dEndDist;
    public bool bValveStart;
    public bool bStart;
    public bool bEnd;
    public bool bOffset;
    public bool bExceptBrace;
    public bool bOffsetPrevLine;
    public bool bOffsetNextLine;
    public bool bReCal;
    /// <summary>
    /// Left unset, both distance types are dt0, the zero member of e_DIST_TYPE, not a "not set"
    /// marker.
    /// </summary>
    public e_DIST_TYPE eStartDistType;
    public e_DIST_TYPE eEndDistType;
    public Point3d ptStart;
    public Point3d ptEnd;
    public bool bNearStartCrossLine;
    public bool bNearEndCrossLine;
    public bool bCrossPointStart;
    public bool bCrossLineOffset;
    public bool bBiteLineStart;
    public bool bBiteLineEnd;
    public int nCrossLineIdx;
    public int nCrossUnitIdx;
    public int nNearStartCrossLineIdx;
    public int nNearEndCrossLineIdx;
    public int nCrossLinePrevOffsetIdx;
    public int nBiteLineStartIdx;
    public int nBiteLineEndIdx;
    public e_DIRECTION eStartCrossDir;
    public e_DIRECTION eEndCrossDir;
    public Point3d ptStartCross;
    public Point3d ptEndCross;
    public double dDistFromCrossLineStart;
    public double dDistFromCrossLineEnd;
    /// <summary>
    /// These three lists are null in a default instance, and a copied st_LINE_INFO shares them with
    /// the original, so adding to the copy's list changes both.
    /// </summary>
    public List<st_CROSSLINE_INFO> listCrossLineInfo;
    public e_DIRECTION eCrossLinePosition;
    public List<st_CROSSLINE_BRACE_INFO> listCrossLineBraceInfo;
    public List<st_CROSSLINE_INFO> listCrossLineAllInfo;
    /// <summary>
    /// The fields ending in 2 form a second, separate set of cross-line values; nothing in this
    /// type fills them from the first set.
    /// </summary>
    public bool bNearStartCrossLine2;
    public bool bNearEndCrossLine2;
    public bool bCrossPointStart2;
    public int nCrossLineIdx2;
    public int nCrossUnitIdx2;
    public int nNearStartCrossLineIdx2;
    public int nNearEndCrossLineIdx2;
    public Point3d ptStartCross2;
    public Point3d ptEndCross2;
    public e_DIRECTION eStartCrossDir2;
    public e_DIRECTION eEndCrossDir2;
    public bool bValveEnd;
    public bool bNearStart;
    public bool bNearEnd;
  }

  /// <summary>
  /// When left unset, eDestDir is Front and eDestTerminal is start, because those are the zero
  /// members of their enums.
  /// </summary>
  public struct st_MOVELINE_INFO
  {
    public bool bNearLine;
    public bool bCrossLine;
    public bool bBiteLine;
    public string strAreaName;
    public int nSelBraceIdx;
    public int nLineIdx;
    public int nDestLineIdx;
    public int nInfluLineIdx;
    public int nCrossLineBraceIdx;
    public int nCrossUnitLineIdx;
    public double dDist;
    public double dDistFromStart;
    public double dDistFromEnd;
    public Point3d ptDestPos;
    public Point3d ptCrossLine;
    public e_DIRECTION eDestDir;
    public e_BRACE_TERMINAL_POSITION eDestTerminal;
  }

  /// <summary>
  /// In a default instance eBraceType is VerticalBrace and both distance types are dt0, since those
  /// are the zero members; code that checks an unset brace sees these values, not an empty state.
  /// </summary>
  public struct st_BRACE_SET_INFO
  {
    public int nIdx;
    public int nUnitLineIdx;
    public int nLineIdx;
    public int nVerBraceIdx;
    public int nHorBraceIdx;
    public int nFourBraceIdx;
    public int nVerLastNo;
    public int nHorLastNo;
    public string strAreaName;
    public string strBraceName;
    public string strCaliber;
    public double dBraceAngle;
    public double dFrontDist;
    public double dBackDist;
    public double dInfluFrontDist;
    public double dInfluBackDist;
    public bool bVerticalStart;
    public bool bVerticalEnd;
    public bool bLineLastBrace;
    public bool bMove;
    public bool bBranchBrace;
    public e_BRACE_TYPE eBraceType;
    public e_DIST_TYPE eStartDistType;
    public e_DIST_TYPE eEndDistType;
    public Point3d pt3dBrace;
    /// <summary>
    /// stInfluZoneInfo is a nested struct and is copied whole with the brace, but the arrays inside
    /// its st_SQUARE_POINT fields stay shared between the copies.
    /// </summary>
    public st_INFLU_ZONE_INFO stInfluZoneInfo;
    public bool bCrossPointStart;
    public int nCrossLineIdx;
    public int nInfluStartLineIdx;
    public int nInfluEndLineIdx;
    public int nInfluStartUnitLineIdx;
    public Point3d ptCrossPoint;
    public Point3d ptInfluStart;
    public Point3d ptInfluEnd;
    public double dCrossLineInfluTotDist;
    public double dDistFromCrossLineStart;
    public double dDistFromCrossLineEnd;
    public double dDistFromInfluStart;
    public double dDistFromInfluEnd;
    public bool bFrontCrossLine;
    public bool bBackCrossLine;
    public int nFrontCrossLineIdx;
    public int nBackCrossLineIdx;
    public Point3d ptCrossPoint2;
    public bool bCrossPointStart2;
    public bool bValveBrace;
    public bool bNearBrace;
    /// <summary>
    /// The size of 12 only governs marshaling to unmanaged memory; in managed code the array is
    /// null until assigned and may have any length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public double[] dArrStandingPipeLength;
    public bool bResetOffsetPrevMove;
  }

  public struct st_BRANCH_LINE_INFO
  {
    public string strAreaName;
    public int nBraceCnt;
    public int nRealBraceCnt;
    public int nBraceStartIdx;
    public int nBraceEndIdx;
    public int nHeaderCnt;
    public int nLineIdx;
    public int nUnitLineCnt;
    public int nUnitLineFirstIdx;
    public int nUnitLineEndIdx;
    public double dLength;
    public double d65LineLength;
    public double dStartDist;
    public double dEndDist;
    public bool bSel;
    public Point3d ptStart;
    public Point3d ptEnd;
    public double dMinDist;
  }

  /// <summary>
  /// Left unset, eFixtureSymbolType is ShortHanger and eFixtureDirType is OneWay, the zero members
  /// of their enums.
  /// </summary>
  public struct st_BRANCH_FIXTURE_INFO
  {
    public int nIdx;
    public int nUnitLineIdx;
    public int nLineIdx;
    public string strAreaName;
    public string strName;
    public double dAngle;
    public double dFrontDist;
    public double dBackDist;
    public bool bLineFirst;
    public bool bLineLast;
    public bool bMove;
    public bool bNearHeader;
    public e_FIXTURE_SYMBOL_TYPE eFixtureSymbolType;
    public e_FIXTURE_DIR_TYPE eFixtureDirType;
    public Point3d pt3dPosition;
    public Point3d pt3dHeaderPosition;
  }

  public struct st_CROSSLINE_INFO
  {
    public bool bBraceExist;
    public double dFrontDist;
    public double dBackDist;
    public double dDistFromStart;
    public double dDistFromEnd;
    public int nCrossUnitIdx;
    public int nBiteLineIdx;
    public Point3d ptCrossLine;
  }

  public struct st_CROSSLINE_BRACE_INFO
  {
    public int nLineIdx;
    public int nUnitLineIdx;
    public int nCrossLineIdx;
    public int nCrossLineIdx2;
    public Point3d ptBrace;
    public Point3d ptCrossLine;
    public double dDist;
    public bool bCrossPointStart;
    public bool bCrossLine2;
    public e_DIRECTION eCrossLinePosition;
  }

  public struct st_CONNECT_LINE
  {
    public double dDist1;
    public double dDist2;
    public double dAngle1;
    public double dAngle2;
    public int nCaliber1;
    public int nCaliber2;
    public int nStartUnitLineIdx;
    public int nEndUnitLineIdx;
    public Point3d ptBrace;
    public Point3d ptCenter1;
    public Point3d ptCenter2;
  }

  public struct st_HEADER
  {
    public string strAreaName;
    public Point3d pt3dHeader;
  }

  public struct st_HEADER_INFO
  {
    public string strAreaName;
    public int nLineIdx;
    public int nUnitLineIdx;
    public double dStartDist;
    public Point3d ptSymbol;
  }

  public struct st_BRACE_DIMENSION
  {
    public double dY;
    public double dAngle;
    public Point3d ptStart;
    public Point3d ptEnd;
  }

  /// <summary>
  /// Copying an st_AREA copies the name and bounds field but shares the same Polyline object with
  /// the original.
  /// </summary>
  public struct st_AREA
  {
    public string strName;
    public BoundBlock2d bb2d;
    public Polyline polyline;
  }

  public struct st_REVERSE_FAILED_LINE_INFO
  {
    public bool bStart;
    public bool bEnd;
    public bool bNoBrace;
    public bool bBranchLine;
    public bool bHorOverDist;
    public bool bVerOverDist;
    public bool bVerDistLack;
    public int nCaliber;
    public int nBraceCnt;
    public double dStandardDist;
    public double dDestDist;
    public Point3d ptPosition;
  }

  /// <summary>
  /// Three parallel groups, current, Prev and Next, each with a horizontal and vertical number,
  /// label string, text point and zone and text rectangles; the groups are independent values that
  /// this type does not keep in step.
  /// </summary>
  public struct st_INFLU_ZONE_INFO
  {
    public bool bHorPrevZone;
    public bool bVerPrevZone;
    public bool bHorNextZone;
    public bool bVerNextZone;
    public int nHorNo;
    public int nVerNo;
    public string strHorInfluZoneNumber;
    public string strVerInfluZoneNumber;
    public Point3d pt3dHorInfluZoneText;
    public Point3d pt3dVerInfluZoneText;
    public st_SQUARE_POINT stHorInfluZone;
    public st_SQUARE_POINT stHorInfluZoneText;
    public st_SQUARE_POINT stVerInfluZone;
    public st_SQUARE_POINT stVerInfluZoneText;
    public int nPrevHorNo;
    public int nPrevVerNo;
    public double dPrevDist;
    public string strHorInfluPrevZoneNumber;
    public string strVerInfluPrevZoneNumber;
    public Point3d pt3dHorInfluPrevZoneText;
    public Point3d pt3dVerInfluPrevZoneText;
    public st_SQUARE_POINT stHorInfluPrevZone;
    public st_SQUARE_POINT stHorInfluPrevZoneText;
    public st_SQUARE_POINT stVerInfluPrevZone;
    public st_SQUARE_POINT stVerInfluPrevZoneText;
    public int nNextHorNo;
    public int nNextVerNo;
    public double dNextDist;
    public string strHorInfluNextZoneNumber;
    public string strVerInfluNextZoneNumber;
    public Point3d pt3dHorInfluNextZoneText;
    public Point3d pt3dVerInfluNextZoneText;
    public st_SQUARE_POINT stHorInfluNextZone;
    public st_SQUARE_POINT stHorInfluNextZoneText;
    public st_SQUARE_POINT stVerInfluNextZone;
    public st_SQUARE_POINT stVerInfluNextZoneText;
  }

  public struct st_BRACE_LEGEND_INFO
  {
    public bool bExist;
    public string strLegendTableName;
    /// <summary>
    /// The size of 12 applies to nArrFourBraceCnt only; nArrHorBraceCnt and nArrVerBraceCnt below
    /// carry no marshaling size, and none of the three is allocated here.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public int[] nArrFourBraceCnt;
    public int[] nArrHorBraceCnt;
    public int[] nArrVerBraceCnt;
    /// <summary>
    /// Likewise the size of 3 marks nArrSupportFixtureCnt alone, not nArrAnchorCnt.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
    public int[] nArrSupportFixtureCnt;
    public int[] nArrAnchorCnt;
    public Point3d ptLegendTablePos;
  }

  public struct st_FIXTURE_LEGEND_INFO
  {
    public bool bExist;
    public string strLegendTableName;
    public int nFixtureSymbolTypeIdx;
    public int nFixtureDirTypeIdx;
    /// <summary>
    /// The size of 4 only affects marshaling; nArrCnt is still null until assigned.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public int[] nArrCnt;
    public Point3d ptLegendTablePos;
  }

  public struct st_EARTHQUAKEJOINT_LEGEND_INFO
  {
    public bool bExist;
    public string strLegendTableName;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public int[] nArrCnt;
    public Point3d ptLegendTablePos;
  }

  public struct st_EARTHQUAKE_JOINT_INFO
  {
    public string strAreaName;
    public string strName;
    public string strCaliber;
    public int nIdx;
    public int nLineIdx;
    public double dAngle;
    public Point3d pt3dPosition;
  }

  /// <summary>
  /// Nearly every field is a string, so loads, lengths and judgments are held as text that readers
  /// must parse, and a default instance holds null rather than text in each of them; nInstAngleIdx
  /// is the one int.
  /// </summary>
  public struct st_BRACE_QUAKE_CAL_INFO
  {
    public bool bRealSet;
    public string strQuakeLoadType;
    public string strQuakeZone;
    public string strLocation;
    public string strHeightType;
    public string strCp;
    public string strInfluZoneNumber;
    public string strBraceType;
    public string strBraceCaliber;
    public int nInstAngleIdx;
    public string strAuthNumber;
    public string strRatedLoad;
    public string strSupportFixtureType;
    public string strSupportFixtureLength;
    public string strMinTurningRadius;
    public string strSlenderRatio;
    public string strAllowLoad;
    public string strAnchorInstStruct;
    public string strAnchorInstType;
    public string strAnchorType;
    public string strAnchorStandard;
    public string strCombinLoad;
    public string strFirePipeType;
    public string strFirePipeCaliber;
    public string strHorBraceDist;
    public string strMaxAllowLoad;
    /// <summary>
    /// Only dArrPipeLength carries the size-12 marshaling attribute; dArrPipeWeight below has none
    /// and is allocated separately.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public double[] dArrPipeLength;
    public double[] dArrPipeWeight;
    public string strTotalWeight;
    public string strTotalLength;
    public string strSlackRatio;
    public string strOperatingWeight;
    public string strHorQuakeLoad;
    public string strRatedLoadJudg;
    public string strAllowLoadJudg;
    public string strCombinLoadJudg;
    public string strMaxAllowLoadJudg;
    public string strUseRatedLoadJudg;
    public string strUseAllowLoadJudg;
    public string strUseCombinLoadJudg;
    public string strUseMaxAllowLoadJudg;
    public string strTotUseJudg;
  }

  public struct st_STOPPER_LEGEND_INFO
  {
    public bool bExist;
    public string strLegendTableName;
    public string strStopperModel;
    public int nStopperCnt;
    public int nAnchorCnt;
  }

  public struct st_STOPPER
  {
    public string strAreaName;
    public Point3d pt3dPosition;
    public double dAngle;
  }

  /// <summary>
  /// Corner and mid points are Point2d, unlike the Point3d used elsewhere, so turning them into
  /// drawing points needs a Z value supplied by the caller.
  /// </summary>
  public struct st_SQUARE_POINT
  {
    public bool bIntersect;
    public int nStartUnitLineIdx;
    public int nEndUnitLineIdx;
    public int nMinCaliber;
    public double dLength;
    /// <summary>
    /// The size of 12 marks dArrLength only; dArrTotLength, dArrLeftBrench and dArrRightBrench are
    /// unsized and null by default.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public double[] dArrLength;
    public double[] dArrTotLength;
    public Point2d ptCenter;
    public Point2d ptLeftMid;
    public Point2d ptRightMid;
    public Point2d ptLeftTop;
    public Point2d ptLeftBottom;
    public Point2d ptRightTop;
    public Point2d ptRightBottom;
    public double[] dArrLeftBrench;
    public double[] dArrRightBrench;
  }

  public struct st_ESTIMATE_INFO
  {
    public string strProductName;
    public string strStandard;
    public string strUnit;
    public int nUnitPrice;
    public int nCount;
    public int nPrice;
    public int nExcelRow;
  }

  public struct st_PUMP_INFO
  {
    public string strLocation;
    public string strFirePumpType;
    public string strUsage;
    public string strPumpName;
    public string strAnchorStandard;
    public string strStopperModel;
    public double dKw;
    public double dHp;
    public int nStopperLongCnt;
    public int nStopperShortCnt;
    public int nAnchorLongCnt;
    public int nAnchorShortCnt;
    /// <summary>
    /// listPumpArea is null in a default instance, and copies of an st_PUMP_INFO share the same
    /// list.
    /// </summary>
    public List<st_PUMP_AREA_INFO> listPumpArea;
  }

  public struct st_PUMP_AREA_INFO
  {
    public double dLongLength;
    public double dShortLength;
    public double dLongAngle;
    public double dShortAngle;
    public Point3d ptPumpCenter;
    public Point3d ptBasePoint;
    /// <summary>
    /// polyline and polylineObjId are stored side by side; nothing here keeps them pointing at the
    /// same entity.
    /// </summary>
    public Polyline polyline;
    public ObjectId polylineObjId;
  }

  /// <summary>
  /// One straight segment of a pipe polyline.
  /// </summary>
  public struct st_UNIT_LINE
  {
    public string strAreaName;
    public int nIdx;
    public int nLineIdx;
    public int nCaliber;
    public string strLayer;
    public Line line;
  }

  public struct st_UNMATCHED_BRACE_INFO
  {
    /// <summary>
    /// stBrace is a full copy of a brace record, so changes to it do not reach the brace it came
    /// from, except through the arrays it shares.
    /// </summary>
    public st_BRACE_SET_INFO stBrace;
    public bool bFailedMatch;
    public bool bIncorrectCaliber;
    public double dMinDist;
  }

  public struct st_UNMATCHED_BRANCH_LINE_INFO
  {
    public int nCaliber;
    public double dMinDist;
    public Point3d ptPosition;
  }

  public struct st_SYSTEMATIC_LINE_INFO
  {
    public string strAreaName;
  }
}
