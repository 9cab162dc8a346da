/*
 * Shows a tag's local schedule as a timeline above one editable row per day, read from a
 * TidDagCollection, plus an eve row and a holiday row whose source depends on the tag's settings.
 * SetTDC stores the collection and tag and calls InitLocalSchedule, which throws away all child
 * controls and builds them again; every copy, paste or drop calls it again so the rows show the
 * stored lists. Row edits come back through tkd_Changed and copies through CopyTkDay or
 * tkd_DragDrop. Each writes either into the collection, raising this control's Changed, or into
 * the tag's channel-specific special-day schedule, marking the client changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace FlexTime
{
	public class TkLocal : UserControl, Client.ILanguageSupport
	{
		#region private variables
		private System.Drawing.Color listBackColor = System.Drawing.Color.Beige;
		private System.Drawing.Color listForeColor = System.Drawing.Color.Black;
		private System.Drawing.Color activeColor = System.Drawing.Color.LightGray;
		private System.Drawing.Color inactiveColor = System.Drawing.Color.RosyBrown;
		private int rowHeight = 16;
		private Padding rowPadding = new Padding(0);
		private int infoWidth = 100;
		private int activeDay = -1;
		private int clickedDay = -1;
		private bool active = true;

		/// <summary>
		/// Row that last raised Active and has not since raised InActive; tkd_Changed writes back
		/// only this row.
		/// </summary>
		private TkDay activeTkDay = null;
		/// <summary>
		/// Row the context menu was opened on; Copy takes it as source, Paste as target.
		/// </summary>
		private TkDay activeTkRightClick = null;
		private Client.TSCTag activeTSCTag = null;
		/// <summary>
		/// Row saved by Copy, Copy to all or Copy to M-F, used as the source for Paste.
		/// </summary>
		private TkDay copyTkDay = null;
		/// <summary>
		/// Going by the indices InitLocalSchedule reads, entries 0 to 6 are week days, 7 the eve
		/// and 8 the holiday.
		/// </summary>
		private TidDagCollection tdc = null;
		private int nbrOfDays = 0;
		/// <summary>
		/// Width the child widths were last set for; OnResize acts only when it differs.
		/// </summary>
		private int lastWidth = 0;
		#endregion
			
		#region public constructor
		public TkLocal()
		{
			tdc = new TidDagCollection();
			lastWidth = Width;
			this.InitializeComponent();

			// LS.Lang keeps this handler until Dispose removes it.
			Client.LS.Lang.Initialize += this.InitLanguage;
		}
		#endregion

		#region public events
		public event FlexTimeEventHandler Changed;
		#endregion

		#region public properties
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				active = value;
			}
		}

		public string GetDayName(int dayOfWeek)
		{				
			// dayOfWeek 1 gives tag 0 and 0 wraps to tag 6, so the numbering is shifted by one
			// against the row tags; when no row carries that tag the result is an empty string.
			int day = dayOfWeek - 1;
			if (day < 0)
			{
				day = 6;
			}
			string ret = "";
			foreach (Control c in this.Controls)
			{
				if (c is TkDay && (int)((TkDay)c).Tag == day)
				{
					ret = ((TkDay)c).Name;
					break;
				}
			}
			return ret;
		}

		public OnOffList GetDayOnOffList(int dayOfWeek)
		{
			int day = dayOfWeek - 1;
			if (day < 0)
			{
				day = 6;
			}
			// Same mapping as GetDayName; with no matching row a new empty list is returned, never
			// null.
			OnOffList ret = new OnOffList();
			foreach (Control c in this.Controls)
			{
				if (c is TkDay && (int)((TkDay)c).Tag == day)
				{
					ret = ((TkDay)c).OnOffList;
					break;
				}
			}
			return ret;
		}

		public System.Drawing.Color ListBackColor
		{
			get
			{
				return listBackColor;
			}
			set
			{
				listBackColor = value;
			}
		}

		public System.Drawing.Color ListForeColor
		{
			get
			{
				return listForeColor;
			}
			set
			{
				listForeColor = value;
			}
		}

		public System.Drawing.Color ActiveColor
		{
			get
			{
				return activeColor;
			}
			set
			{
				activeColor = value;
			}
		}

		public System.Drawing.Color InActiveColor
		{
			get
			{
				return inactiveColor;
			}
			set
			{
				inactiveColor = value;
			}
		}

		public int RowHeight
		{
			get
			{
				return rowHeight;
			}
			set
			{
				rowHeight = value;
			}
		}

		public Padding RowPadding
		{
			get
			{
				return rowPadding;
			}
			set
			{
				rowPadding = value;
			}
		}

		public int InfoWidth
		{
			get
			{
				return infoWidth;
			}
			set
			{
				infoWidth = value;
			}
		}


		/// <summary>
		/// Lets the owner raise Changed, as the rows do after editing the collection.
		/// </summary>
		public void HasChanges()
		{
			OnChanged();
		}
		#endregion

		#region protected methods
		protected void OnChanged()
		{
			if (Changed != null)
			{
				Changed();
			}
		}
		#endregion

		#region public methods
		public void SetTDC(ref TidDagCollection tdc, Client.TSCTag tag)
		{
			// The collection is kept by reference, so row edits land in the caller's own
			// collection.
			this.tdc = tdc;
			this.activeTSCTag = tag;
			InitLocalSchedule();
		}

		public void InitLocalSchedule()
		{
			#region Suspend layout!
			SuspendLayout();
			nbrOfDays = 0;
			// Removing controls does not dispose them, so each rebuild disposes the old ones
			// first; going backwards keeps the indices valid while each Dispose takes its control
			// out of the collection.
			for (int i = Controls.Count - 1; i >= 0; i--)
				Controls[i].Dispose();
			Controls.Clear();
			#endregion
			#region Create timeline
			TimeLine tl = new TimeLine();
			// The timeline is shifted right by infoWidth, the same InfoWidth each row is given, so
			// its scale lines up with the part of each row past that width.
			tl.Location = new System.Drawing.Point(this.Padding.Left + infoWidth, this.Padding.Top);
			tl.Size = new System.Drawing.Size(this.Width - Padding.Left - Padding.Right - infoWidth, 30);
			int nextTop = Padding.Top + 30;
			#endregion
			#region Create Today schedule and schedule for coming days if they exist
			nbrOfDays = tdc.Count;
			int scheduleIndex;
			// At most seven day rows, fewer when the collection is shorter; row tag i is
			// collection index i.
			for (int dayOfWeek = 0; dayOfWeek < Math.Min(nbrOfDays, 7); dayOfWeek++)
			{
				TkDay tkd = new TkDay();
				tkd.AllowDrop = true;
				tkd.Editable = active;
				tkd.Active += new EventHandler(tkd_Active);
				tkd.InActive += new EventHandler(tkd_InActive);
				tkd.Changed += new FlexTimeEventHandler(tkd_Changed);
				tkd.DragEnter += new DragEventHandler(tkd_DragEnter);
				tkd.DragDrop += new DragEventHandler(tkd_DragDrop);
				tkd.MouseDown += new MouseEventHandler(tkd_MouseDown);

				tkd.SelectedColor = activeColor;
				tkd.ActiveColor = listBackColor;
				tkd.NotEditableColor = inactiveColor;

				tkd.Name = tdc[dayOfWeek].Dagar.Name;
				tkd.OnOffList = tdc[dayOfWeek].Tidkanal.OnOff;
				tkd.Tag = dayOfWeek;

				tkd.Location = new System.Drawing.Point(Padding.Left, nextTop);
				tkd.Width = Width - Padding.Left - Padding.Right;
				tkd.Height = rowHeight;
				tkd.InfoWidth = infoWidth;
				nextTop = tkd.Bottom + rowPadding.Bottom;
				Controls.Add(tkd);
			}
			scheduleIndex = 7;
			#endregion
			#region Create Eve Day schedule if it exists
			// The eve comes from the collection (index 7, tag 7) when UseEve is set, an eighth
			// entry exists and the tag is INACTIVE or SpecialDays[0] is neither 1 nor a shared
			// time schedule index. Otherwise, for a tag that is not INACTIVE, 1 shows the tag's
			// channel-specific schedule and values from TIMESCHEDULE_MININDEX up show that shared
			// time schedule.
			if (activeTSCTag.UseEve && nbrOfDays > 7 && (activeTSCTag.Behaviour == Client.TSCTagBehaviourTypes.INACTIVE || ((activeTSCTag.SpecialDays[0] != 1) && (activeTSCTag.SpecialDays[0] < Client.Constants.TIMESCHEDULE_MININDEX))))
			{
				#region Create eve day schedule from day collection
				TkDay tkd = new TkDay();
				tkd.AllowDrop = true;
				tkd.Editable = active;
				tkd.Active += new EventHandler(tkd_Active);
				tkd.InActive += new EventHandler(tkd_InActive);
				tkd.Changed += new FlexTimeEventHandler(tkd_Changed);
				tkd.DragEnter += new DragEventHandler(tkd_DragEnter);
				tkd.DragDrop += new DragEventHandler(tkd_DragDrop);
				tkd.MouseDown += new MouseEventHandler(tkd_MouseDown);

				tkd.SelectedColor = activeColor;
				tkd.ActiveColor = listBackColor;
				tkd.NotEditableColor = inactiveColor;

				tkd.Name = tdc[scheduleIndex].Dagar.Name;
				tkd.OnOffList = tdc[scheduleIndex].Tidkanal.OnOff;
				tkd.Tag = scheduleIndex;
				
				tkd.Location = new System.Drawing.Point(Padding.Left, nextTop);
				tkd.Width = Width - Padding.Left - Padding.Right;
				tkd.Height = rowHeight;
				tkd.InfoWidth = infoWidth;
				nextTop = tkd.Bottom + rowPadding.Bottom;
				Controls.Add(tkd);
				scheduleIndex++;
				#endregion
			}
			else if (activeTSCTag.Behaviour != Client.TSCTagBehaviourTypes.INACTIVE && (activeTSCTag.SpecialDays[0] == 1 || activeTSCTag.SpecialDays[0] >= Client.Constants.TIMESCHEDULE_MININDEX))
			{
				#region Create eve day schedule
				TkDay tkd = new TkDay();
				tkd.AllowDrop = true;
				tkd.Editable = active;
				tkd.Active += new EventHandler(tkd_Active);
				tkd.InActive += new EventHandler(tkd_InActive);
				tkd.Changed += new FlexTimeEventHandler(tkd_Changed);
				tkd.DragEnter += new DragEventHandler(tkd_DragEnter);
				tkd.DragDrop += new DragEventHandler(tkd_DragDrop);
				tkd.MouseDown += new MouseEventHandler(tkd_MouseDown);

				tkd.SelectedColor = activeColor;
				tkd.ActiveColor = listBackColor;
				tkd.NotEditableColor = inactiveColor;

				tkd.Name = Client.LS.Lang["Eve", "Afton"];
				if (activeTSCTag.SpecialDays[0] == 1)
				{
					tkd.OnOffList = Common.StartStop2OnOff(activeTSCTag.ChannelSpecificSpecialDaySchedule[0].StartStopTime);
					// Tag 17 is not a collection index; tkd_Changed, the drop handler and
					// CopyTkDay look for it to write into ChannelSpecificSpecialDaySchedule[0]
					// instead.
					tkd.Tag = 17;
				}
				else
				{
					// A shared time schedule is shown read-only here, so it cannot be edited or
					// dropped onto from this control.
					tkd.Editable = false;
					// Example: with TIMESCHEDULE_MININDEX m, SpecialDays[0] of m + 2 shows
					// timeSchedules[2].
					tkd.OnOffList = Common.StartStop2OnOff(Client.FTClient.Client.Schedules.timeSchedules[activeTSCTag.SpecialDays[0] - Client.Constants.TIMESCHEDULE_MININDEX].StartStopTime);
					tkd.Tag = 17;
				}

				tkd.Location = new System.Drawing.Point(Padding.Left, nextTop);
				tkd.Width = Width - Padding.Left - Padding.Right;
				tkd.Height = rowHeight;
				tkd.InfoWidth = infoWidth;
				nextTop = tkd.Bottom + rowPadding.Bottom;
				Controls.Add(tkd);
				scheduleIndex++;
				#endregion
			}
			#endregion
			#region Create Holiday schedule if it exists
			// The holiday block follows the eve block in the collection, shown or not.
			if (nbrOfDays > 8)
				scheduleIndex = 8;
			// Same rules as the eve row, with SpecialDays[1], collection index 8 and tag 18.
			if (activeTSCTag.UseHoliday && nbrOfDays > 7 && (activeTSCTag.Behaviour == Client.TSCTagBehaviourTypes.INACTIVE || ((activeTSCTag.SpecialDays[1] != 1) && (activeTSCTag.SpecialDays[1] < Client.Constants.TIMESCHEDULE_MININDEX))))
			{
				#region Create holiday schedule from day collection
				TkDay tkd = new TkDay();
				tkd.AllowDrop = true;
				tkd.Editable = active;
				tkd.Active += new EventHandler(tkd_Active);
				tkd.InActive += new EventHandler(tkd_InActive);
				tkd.Changed += new FlexTimeEventHandler(tkd_Changed);
				tkd.DragEnter += new DragEventHandler(tkd_DragEnter);
				tkd.DragDrop += new DragEventHandler(tkd_DragDrop);
				tkd.MouseDown += new MouseEventHandler(tkd_MouseDown);

				tkd.SelectedColor = activeColor;
				tkd.ActiveColor = listBackColor;
				tkd.NotEditableColor = inactiveColor;

				tkd.Name = tdc[scheduleIndex].Dagar.Name;
				tkd.OnOffList = tdc[scheduleIndex].Tidkanal.OnOff;
				tkd.Tag = scheduleIndex;
				
				tkd.Location = new System.Drawing.Point(Padding.Left, nextTop);
				tkd.Width = Width - Padding.Left - Padding.Right;
				tkd.Height = rowHeight;
				tkd.InfoWidth = infoWidth;
				nextTop = tkd.Bottom + rowPadding.Bottom;
				Controls.Add(tkd);
				scheduleIndex++;
				#endregion
			}
			else if (activeTSCTag.Behaviour != Client.TSCTagBehaviourTypes.INACTIVE && (activeTSCTag.SpecialDays[1] == 1 || activeTSCTag.SpecialDays[1] >= Client.Constants.TIMESCHEDULE_MININDEX))
			{
				#region Create holiday
				TkDay tkd = new TkDay();
				tkd.AllowDrop = true;
				tkd.Editable = active;
				tkd.Active += new EventHandler(tkd_Active);
				tkd.InActive += new EventHandler(tkd_InActive);
				tkd.Changed += new FlexTimeEventHandler(tkd_Changed);
				tkd.DragEnter += new DragEventHandler(tkd_DragEnter);
				tkd.DragDrop += new DragEventHandler(tkd_DragDrop);
				tkd.MouseDown += new MouseEventHandler(tkd_MouseDown);

				tkd.SelectedColor = activeColor;
				tkd.ActiveColor = listBackColor;
				tkd.NotEditableColor = inactiveColor;

				tkd.Name = Client.LS.Lang["Holiday", "Helgdag"];
				if (activeTSCTag.SpecialDays[1] == 1)
				{
					tkd.OnOffList = Common.StartStop2OnOff(activeTSCTag.ChannelSpecificSpecialDaySchedule[1].StartStopTime);
					// Tag 18 routes writes to ChannelSpecificSpecialDaySchedule[1], as tag 17 does
					// for the eve.
					tkd.Tag = 18;
				}
				else
				{
					tkd.Editable = false;
					tkd.OnOffList = Common.StartStop2OnOff(Client.FTClient.Client.Schedules.timeSchedules[activeTSCTag.SpecialDays[1] - Client.Constants.TIMESCHEDULE_MININDEX].StartStopTime);
					tkd.Tag = 18;
				}

				tkd.Location = new System.Drawing.Point(Padding.Left, nextTop);
				tkd.Width = Width - Padding.Left - Padding.Right;
				tkd.Height = rowHeight;
				tkd.InfoWidth = infoWidth;
				nextTop = tkd.Bottom + rowPadding.Bottom;
				Controls.Add(tkd);
				scheduleIndex++;
				#endregion
			}
			#endregion
			// The timeline is added after the rows, so it lies beneath them in z-order. Example:
			// Padding.Top 0, rowHeight 16, rowPadding 0 and seven rows give nextTop 30 + 7 * 16 =
			// 142 and a timeline height of 126.
			tl.Height = nextTop - rowHeight;
			Controls.Add(tl);
			#region Resume layout!
			ResumeLayout(false);
			#endregion
		}

		private void tkd_Changed()
		{
			#region Verify new schedule
			if (activeTkDay != null)
			{
				// The eve row writes into the tag only when the tag is AUTO and SpecialDays[0] is
				// 1; the row's OnOff list is converted to start/stop form and the tag is flagged
				// so its update includes that schedule.
				if ((int)activeTkDay.Tag == 17 && activeTSCTag != null && activeTSCTag.Behaviour == Client.TSCTagBehaviourTypes.AUTO && activeTSCTag.SpecialDays[0] == 1)
				{
					activeTSCTag.ChannelSpecificSpecialDaySchedule[0].StartStopTime = Common.OnOff2StartStop(activeTkDay.OnOffList);
					activeTSCTag.SetUpdateFlag(Client.TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
					Client.FTClient.Client.HasChanges();
				}
				else if ((int)activeTkDay.Tag == 18 && activeTSCTag != null && activeTSCTag.Behaviour == Client.TSCTagBehaviourTypes.AUTO && activeTSCTag.SpecialDays[1] == 1)
				{
					activeTSCTag.ChannelSpecificSpecialDaySchedule[1].StartStopTime = Common.OnOff2StartStop(activeTkDay.OnOffList);
					activeTSCTag.SetUpdateFlag(Client.TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
					Client.FTClient.Client.HasChanges();
				}
				else
				{
					// Every other row, including eve and holiday rows taken from the collection,
					// writes back at its tag, which equals its collection index.
					tdc[(int)activeTkDay.Tag].Tidkanal.OnOff = activeTkDay.OnOffList;
					HasChanges();
				}
			}
			#endregion
		}

		private void tkd_InActive(object sender, EventArgs e)
		{
			activeTkDay = null;
		}
		
		private void tkd_Active(object sender, EventArgs e)
		{
			activeTkDay = (TkDay)sender;
		}
		
		private void tkd_DragEnter(object sender, DragEventArgs e)
		{
			// Only TkDay data dropped onto an editable row is accepted, and only as a copy.
			if (e.Data.GetDataPresent(typeof(TkDay)) && ((TkDay)sender).Editable)
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}
		
		private void tkd_DragDrop(object sender, DragEventArgs e)
		{
			TkDay _srcTkDay, _dstTkDay;
			int src, dst;

			_srcTkDay = (TkDay)e.Data.GetData(typeof(TkDay));
			src = (int)_srcTkDay.Tag;
			_dstTkDay = (TkDay)sender;
			dst = (int)_dstTkDay.Tag;
			if (src != dst && _dstTkDay.Editable)
			{
				// Bit 8 of KeyState is the Ctrl key: only a Ctrl drop copies, and a plain drop
				// shows a hint instead.
				if (e.Data.GetDataPresent(typeof(TkDay)) && ((e.KeyState & 8) == 8))
				{
					if (dst == 17 && activeTSCTag != null && activeTSCTag.Behaviour != Client.TSCTagBehaviourTypes.INACTIVE && activeTSCTag.SpecialDays[0] == 1)
					{
						activeTSCTag.ChannelSpecificSpecialDaySchedule[0].StartStopTime = Common.OnOff2StartStop(_srcTkDay.OnOffList);
						activeTSCTag.SetUpdateFlag(Client.TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
						Client.FTClient.Client.HasChanges();
					}
					else if (dst == 18 && activeTSCTag != null && activeTSCTag.Behaviour != Client.TSCTagBehaviourTypes.INACTIVE && activeTSCTag.SpecialDays[1] == 1)
					{
						activeTSCTag.ChannelSpecificSpecialDaySchedule[1].StartStopTime = Common.OnOff2StartStop(_srcTkDay.OnOffList);
						activeTSCTag.SetUpdateFlag(Client.TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
						Client.FTClient.Client.HasChanges();
					}
					else
					{
						// The list is copied so the two rows do not share one OnOffList
						// afterwards.
						tdc[dst].Tidkanal.OnOff = ((TkDay)e.Data.GetData(typeof(TkDay))).OnOffList.Copy();
						HasChanges();
					}
					// Rebuilding makes every row show the lists now stored, including a
					// special-day row written through the tag.
					InitLocalSchedule();
				}
				else
				{
					MessageBox.Show(this, Client.LS.Lang["HoldCtrlToCopy", "Håll inne CTRL för att kopiera"], Client.LS.Lang["Suggestion", "Tips"], MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		private void tkd_MouseDown(object sender, MouseEventArgs e)
		{
			if (active)
			{
				if (e.Button == MouseButtons.Left)
				{
					// DoDragDrop does not return until the drag ends; the row itself is the
					// dragged data that tkd_DragDrop reads back.
					DoDragDrop(sender, DragDropEffects.Copy);
				}
				else if (e.Button == MouseButtons.Right)
				{
					activeTkRightClick = (TkDay)sender;
					// The row is remembered before the menu opens, since the menu items act on it
					// when clicked later.
					mnuCopy.Show(Control.MousePosition);
				}
			}
		}
		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Only width changes matter, since rows keep their own heights; the timeline stays
			// infoWidth narrower than the rows.
			if (this.Width != lastWidth)
			{
				lastWidth = this.Width;
				foreach (Control c in this.Controls)
				{
					if (c is TimeLine)
						c.Width = this.Width - this.Padding.Left - this.Padding.Right - infoWidth;
					else if (c is TkDay)
						c.Width = this.Width - this.Padding.Left - this.Padding.Right;
				}
				this.Refresh();
			}
		}	

		protected void CopyTkDay(TkDay fromTkDay, TkDay toTkDay)
		{
			int src = (int)fromTkDay.Tag;
			int dst = (int)toTkDay.Tag;
			
			// A row is never copied onto itself, and read-only rows, such as a shared time
			// schedule, never receive a copy.
			if (fromTkDay != toTkDay && toTkDay.Editable)
			{
				if (dst == 17 && activeTSCTag != null && activeTSCTag.Behaviour != Client.TSCTagBehaviourTypes.INACTIVE && activeTSCTag.SpecialDays[0] == 1)
				{
					activeTSCTag.ChannelSpecificSpecialDaySchedule[0].StartStopTime = Common.OnOff2StartStop(fromTkDay.OnOffList);
					activeTSCTag.SetUpdateFlag(Client.TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
					Client.FTClient.Client.HasChanges();
				}
				else if (dst == 18 && activeTSCTag != null && activeTSCTag.Behaviour != Client.TSCTagBehaviourTypes.INACTIVE && activeTSCTag.SpecialDays[1] == 1)
				{
					activeTSCTag.ChannelSpecificSpecialDaySchedule[1].StartStopTime = Common.OnOff2StartStop(fromTkDay.OnOffList);
					activeTSCTag.SetUpdateFlag(Client.TSCTagUpdateFlags.CHANNELSPECIFICSPECIALDAYSCHEDULE);
					Client.FTClient.Client.HasChanges();
				}
				else
				{
					tdc[dst].Tidkanal.OnOff = fromTkDay.OnOffList.Copy();
					HasChanges();
				}
				InitLocalSchedule();
			}
		}

		private void muiCopy_Click(object sender, EventArgs e)
		{
			if (activeTkRightClick != null)
			{
				copyTkDay = activeTkRightClick;
				// Paste starts disabled in InitializeComponent and is enabled once a source row is
				// saved.
				muiPaste.Enabled = true;
			}
		}
		
		private void muiPaste_Click(object sender, EventArgs e)
		{
			if (activeTkRightClick != null)
			{
				// Paste is enabled only after a copy, so copyTkDay is set by the time this runs.
				CopyTkDay(copyTkDay, activeTkRightClick);
			}
		}
		
		private void muiCopyToAll_Click(object sender, EventArgs e)
		{
			if (activeTkRightClick != null)
			{
				copyTkDay = activeTkRightClick;
				muiPaste.Enabled = true;

				// Controls[i] is read anew on each pass because each CopyTkDay rebuilds the child
				// controls; the type check skips the timeline.
				for (int i = 0; i < Controls.Count; i++)
				{
					if (Controls[i] is TkDay)
					{
						CopyTkDay(copyTkDay, (TkDay)Controls[i]);
					}
				}
			}
		}
		
		private void muiCopyToMF_Click(object sender, EventArgs e)
		{
			int i;
			int iterations;

			if (activeTkRightClick != null)
			{
				copyTkDay = activeTkRightClick;
				muiPaste.Enabled = true;

				// Copies to the first five rows, tags 0 to 4: iterations starts at 1 and the fifth
				// copy raises it to 6.
				iterations = 1;
				for (i = 0; i < Controls.Count; i++)
				{
					if (Controls[i] is TkDay)
					{
						CopyTkDay(copyTkDay, (TkDay)Controls[i]);
						iterations++;
						if (iterations >= 6)
							break;
					}
				}
			}
		}

		public void InitLanguage()
		{
			// Language changes may be raised on another thread; Invoke runs this on the GUI thread
			// and waits for it.
			if (Client.ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
			{
				Invoke(new Client.LanguageInitEventHandler(InitLanguage));
				return;
			}
			muiCopy.Text = Client.LS.Lang["Copy", "Kopiera"];
			muiPaste.Text = Client.LS.Lang["Paste", "Klistra in"];
			muiCopyToAll.Text = Client.LS.Lang["CopyToAll", "Kopiera till alla"];
			muiCopyToMF.Text = Client.LS.Lang["CopyMtoF", "Kopiera till m-f"];
		}


		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (activeTkDay != null)
			{
				activeTkDay.Dispose();
				activeTkDay = null;
			}
			if (activeTkRightClick != null)
			{
				activeTkRightClick.Dispose();
				activeTkRightClick = null;
			}
			activeTSCTag = null;			
			// Removes the handler the constructor added, so LS.Lang stops calling this control.
			Client.LS.Lang.Initialize -= this.InitLanguage;
			if (copyTkDay != null)
			{
				copyTkDay.Dispose();
				copyTkDay = null;
			}
			if (tdc != null)
			{
				tdc.Clear();
				tdc = null;
			}			
			try
			{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			}
			catch
			{}
		}
		#endregion

		#endregion

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mnuCopy = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.muiCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.muiPaste = new System.Windows.Forms.ToolStripMenuItem();
			this.muiCopyToAll = new System.Windows.Forms.ToolStripMenuItem();
			this.muiCopyToMF = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuCopy.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuCopy
			// 
			this.mnuCopy.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.muiCopy,
            this.muiPaste,
            this.muiCopyToAll,
            this.muiCopyToMF});
			this.mnuCopy.Name = "mnuCopy";
			this.mnuCopy.Size = new System.Drawing.Size(154, 114);
			// 
			// muiCopy
			// 
			this.muiCopy.Name = "muiCopy";
			this.muiCopy.Size = new System.Drawing.Size(153, 22);
			this.muiCopy.Text = "Kopiera";
			this.muiCopy.Click += new System.EventHandler(this.muiCopy_Click);
			// 
			// muiPaste
			// 
			this.muiPaste.Enabled = false;
			this.muiPaste.Name = "muiPaste";
			this.muiPaste.Size = new System.Drawing.Size(153, 22);
			this.muiPaste.Text = "Klistra in";
			this.muiPaste.Click += new System.EventHandler(this.muiPaste_Click);
			// 
			// muiCopyToAll
			// 
			this.muiCopyToAll.Name = "muiCopyToAll";
			this.muiCopyToAll.Size = new System.Drawing.Size(153, 22);
			this.muiCopyToAll.Text = "Kopiera till alla";
			this.muiCopyToAll.Click += new System.EventHandler(this.muiCopyToAll_Click);
			// 
			// muiCopyToMF
			// 
			this.muiCopyToMF.Name = "muiCopyToMF";
			this.muiCopyToMF.Size = new System.Drawing.Size(153, 22);
			this.muiCopyToMF.Text = "Kopiera till m-f";
			this.muiCopyToMF.Click += new System.EventHandler(this.muiCopyToMF_Click);
			// 
			// TkLocal
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TkLocal";
			this.Size = new System.Drawing.Size(543, 183);
			this.mnuCopy.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private IContainer components;
		private System.Windows.Forms.ContextMenuStrip mnuCopy;
		private System.Windows.Forms.ToolStripMenuItem muiCopy;
		private System.Windows.Forms.ToolStripMenuItem muiPaste;
		private System.Windows.Forms.ToolStripMenuItem muiCopyToAll;
		private System.Windows.Forms.ToolStripMenuItem muiCopyToMF;
	}
}
