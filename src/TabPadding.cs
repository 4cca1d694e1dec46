/*
 * Subclasses a TabControl's window to repaint around its pages after each normal paint. The
 * constructor hooks the Selected event and attaches to the control's handle. Every WM_PAINT then
 * fills the border strip outside the page area with the parent's back colour and the frame around
 * the selected page with that page's colour. Selecting a tab invalidates the control so the
 * repaint runs again.
 */
namespace Elletro
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class TabPadding : NativeWindow
    {
        private const int WM_PAINT = 0xf;
        public System.Windows.Forms.TabControl tabControl;

        public TabPadding(System.Windows.Forms.TabControl tc)
        {
            this.tabControl = tc;
            this.tabControl.Selected += new TabControlEventHandler(this.tabControl_Selected);
            // Reading tc.Handle creates the window handle if it does not exist yet.
            base.AssignHandle(tc.Handle);
        }

        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            this.tabControl.Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            // The default paint runs first, so the fills below draw over it.
            base.WndProc(ref m);
            if (m.Msg == 0xf)
            {
                using (Graphics graphics = Graphics.FromHwnd(m.HWnd))
                {
                    if (this.tabControl.Parent != null)
                    {
                        // Excluding this rectangle leaves only the right 2 pixels and bottom 1
                        // pixel of the control paintable.
                        graphics.SetClip(new Rectangle(0, 0, this.tabControl.Width - 2, this.tabControl.Height - 1), CombineMode.Exclude);
                        using (SolidBrush brush = new SolidBrush(this.tabControl.Parent.BackColor))
                        {
                            graphics.FillRectangle(brush, new Rectangle(0, this.tabControl.ItemSize.Height + 2, this.tabControl.Width, this.tabControl.Height - (this.tabControl.ItemSize.Height + 2)));
                        }
                    }
                    if (this.tabControl.SelectedTab != null)
                    {
                        // The clip is reset so the first exclusion does not limit this fill.
                        graphics.ResetClip();
                        Rectangle bounds = this.tabControl.SelectedTab.Bounds;
                        graphics.SetClip(bounds, CombineMode.Exclude);
                        using (SolidBrush brush2 = new SolidBrush(this.tabControl.SelectedTab.BackColor))
                        {
                            graphics.FillRectangle(brush2, new Rectangle(bounds.Left - 3, bounds.Top - 1, bounds.Width + 4, bounds.Height + 3));
                        }
                    }
                }
            }
        }
    }
}
