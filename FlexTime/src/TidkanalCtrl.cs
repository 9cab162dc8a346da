/*
 * Draws one day's periods as bars across the control's width, mapping 0 to 1440 minutes onto
 * pixels, and lets the user add, move, flip, remove and edit periods with the mouse. A drag runs
 * through three handlers that share dragOnOff, dragOn and dragChanged: OnMouseDown picks an edge
 * or creates a period, OnMouseMove moves that edge, and OnMouseUp puts the period in order,
 * removes it when empty, sorts the list and raises Changed if anything moved. Edits go straight
 * into the Tidkanal's OnOff list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FlexTime.Client;
using FlexTime.Edit_Forms;

namespace FlexTime
{
    /// <summary>
    /// One day's on/off bar, drawn from its Tidkanal over 00-24 (the TimeLine's scale). When
    /// Editable: press in an empty part and drag to add a period, drag a period's edge to move it
    /// (onto the other edge removes it), double-click a period to edit its times in EditOnOff.
    /// Each edit raises Changed.
    /// </summary>
    public class TidkanalCtrl : Control
    {
        private const int EdgeGrip = 4;    // pixels around an edge that grab it

        private Tidkanal tidkanal = new Tidkanal();
        private bool editable;
        /// <summary>
        /// Snap step in minutes; the Snap setter keeps it at least 1 because XToMinute divides by
        /// it.
        /// </summary>
        private int snap = 1;

        private OnOff dragOnOff;          // the period being dragged, null when none
        private bool dragOn;              // true: its On edge is dragged, else its Off edge
        /// <summary>
        /// Set only when a move actually altered a time, so a press and release without movement
        /// raises no Changed.
        /// </summary>
        private bool dragChanged;

        public event FlexTimeEventHandler Changed;

        public TidkanalCtrl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public bool Editable
        {
            get { return editable; }
            set { editable = value; }
        }

        /// <summary>
        /// Minutes the dragged times snap to.
        /// </summary>
        public int Snap
        {
            get { return snap; }
            set { snap = Math.Max(1, value); }
        }

        public Tidkanal Tidkanal
        {
            get { return tidkanal; }
            set
            {
                // A null value is replaced by an empty Tidkanal, so the drawing and mouse code
                // never meet null.
                tidkanal = value ?? new Tidkanal();
                Invalidate();
            }
        }

        #region Scale

        private int MinuteToX(int minute)
        {
            // Example: with Width 241, minute 720 maps to round(240 * 720 / 1440) = 120, the
            // middle pixel; the last pixel column stands for 24:00.
            return (int)Math.Round((Width - 1) * minute / 1440f);
        }

        private int XToMinute(int x)
        {
            // x is clamped to the control, scaled to minutes and rounded to a multiple of snap,
            // and Math.Max guards a width of 0 or 1. Example: Width 241, snap 15, x 61 gives 61 *
            // 6 = 366 minutes, 366 / 15 = 24.4, rounded to 24, so 360, that is 06:00.
            int minute = (int)Math.Round(Math.Min(Math.Max(x, 0), Width - 1) * 1440f / Math.Max(Width - 1, 1) / snap) * snap;
            return Math.Min(minute, 1440);
        }

        private static int ToMinute(int hhmm)
        {
            return Useful.TimeInt2TimeShort(hhmm);
        }

        private static int ToHhmm(int minute)
        {
            return Useful.TimeShort2TimeInt((short)minute);
        }

        /// <summary>
        /// The period under x, or null.
        /// </summary>
        private OnOff PeriodAt(int x)
        {
            foreach (OnOff oo in tidkanal.OnOff)
            {
                // Edges count as inside, and when spans touch the first period in list order wins.
                if (x >= MinuteToX(ToMinute(oo.On)) && x <= MinuteToX(ToMinute(oo.Off)))
                    return oo;
            }
            return null;
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (Brush onBrush = new SolidBrush(editable ? Color.ForestGreen : Color.SeaGreen))
            {
                foreach (OnOff oo in tidkanal.OnOff)
                {
                    int x1 = MinuteToX(ToMinute(oo.On));
                    int x2 = MinuteToX(ToMinute(oo.Off));
                    // A zero-width period, such as one just pressed into existence, is not drawn.
                    // The outline is one pixel shorter than the fill because DrawRectangle covers
                    // one pixel more than its size.
                    if (x2 > x1)
                    {
                        g.FillRectangle(onBrush, x1, 2, x2 - x1, Height - 4);
                        g.DrawRectangle(Pens.DarkGreen, x1, 2, x2 - x1, Height - 5);
                    }
                }
            }
            g.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }

        #region Editing

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The second press of a double-click is ignored here so it cannot start a drag;
            // OnMouseDoubleClick handles it instead.
            if (!editable || e.Button != MouseButtons.Left || e.Clicks > 1)
                return;

            dragOnOff = null;
            dragChanged = false;
            foreach (OnOff oo in tidkanal.OnOff)
            {
                // Periods are tried in list order and the On edge before the Off edge, so the
                // first edge within EdgeGrip pixels is taken.
                if (Math.Abs(e.X - MinuteToX(ToMinute(oo.On))) <= EdgeGrip)
                {
                    dragOnOff = oo;
                    dragOn = true;
                }
                else if (Math.Abs(e.X - MinuteToX(ToMinute(oo.Off))) <= EdgeGrip)
                {
                    dragOnOff = oo;
                    dragOn = false;
                }
                if (dragOnOff != null)
                    return;
            }
            // A press in an empty part starts a new period there, its stop following the mouse.
            if (PeriodAt(e.X) == null && !tidkanal.OnOff.IsFull())
            {
                int minute = XToMinute(e.X);
                // The new period starts with On equal to Off at the snapped minute; released
                // without moving, it is removed again in OnMouseUp and no Changed is raised.
                dragOnOff = new OnOff(ToHhmm(minute), ToHhmm(minute));
                dragOn = false;
                tidkanal.OnOff.Add(dragOnOff);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragOnOff == null)
            {
                Cursor = editable && PeriodEdgeAt(e.X) ? Cursors.SizeWE : Cursors.Default;
                return;
            }
            int hhmm = ToHhmm(XToMinute(e.X));
            // Only the grabbed edge follows the mouse, even past the other edge; OnMouseUp sorts
            // that out.
            if (dragOn && dragOnOff.On != hhmm)
            {
                dragOnOff.On = hhmm;
                dragChanged = true;
            }
            else if (!dragOn && dragOnOff.Off != hhmm)
            {
                dragOnOff.Off = hhmm;
                dragChanged = true;
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragOnOff == null)
                return;
            OnOff oo = dragOnOff;
            dragOnOff = null;
            // An edge dragged past the other one turns the period around; one dragged onto it
            // removes the period.
            if (oo.On > oo.Off)
            {
                int on = oo.Off;
                oo.Off = oo.On;
                oo.On = on;
            }
            if (oo.On == oo.Off)
                tidkanal.OnOff.Remove(oo);
            Sort();
            Invalidate();
            if (dragChanged)
                OnChanged();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (!editable || e.Button != MouseButtons.Left)
                return;
            OnOff oo = PeriodAt(e.X);
            if (oo == null)
                return;
            // The dialog edits a copy, so Cancel leaves the period as it was.
            OnOff edited = oo.Copy();
            if (EditOnOff.ShowDialogEdit(ref edited) == DialogResult.OK)
            {
                oo.On = edited.On;
                oo.Off = edited.Off;
                Sort();
                Invalidate();
                OnChanged();
            }
        }

        private bool PeriodEdgeAt(int x)
        {
            foreach (OnOff oo in tidkanal.OnOff)
            {
                if (Math.Abs(x - MinuteToX(ToMinute(oo.On))) <= EdgeGrip || Math.Abs(x - MinuteToX(ToMinute(oo.Off))) <= EdgeGrip)
                    return true;
            }
            return false;
        }

        private void Sort()
        {
            // Keeps periods ordered by start, which decides which period PeriodAt and the edge
            // search find first.
            tidkanal.OnOff.Sort(delegate(OnOff a, OnOff b) { return a.On.CompareTo(b.On); });
        }

        protected void OnChanged()
        {
            if (Changed != null)
                Changed();
        }

        #endregion
    }
}
