/*
 * Enumerations shared by the brace, fixture, dimension, legend and block code, plus two enums that
 * mirror the fixture enums under other names. No member outside the mirrors sets an explicit
 * value, so each counts up from zero in declared order. Any code that stores these as ints or list
 * indices depends on that order, so inserting or reordering members changes their stored meaning.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

#nullable disable
namespace Elletro
{
  public enum e_BRACE_TYPE
  {
    VerticalBrace,
    HorizontalBrace,
    FourWayBrace,
  }

  public enum e_DIST_TYPE
  {
    dt0,
    dt600,
    dt1800,
    dtCenter,
    dtNormal,
  }

  public enum e_DIM_TYPE
  {
    VerticalDim,
    HorizontalDim,
    CommonDim,
  }

  public enum e_SCALETYPE
  {
    Brace,
    Legend,
  }

  public enum e_FIXTURE_SYMBOL_TYPE
  {
    ShortHanger,
    Multi38,
    Multi12,
  }

  public enum e_FIXTURE_DIR_TYPE
  {
    OneWay,
    TwoWay,
  }

  public enum e_SYSTEMATIC_LINE_TYPE
  {
    TF,
    TFN,
    BF,
    BFN,
    NORMAL,
  }

  public enum e_BRACE_TERMINAL_POSITION
  {
    start,
    end,
  }

  public enum e_DIRECTION
  {
    Front,
    Back,
    Mid,
  }

  public enum e_BLOCK_TYPE
  {
    brace,
    valveSymbol,
    exeptNearSymbol,
    connectSymbol,
    connectNoticeSymbol,
    selLineSymbol,
  }

  public enum e_INSTALL_ANGLE
  {
    AtTen,
    AtEleven,
    AtTwelve,
  }

  /// <summary>
  /// Index order of cmb_anchorType's concrete list: MKT, FISHER, HILTI, 메이크순.
  /// </summary>
  public enum e_AnchorType
  {
    MKT,
    FISHER,
    HILTI,
    MAKESUN,
  }

  /// <summary>
  /// Arrange index values: 0 and 1 use the two-list calculation, 2 the vertical-only one.
  /// </summary>
  public enum e_NEW_CALD_ARRANGE_BRACE_TYPE
  {
    Secondary_Main,
    HorVer,
    Leap_Slab,
  }

  public enum e_BRACE_NEXT_ADDITION_MODE
  {
    PrevLineAbsent,
    PrevLineOnlyOne,
    PrevPrevLineOnlyOne,
    PrevLineFrontBrace,
    PrevLineLastBrace,
    NextLineAbsent,
    NextLineOnlyOne,
    SelectLineFrontBrace,
    SelectLineLastBrace,
    SelectLineOnlyOne,
    ResetCorrection,
  }

  /// <summary>
  /// Same int values as e_FIXTURE_SYMBOL_TYPE.
  /// </summary>
  public enum eFixtureSymbolType
  {
    /// <summary>
    /// Each member takes the value of its counterpart, so a cast between the two enums keeps the
    /// meaning: ShortHanger and SHORTHANGER are both 0, Multi12 and MULTI12 both 2.
    /// </summary>
    SHORTHANGER = e_FIXTURE_SYMBOL_TYPE.ShortHanger,
    MULTI38 = e_FIXTURE_SYMBOL_TYPE.Multi38,
    MULTI12 = e_FIXTURE_SYMBOL_TYPE.Multi12,
  }

  /// <summary>
  /// Same int values as e_FIXTURE_DIR_TYPE.
  /// </summary>
  public enum eFixtureDirType
  {
    /// <summary>
    /// OneWay and ONEWAY are both 0, TwoWay and TWOWAY both 1, so a cast in either direction keeps
    /// the direction.
    /// </summary>
    ONEWAY = e_FIXTURE_DIR_TYPE.OneWay,
    TWOWAY = e_FIXTURE_DIR_TYPE.TwoWay,
  }
}
