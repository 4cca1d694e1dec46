// Stand-in for the CAD API's ZwSoft.ZwCAD.Windows namespace: palette set (a top-level WinForms
// window), document window, entity context-menu extension and the ACI colour dialog.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using Color = ZwSoft.ZwCAD.Colors.Color;
using Forms = System.Windows.Forms;

namespace ZwSoft.ZwCAD.Windows
{
    [Flags]
    public enum DockSides { None = 0, Left = 0x1000, Right = 0x2000, Top = 0x4000, Bottom = 0x8000 }
    public enum StateEventIndex { Show = 0, Hide = 1, ThemeChange = 2, SnappedToEdge = 3, SnappedFromEdge = 4 }

    public class PaletteSetStateEventArgs : EventArgs
    {
        internal PaletteSetStateEventArgs(StateEventIndex s) { NewState = s; }
        public StateEventIndex NewState { get; }
    }
    public delegate void PaletteSetStateEventHandler(object sender, PaletteSetStateEventArgs e);

    public class Window
    {
        private readonly Document doc;
        internal Window(Document d) { doc = d; }
        /// <summary>The document window caption: the drawing's full path.</summary>
        public string Text => doc.Name;
        public IntPtr Handle => IntPtr.Zero;
        public void Focus() { }
    }

    /// <summary>A top-level form hosting the added controls; Visible shows or hides it.</summary>
    public class PaletteSet : IDisposable
    {
        private bool bVisible;
        public PaletteSet(string name) : this(name, Guid.Empty) { }
        public PaletteSet(string name, Guid toolId)
        {
            Name = name;
            Form = new Forms.Form { Text = name, FormBorderStyle = Forms.FormBorderStyle.SizableToolWindow, StartPosition = Forms.FormStartPosition.Manual, Location = new Point(20, 20) };
            Form.FormClosing += (s, e) => { if (e.CloseReason == Forms.CloseReason.UserClosing) { e.Cancel = true; Visible = false; } };
            CadHost.Palettes.Add(this);
        }
        public string Name { get; set; }
        /// <summary>The window (stand-in only; for tests).</summary>
        public Forms.Form Form { get; }
        public DockSides DockEnabled { get; set; }
        public DockSides Dock { get; set; }
        public Size Size { get => Form.Size; set => Form.Size = value; }
        public Size MinimumSize { get => Form.MinimumSize; set => Form.MinimumSize = value; }
        public event PaletteSetStateEventHandler StateChanged;

        public void Add(string name, Forms.Control control)
        {
            control.Dock = Forms.DockStyle.Fill;
            Form.Controls.Add(control);
        }

        public bool Visible
        {
            get => bVisible;
            set
            {
                if (bVisible == value) return;
                bVisible = value;
                if (value && !CadHost.Palettes.Contains(this)) CadHost.Palettes.Add(this);
                if (value) Form.Show(); else Form.Hide();
                StateChanged?.Invoke(this, new PaletteSetStateEventArgs(value ? StateEventIndex.Show : StateEventIndex.Hide));
            }
        }

        public void Dispose()
        {
            bVisible = false;
            if (!Form.IsDisposed) { Form.Hide(); Form.Dispose(); }
        }
    }

    public class MenuItem
    {
        public MenuItem(string value) { Text = value; }
        public string Text { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }
        public bool Visible { get; set; } = true;
        public MenuItemCollection MenuItems { get; } = new MenuItemCollection();
        public event EventHandler Click;
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class MenuItemCollection : IEnumerable<MenuItem>
    {
        private readonly List<MenuItem> listItems = new List<MenuItem>();
        public int Add(MenuItem value) { listItems.Add(value); return listItems.Count - 1; }
        public void Remove(MenuItem value) => listItems.Remove(value);
        public int Count => listItems.Count;
        public MenuItem this[int index] => listItems[index];
        public IEnumerator<MenuItem> GetEnumerator() => listItems.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ContextMenuExtension
    {
        public string Title { get; set; } = "";
        public MenuItemCollection MenuItems { get; } = new MenuItemCollection();
    }

    /// <summary>ACI colour picker: the host answers (CadHost.NextColorIndex in tests, the command line in the exe).</summary>
    public class ColorDialog
    {
        [Flags]
        public enum ColorTabs { ACITab = 1, TrueColorTab = 2, ColorBookTab = 4 }
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public bool IncludeByBlockByLayer { get; set; }
        public void SetDialogTabs(ColorTabs value) { }

        public Forms.DialogResult ShowDialog()
        {
            int? n = CadHost.NextColorIndex;
            if (CadHost.IsExeMode)
            {
                string s = CadHost.NextInput("\nEnter an ACI color index (1-255): ");
                n = !CadHost.IsCancel(s) && int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int k) && k >= 1 && k <= 255 ? k : (int?)null;
            }
            if (n == null) return Forms.DialogResult.Cancel;
            Color = Color.FromColorIndex(ColorMethod.ByAci, (short)n.Value);
            return Forms.DialogResult.OK;
        }
    }
}
