namespace Elletro
{
    /// <summary>
    /// Imported with "using static" by UserControl1.PumpExcelImport.cs; nothing is read from it.
    /// </summary>
    public static class SaveData
    {
    }
}
