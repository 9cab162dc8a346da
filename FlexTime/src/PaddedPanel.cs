using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FlexTime
{
    public class PaddedPanel : Panel
    {
        #region =========  LOCALS  =========

        private System.ComponentModel.IContainer components;

        private Color fillColor = Color.DarkGray;
        #endregion


        #region =========  OVERRIDES  =========

        /// <summary>
        /// Overrides the Resize method to redraw the border of the panel with the correct width and height.
        /// </summary>
        /// <param name="eventargs">An object that is the event data.</param>
        protected override void OnResize(EventArgs eventargs)
        {

            // Panel does not repaint its whole area on resize by default, so without this the old
            // border would stay at its previous size.
            this.Invalidate();

            base.OnResize(eventargs);
        }

        /// <summary>
        /// Overrides the Paint method to draw the border of the panel.
        /// </summary>
        /// <param name="pe">A graphic object.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // With Padding 4 on every side and a 100x50 panel, the box sits at (4,3) and is 92
            // wide and 44 high. Its top starts one pixel into the padding but never above zero,
            // and its height never exceeds the panel's.
            try
            {
                // This raises Paint first, so the fill below covers whatever its handlers draw.
                base.OnPaint(pe);

                // Define the border color, which is the same as ForeColor, 
                // and the size, which is 1 pixel wide.
                Pen borderPen = new Pen(this.ForeColor, 1f);

                // Define the box boundaries.
                Rectangle borderRect = new Rectangle(Padding.Left, Math.Max(Padding.Top - 1, 0), Width - Padding.Left - Padding.Right, Math.Min(Height - Padding.Bottom - Padding.Top + 2, Height));

                // Fill the area with the fill color so that it has the appropriate back color.
                SolidBrush fillBrush = new SolidBrush(FillColor);
                pe.Graphics.FillRectangle(fillBrush, borderRect);
                fillBrush.Dispose();

                // Draw the border.
                pe.Graphics.DrawRectangle(borderPen, borderRect);
                borderPen.Dispose();
            }
            catch
            {
            }
        }
        #endregion


        #region =========  CONSTRUCTORS  =========



        public PaddedPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region =========  PROPERTIES  =========
        /// <summary>
        /// Color to use when creating the filled panel
        /// </summary>
        public Color FillColor
        {
            get
            {
                return fillColor;
            }
            // Setting this does not repaint, so a new colour shows at the next paint.
            set
            {
                fillColor = value;
            }
        }
        #endregion
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                    components.Dispose();
                base.Dispose(disposing);
            }
            catch
            {
            }
        }
    }
}
