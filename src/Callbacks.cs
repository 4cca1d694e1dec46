/*
 * Two delegate types, each taking a file name, for loading and for saving brace data.
 */
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

#nullable disable
namespace Elletro
{
  public delegate void LoadBraceDataMethod(string strFileName);

  public delegate void SaveBraceDataMethod(string strFileName);
}
