namespace Elletro.Briredex.Settes
{
    /// <summary>
    /// Imported with "using static" by Brace.InfluenceZoneVerOnly.cs. Its unqualified helpers are Brace's own members,
    /// so nothing is read from here.
    /// </summary>
    public static class Format
    {
    }
}

namespace Elletro._7_BraceRelate
{
    // Named by a using directive in Brace.RearrangeHorVer.cs; no type lives here.
}
