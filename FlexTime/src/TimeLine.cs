using System;
using System.Drawing;
using System.Windows.Forms;

namespace FlexTime
{
    /// <summary>
    /// The hour scale drawn above the day rows: 00 to 24 over the control's width, the same scale
    /// as TidkanalCtrl uses, with a line down through the rows at each hour.
    /// </summary>
    public class TimeLine : Control
    {
        public TimeLine()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 1)
                return;

            Graphics g = e.Graphics;
            // Every hour gets a tick; labels only as often as they fit.
            SizeF textSize = g.MeasureString("00", Font);
            int step = 1;
            while (step < 12 && (Width - 1) * step / 24f < textSize.Width + 4)
                step++;

            using (Pen linePen = new Pen(Color.FromArgb(80, ForeColor)))
            using (Brush textBrush = new SolidBrush(ForeColor))
            {
                for (int h = 0; h <= 24; h++)
                {
                    int x = (int)Math.Round((Width - 1) * h / 24f);
                    bool label = h % step == 0;
                    g.DrawLine(Pens.Black, x, textSize.Height, x, textSize.Height + (label ? 6 : 3));
                    g.DrawLine(linePen, x, textSize.Height + 6, x, Height);
                    if (label)
                    {
                        float tx = Math.Min(Math.Max(x - textSize.Width / 2, 0), Width - textSize.Width);
                        g.DrawString(h.ToString("00"), Font, textBrush, tx, 0);
                    }
                }
            }
        }
    }
}
