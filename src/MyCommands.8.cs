using System;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// Right-click menu item that moves the influence-zone numbers and offset marks.
        /// </summary>
        public void MoveObject()
        {
            throw new NotImplementedException("C5 move influence-zone numbers and offset marks: MyCommands.MoveObject");
        }
    }
}
