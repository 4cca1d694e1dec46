namespace Elletro
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Runtime;

    public partial class UserControl1 : UserControl
    {
    }
}
