/*
 * A one-row control that pairs a name label with a TidkanalCtrl and passes OnOffList and Editable
 * through to that channel control. It keeps one hover flag for the row itself, one for the label
 * and one for the channel control. Entering any of these parts raises Active, but InActive is
 * raised only once all three flags are clear. The background colour depends on whether the row is
 * editable and whether the pointer is over it. Changes in the channel control set SaveNeeded and
 * raise Changed; SaveChanges resets the flag. Mouse presses and double-clicks on the parts are
 * raised again as the row's own events.
 */
namespace FlexTime
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	/// <summary>
	/// A control presenting a "tidkanal" for day and night hours
	/// </summary>
	public class TkDay : System.Windows.Forms.UserControl, IFlexTimeUIComponent
	{
		/// <summary>
		/// Required designer variable
		/// </summary>
		private System.ComponentModel.IContainer components;
		private TidkanalCtrl tidkanalCtrl1;
		private System.Windows.Forms.Label lblName;
		
		/// <summary>
		/// One flag per hover target: the row, lblName and tidkanalCtrl1. IsActive is true while
		/// any of them is set.
		/// </summary>
		private bool activeCtrl, activeLbl, activeTk;

        /// <summary>
        /// The colours that UpdateBackColor chooses from, depending on editability and hover.
        /// </summary>
        private Color inactiveColor,
            selectedColor,
            activeColor,
		    notEditableColor;

		/// <summary>
		/// Raises if the control was activated by mouse hovering
		/// </summary>
		public event EventHandler Active;

		/// <summary>
		/// Raises if the control deactivated
		/// </summary>
		public event EventHandler InActive;

		/// <summary>
		/// Constructor
		/// </summary>
		public TkDay()
		{
			// Required for designer support
			InitializeComponent();
		}

		/// <summary>
		/// Get status on the control
		/// </summary>
		public bool IsActive
		{
			get
			{
				return this.activeCtrl
					|| this.activeLbl
					|| this.activeTk;
			}
		}

		/// <summary>
		/// Is the control editable?
		/// </summary>
		public bool Editable
		{
			// The background is repainted because UpdateBackColor checks editability before hover.
			set
			{
				tidkanalCtrl1.Editable = value;
				UpdateBackColor(false);
			}
			get
			{
				return tidkanalCtrl1.Editable;
			}
		}

		/// <summary>
		/// Name of day group
		/// </summary>
		public string Name
		{
			// This property hides Control.Name, so it reads and writes only the label text. Code
			// that holds the row as a Control still sees the designer name.
			set
			{
				lblName.Text = value;
			}
			get
			{
				return lblName.Text;
			}
		}

		/// <summary>
		/// Get/set an <see cref="OnOffList"/>
		/// </summary>
		public OnOffList OnOffList
		{
			set
			{
				// The list is stored on the channel control's Tidkanal object, and the getter
				// returns whatever that object holds.
				tidkanalCtrl1.Tidkanal.OnOff = value;
			}
			get
			{
				return tidkanalCtrl1.Tidkanal.OnOff;
			}
		}

		/// <summary>
		/// The getter reports the channel control's left edge. The setter changes the channel
		/// control's width, and with right docking its left edge moves to match.
		/// </summary>
		public int InfoWidth
		{
			get
			{
				return tidkanalCtrl1.Left;
			}
			set
			{
				// For example, Width 404, Padding.Right 0 and a value of 127 give a width of 277,
				// which matches the designer layout.
				tidkanalCtrl1.Width = this.Width - this.Padding.Right - value;
			}
		}

		public Color InactiveColor
		{
			set
			{
				this.inactiveColor = value;
				UpdateBackColor(false);
			}
			get
			{
				return this.inactiveColor;
			}
		}

		public Color SelectedColor
		{
			set
			{
				this.selectedColor = value;
				UpdateBackColor(false);
			}
			get
			{
				return this.selectedColor;
			}
		}

		public Color ActiveColor
		{
			set
			{
				this.activeColor = value;
				UpdateBackColor(false);
			}
			get
			{
				return this.activeColor;
			}
		}

		public Color NotEditableColor
		{
			set
			{
				this.notEditableColor = value;
				// This colour is visible only on a non-editable row, so the background is
				// repainted only in that case.
				if(!Editable)
				{
					UpdateBackColor(false);
				}
			}
			get
			{
				return this.notEditableColor;
			}
		}

        protected override void OnResize(EventArgs e)
        {
            // The channel width is recomputed from the new Width and the current InfoWidth before
            // the base handler runs its layout.
            tidkanalCtrl1.Width = this.Width - this.Padding.Right - this.InfoWidth;
            base.OnResize(e);
        }

        private void TkDay_MouseEnter(object sender, EventArgs e)
        {
            // Each enter handler sets its own flag, highlights the row and then raises Active. The
            // leave handlers reverse these steps.
            activeCtrl = true;
            UpdateBackColor(true);
            OnActive(e);
        }

        private void TkDay_MouseLeave(object sender, EventArgs e)
        {
            activeCtrl = false;
            UpdateBackColor(false);
            OnInActive(e);
        }

        private void tidkanalCtrl1_MouseEnter(object sender, EventArgs e)
        {
            activeTk = true;
            UpdateBackColor(true);
            OnActive(e);
        }

        private void tidkanalCtrl1_MouseLeave(object sender, EventArgs e)
        {
            activeTk = false;
            UpdateBackColor(false);
            OnInActive(e);
        }

		protected void UpdateBackColor(bool mouseOver)
		{
			// A non-editable row always gets notEditableColor, whatever the hover state. An
			// editable row shows SelectedColor under the pointer and ActiveColor otherwise.
			if(!Editable)
			{
				this.BackColor = notEditableColor;
			}
			else
			{
				if(mouseOver)
				{
					this.BackColor = this.SelectedColor;
				}
				else
				{
					this.BackColor = this.ActiveColor;
				}
			}
		}

		private void lblName_MouseEnter(object sender, EventArgs e)
		{
			this.activeLbl = true;
			UpdateBackColor(true);
			OnActive(e);
		}

		private void lblName_MouseLeave(object sender, System.EventArgs e)
		{
			this.activeLbl = false;
			UpdateBackColor(false);
			OnInActive(e);
		}

        private void tidkanalCtrl1_MouseDown(object sender, MouseEventArgs e)
		{
			// On an editable row, presses stay with the channel control for editing. Only a
			// non-editable row passes the press on to the row's own MouseDown.
			if(!Editable)
			{
				this.OnMouseDown(e);
			}
		}

		private void lblName_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.OnMouseDown(e);
		}

		private void tidkanalCtrl1_DoubleClick(object sender, System.EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		private void lblName_DoubleClick(object sender, System.EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		private void TkDay_DoubleClick(object sender, System.EventArgs e)
		{
		}

        #region Events

        /// <summary>
        /// Raises if the contents has changed
        /// </summary>
        public event FlexTimeEventHandler Changed;

        private bool saveNeeded = false;
        /// <summary>
        /// Indicates if changes has been made to the contents that must be saved
        /// </summary>
        public bool SaveNeeded
        {
            get
            {
                return saveNeeded;
            }
        }

        /// <summary>
        /// Resets the save status to unchanged
        /// </summary>
        public void SaveChanges()
        {
            this.saveNeeded = false;
        }

        /// <summary>
        /// Marks the contents as changed and dispatches the Changed event
        /// </summary>
        protected void OnChanged()
        {
            // The flag is set before Changed is raised, so handlers already see SaveNeeded as
            // true. Changed carries no sender or arguments.
            this.saveNeeded = true;
            if (null != Changed)
            {
                Changed();
            }
        }

        #endregion // Events

		/// <summary>
		/// Notification of a change
		/// </summary>
		private void tidkanalCtrl1_Changed()
		{
			this.OnChanged();
		}

		/// <summary>
		/// Dispatches the Active event with itself as sender
		/// </summary>
		/// <param name="e">Status on event</param>
		protected void OnActive(EventArgs e)
		{
			if(null != Active)
			{
				// The enter handlers set a flag before calling this method, so every enter raises
				// Active as long as a subscriber exists.
				if(this.activeCtrl || this.activeLbl || this.activeTk)
				{
					Active(this, e);
				}
			}
		}

		/// <summary>
		/// Dispatches the InActive event with itself as sender
		/// </summary>
		/// <param name="e">Status on event</param>
		protected void OnInActive(EventArgs e)
		{
			if(null != InActive)
			{
				// Leaving one part while another flag is still set raises nothing; InActive comes
				// only when the pointer has left all three.
				if(!this.activeCtrl && !this.activeLbl && !this.activeTk)
				{
					InActive(this, e);
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            try
            {
                // components is disposed only on an explicit dispose. Any exception from this step
                // or from the base dispose is caught and discarded.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch {}
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Tidkanal tidkanal1 = new Tidkanal();
            this.lblName = new System.Windows.Forms.Label();
            this.tidkanalCtrl1 = new FlexTime.TidkanalCtrl();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblName.Location = new System.Drawing.Point(5, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(105, 16);
            this.lblName.TabIndex = 4;
            this.lblName.Text = "Tidkanal Grupp 1";
            this.lblName.DoubleClick += new System.EventHandler(this.lblName_DoubleClick);
            this.lblName.MouseLeave += new System.EventHandler(this.lblName_MouseLeave);
            this.lblName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblName_MouseDown);
            this.lblName.MouseEnter += new System.EventHandler(this.lblName_MouseEnter);
            // 
            // tidkanalCtrl1
            // 
            this.tidkanalCtrl1.Dock = System.Windows.Forms.DockStyle.Right;
            this.tidkanalCtrl1.Editable = false;
            this.tidkanalCtrl1.Location = new System.Drawing.Point(127, 0);
            this.tidkanalCtrl1.Name = "tidkanalCtrl1";
            this.tidkanalCtrl1.Size = new System.Drawing.Size(277, 20);
            this.tidkanalCtrl1.Snap = 5;
            this.tidkanalCtrl1.TabIndex = 2;
            this.tidkanalCtrl1.Text = "tidkanalCtrl1";
            tidkanal1.Name = "";
            this.tidkanalCtrl1.Tidkanal = tidkanal1;
            this.tidkanalCtrl1.Changed += new FlexTime.FlexTimeEventHandler(this.tidkanalCtrl1_Changed);
            this.tidkanalCtrl1.DoubleClick += new System.EventHandler(this.tidkanalCtrl1_DoubleClick);
            this.tidkanalCtrl1.MouseLeave += new System.EventHandler(this.tidkanalCtrl1_MouseLeave);
            this.tidkanalCtrl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tidkanalCtrl1_MouseDown);
            this.tidkanalCtrl1.MouseEnter += new System.EventHandler(this.tidkanalCtrl1_MouseEnter);
            // 
            // TkDay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tidkanalCtrl1);
            this.Name = "TkDay";
            this.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.Size = new System.Drawing.Size(404, 20);
            this.DoubleClick += new System.EventHandler(this.TkDay_DoubleClick);
            this.MouseLeave += new System.EventHandler(this.TkDay_MouseLeave);
            this.MouseEnter += new System.EventHandler(this.TkDay_MouseEnter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
