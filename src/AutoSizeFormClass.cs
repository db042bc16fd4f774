using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace COM_A
{
    /// <summary>
    /// Keeps a form's layout in proportion: the bounds and font of every control are recorded once,
    /// then scaled to the form's new client size.
    /// </summary>
    public class AutoSizeFormClass
    {
        struct controlRect
        {
            public Rectangle Bounds;
            public float FontSize;
        }

        List<controlRect> oldCtrl = new List<controlRect>();
        Size oldSize;

        public void controllInitializeSize(Control mForm)
        {
            oldCtrl.Clear();
            oldSize = mForm.ClientSize;
            AddControl(mForm);
        }

        void AddControl(Control ctl)
        {
            foreach (Control c in ctl.Controls)
            {
                oldCtrl.Add(new controlRect { Bounds = c.Bounds, FontSize = c.Font.Size });
                // Only the form's own containers are walked, not the inner parts of a control.
                if (c is GroupBox || c is Panel)
                    AddControl(c);
            }
        }

        public void controlAutoSize(Control mForm)
        {
            // Nothing is recorded before Load, and a minimized form has no size to scale to.
            if (oldCtrl.Count == 0 || mForm.ClientSize.Width == 0 || mForm.ClientSize.Height == 0)
                return;
            float wScale = (float)mForm.ClientSize.Width / oldSize.Width;
            float hScale = (float)mForm.ClientSize.Height / oldSize.Height;
            int i = 0;
            AutoScaleControl(mForm, wScale, hScale, ref i);
        }

        void AutoScaleControl(Control ctl, float wScale, float hScale, ref int i)
        {
            foreach (Control c in ctl.Controls)
            {
                controlRect r = oldCtrl[i++];
                c.Bounds = new Rectangle((int)(r.Bounds.Left * wScale), (int)(r.Bounds.Top * hScale),
                    (int)(r.Bounds.Width * wScale), (int)(r.Bounds.Height * hScale));
                c.Font = new Font(c.Font.FontFamily, r.FontSize * System.Math.Min(wScale, hScale), c.Font.Style);
                if (c is GroupBox || c is Panel)
                    AutoScaleControl(c, wScale, hScale, ref i);
            }
        }
    }
}
