/*
 * Edits one TSCTag in place inside a WinForms panel. LoadTSCTag keeps the tag and its tree node
 * and calls RefreshTag, which copies the fields into the controls while the loading flag is
 * raised. After that, each control's handler writes its value back into the same object and calls
 * OnChanged, which sets saveNeeded and raises Changed. Text and combo fields write on every
 * change. The two interval boxes and the local time write only in Validated, after Validating
 * accepts the text. The overwrite mode is stored as DDCSaveDayToDDCEnabled plus -1 markers on day,
 * time and interval, and the four radio buttons translate to and from that encoding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using FlexTime.Client;

namespace FlexTime
{
	/// <summary>
	/// Editor panel for one TSCTag. Edits are written straight into the loaded tag object and raise
	/// Changed, and nothing is copied back on save.
	/// </summary>
	public class TSCTagEdit : UserControl, IFlexTimeUIComponent, ILanguageSupport
	{
		/// <summary>
		/// While true, every change handler skips writing to the tag. This lets RefreshTag fill the
		/// controls without marking the tag as changed.
		/// </summary>
		private bool loading = false;
		/// <summary>
		/// Set by OnChanged and cleared by ClearSave and SaveChanges. The public SaveNeeded setter
		/// can also change it from outside.
		/// </summary>
		private bool saveNeeded = false;

		/// <summary>
		/// Every handler writes straight into this object, so LoadTSCTag must run before the user
		/// can edit anything.
		/// </summary>
		private TSCTag tscTag;
		/// <summary>
		/// Its Text mirrors the tag description while the user types.
		/// </summary>
		private TreeNode treeNode;

		public TSCTagEdit()
		{
			// The language hook is attached before InitializeComponent, so InitLanguage can be
			// raised as soon as the controls exist.
			LS.Lang.Initialize += InitLanguage;

			InitializeComponent();

			// cmbDDCtyp is not filled in the constructor. It stays empty until a DDCdriver change
			// arrives through this subscription.
			ClientParameters.Parameters.Changed += Parameters_Changed;

			// The Citect text boxes get no TextChanged wiring in InitializeComponent, so their
			// handlers are attached here.
			txtExpressionOff.TextChanged += new EventHandler(txtExpressionOff_TextChanged);
			txtExpressionOn.TextChanged += new EventHandler(txtExpressionOn_TextChanged);
			txtExpressionLocal.TextChanged += new EventHandler(txtExpressionLocal_TextChanged);
			txtStatusTag.TextChanged += new EventHandler(txtStatusTag_TextChanged);
			txtWatchdogTag.TextChanged += new EventHandler(txtWatchdogTag_TextChanged);
			txtTagNoPar.TextChanged += new EventHandler(txtTagNoPar_TextChanged);

			// Item index equals the start/stop count: index 0 is "0 (Inaktiv)", then "1".."5".
			// SelectedIndex is stored directly as DDCSaveNumberOnOff.
			cmbNbrStartStop.Items.Clear();
			cmbNbrStartStop.Items.Add("0 (Inaktiv)");
			// Each new item's text is the current count, so the item added when Count is 3 is "3".
			while (cmbNbrStartStop.Items.Count < 6)
				cmbNbrStartStop.Items.Add(cmbNbrStartStop.Items.Count.ToString());

			// Watchdog Behaviour
			cmbWatchdogBehaviour.Items.Add(new ListItem(LS.Lang["Standard", "Standard"], (int)WhatchdogBehaviourTypes.DEFAULT));
			// Each entry carries the enum value, and RefreshTag selects by that value rather than
			// by position, so the order here only affects display.
			cmbWatchdogBehaviour.Items.Add(new ListItem(LS.Lang["Increase", "Öka"], (int)WhatchdogBehaviourTypes.INCREASE));
			cmbWatchdogBehaviour.Items.Add(new ListItem(LS.Lang["SetToZero", "Sätt till 0"], (int)WhatchdogBehaviourTypes.SET_TO_0));
			cmbWatchdogBehaviour.Items.Add(new ListItem(LS.Lang["SetToOne", "Sätt till 1"], (int)WhatchdogBehaviourTypes.SET_TO_1));
			cmbWatchdogBehaviour.Items.Add(new ListItem(LS.Lang["Toggle", "Togglande"], (int)WhatchdogBehaviourTypes.TOGGLE));

			// Read/Write Behaviour
			cmbBehaviour.Items.Add(new ListItem(LS.Lang["Standard", "Standard"], (int)ReadWriteTypes.DEFAULT));
			// These entries use the same value-carrying ListItem, and cmbBehaviour's handler casts
			// Value back to ReadWriteTypes.
			cmbBehaviour.Items.Add(new ListItem(LS.Lang["ReadThenWrite", "Läs först, skriv sen"], (int)ReadWriteTypes.READ_FIRST_THEN_WRITE));
			cmbBehaviour.Items.Add(new ListItem(LS.Lang["WriteOnChange", "Skriv vid ändring"], (int)ReadWriteTypes.WRITE_ON_CHANGE));

			// Write Cycle
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["Standard", "Standard"], (int)WriteCycleTypes.DEFAULT));
			// With DropDownList style, the user can only pick one of these eight entries.
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["WriteEveryCycle", "Skriv varje cykel"], (int)WriteCycleTypes.WRITE_EVERY_CYCLE));
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["Write5min", "Var 5:e minut"], (int)WriteCycleTypes.WRITE_FIVE_MIN));
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["Write10min", "Var 10:e minut"], (int)WriteCycleTypes.WRITE_TEN_MIN));
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["Write30min", "Var 30:e minut"], (int)WriteCycleTypes.WRITE_THIRTY_MIN));
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["WriteEveryHour", "Varje timme"], (int)WriteCycleTypes.WRITE_HOUR));
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["WriteEveryDay", "Varje dag"], (int)WriteCycleTypes.WRITE_DAY));
			cmbWriteCycle.Items.Add(new ListItem(LS.Lang["WriteOnChange", "Skriv vid ändring"], (int)WriteCycleTypes.WRITE_ON_CHANGE_ONLY));
		}

		/// <summary>
		/// Keeps the combos in step with client parameters that may arrive after construction.
		/// </summary>
		private void Parameters_Changed(ParameterTypes type)
		{
			// Parameter types other than these two are ignored.
			switch (type)
			{
				// Example: with six items and MaxOnOffs 8, the loop below adds "6", "7" and "8",
				// giving nine items. This path does not check Constants.MAX_START_STOP.
				case ParameterTypes.MaxOnOffs:
					// Only adds items, never removes them, so the list holds indices 0..MaxOnOffs.
					// A lower MaxOnOffs leaves the extra entries in place.
					while (cmbNbrStartStop.Items.Count <= ClientParameters.Parameters.MaxOnOffs)
						cmbNbrStartStop.Items.Add(cmbNbrStartStop.Items.Count.ToString());
					break;
				// Rebuilt from scratch each time. Values are 1-based (the first driver is 1), and
				// Tag holds the driver string that is stored in the tag.
				case ParameterTypes.DDCdriver:
					// Clearing also drops the current selection. The tag's stored driver is mapped
					// back onto a name only on the next RefreshTag.
					cmbDDCtyp.Items.Clear();
					/* Fyll cmbDDCtyp /*/
					for (int i = 0; i < ClientParameters.Parameters.DDCdrivers.Count; i++)
						cmbDDCtyp.Items.Add(new ListItem(
							ClientParameters.Parameters.DDCdrivers[i].Name,
							i + 1,
							ClientParameters.Parameters.DDCdrivers[i].Driver)
						);
					break;
			}
		}

		/// <summary>
		/// Replaces the edited tag and its tree node. The tree node may be null; only the
		/// description handler touches it, and it checks for null.
		/// </summary>
		public void LoadTSCTag(ref TSCTag tag, ref TreeNode node)
		{
			// RefreshTag raises and clears the flag on its own, so the flag is already false when
			// it returns here.
			loading = true;

			// Only the references are kept, and the ref parameters are never reassigned. Edits
			// land in the caller's own objects.
			tscTag = tag;
			treeNode = node;

			RefreshTag();

			loading = false;
		}

		/// <summary>
		/// Copies every tag field into the controls under the loading flag, so no handler writes
		/// back or raises Changed.
		/// </summary>
		public void RefreshTag()
		{
			loading = true;

			txtDescription.Text = tscTag.Description;
			txtCategory.Text = tscTag.Category;
			txtPicture.Text = tscTag.PictureName;

			txtExpressionOff.Text = tscTag.ExpressionOff;
			txtExpressionOn.Text = tscTag.ExpressionOn;
			txtExpressionLocal.Text = tscTag.ExpressionLocal;
			txtStatusTag.Text = tscTag.StatusTag;

			txtWatchdogTag.Text = tscTag.WatchdogTag;
			// The interval is shown as plain integer text. It is read back only through
			// txtWatchdogInterval_Validated.
			txtWatchdogInterval.Text = tscTag.WatchdogInterval.ToString();
			// If no item matches, the previous selection stays and no event is raised.
			foreach (ListItem li in cmbWatchdogBehaviour.Items)
				if (li.Value == (int)tscTag.WatchdogBehaviour)
				{
					// Setting SelectedItem raises SelectedIndexChanged, but the raised loading
					// flag turns that handler into a no-op.
					cmbWatchdogBehaviour.SelectedItem = li;
					break;
				}

			foreach (ListItem li in cmbBehaviour.Items)
				if (li.Value == (int)tscTag.ReadCompareWrite)
				{
					cmbBehaviour.SelectedItem = li;
					break;
				}

			foreach (ListItem li in cmbWriteCycle.Items)
				if (li.Value == (int)tscTag.WriteEveryCycle)
				{
					cmbWriteCycle.SelectedItem = li;
					break;
				}

			txtTagNoPar.Text = tscTag.TagNoPar;
			// The stored DDCType is a driver string. It is first placed as text, then replaced by
			// the display name when it matches a driver's Tag. An unmatched value stays as free
			// text.
			cmbDDCtyp.Text = tscTag.DDCType;
			// Example: a stored DDCType equal to a driver's Tag selects that item and shows its
			// Name. A value that matches no Tag stays visible as typed text, and GetDDCTyp later
			// returns it unchanged.
			foreach (ListItem li in cmbDDCtyp.Items)
				if (cmbDDCtyp.Text == (string)li.Tag)
				{
					cmbDDCtyp.SelectedItem = li;
					cmbDDCtyp.Text = li.Text;
				}

			// Grows the start/stop list so a stored count can be selected. Growth stops once the
			// list holds 17 items (indices 0..16).
			while (cmbNbrStartStop.Items.Count <= tscTag.DDCSaveNumberOnOff && cmbNbrStartStop.Items.Count <= Constants.MAX_START_STOP)
				cmbNbrStartStop.Items.Add(cmbNbrStartStop.Items.Count.ToString());
			// Setting SelectedIndex to a value outside the list throws. The exception is swallowed
			// and the previous selection stays.
			try
			{
				// Example: with six items and a stored count of 9, the loop above adds "6" to "9",
				// so index 9 exists and this assignment succeeds.
				cmbNbrStartStop.SelectedIndex = tscTag.DDCSaveNumberOnOff;
			}
			catch {}
			// cmbNbrSpcd is hidden in the layout but still mirrors NbrSpcd. Its six designer items
			// cover indices 0 to 5.
			cmbNbrSpcd.SelectedIndex = tscTag.NbrSpcd;
			// Only an exact true checks the box.
			cbxEve.Checked = tscTag.UseEve == true;
			cbxHoliday.Checked = tscTag.UseHoliday == true;

			// The overwrite mode comes from the -1 markers. Day, time and interval all -1 means
			// Standard. Day or time set with interval -1 means Day and Time. Only the interval
			// set means Free interval. An enabled flag other than 1 means Inactive.
			if (tscTag.DDCSaveDayToDDCEnabled == 1)
			{
				// The patterns are tested in order. A mix none of them covers, such as day 2 with
				// interval 60, falls through all three and leaves the controls showing the
				// previous tag's mode.
				if (tscTag.DDCSaveDay == -1 &&
					tscTag.DDCSaveTime == -1 &&
					tscTag.DDCSaveInterval == -1)
				{
					// Setting Checked raises CheckedChanged on the radio buttons, but their
					// handlers do nothing while loading is true.
					rdbInactive.Checked = false;
					rdbStandard.Checked = true;
					rdbInterval.Checked = false;
					rdbDayTime.Checked = false;

					txtLocalInterval.Enabled = false;
					cmbLocalDay.Enabled = false;
					txtLocalTime.Enabled = false;

					txtLocalInterval.Text = ""; /* Inaktiv tag */
					cmbLocalDay.SelectedItem = null;
					txtLocalTime.Text = "";
				}
				else if ((tscTag.DDCSaveDay > -1 ||
						  tscTag.DDCSaveTime > -1) &&
						 tscTag.DDCSaveInterval == -1)
				{
					rdbInactive.Checked = false;
					rdbStandard.Checked = false;
					rdbInterval.Checked = false;
					rdbDayTime.Checked = true;

					// A day of -1 paired with a set time still lands in this branch. SelectedIndex
					// -1 then leaves the day combo empty.
					txtLocalTime.Enabled = true;
					cmbLocalDay.Enabled = true;
					txtLocalInterval.Enabled = false;

					// cmbLocalDay index 0 is Söndag, so DDCSaveDay 0..6 maps directly onto the day
					// list.
					cmbLocalDay.SelectedIndex = tscTag.DDCSaveDay;
					// Example: DDCSaveTime 27000 shows "07:30". A value of -1 leaves the masked
					// box empty.
					txtLocalTime.Text = tscTag.DDCSaveTime > -1 ? GetLocalTimeFromInt(tscTag.DDCSaveTime) : "";
				}
				else if (tscTag.DDCSaveDay == -1 &&
						 tscTag.DDCSaveTime == -1 &&
						 tscTag.DDCSaveInterval > -1)
				{
					rdbInactive.Checked = false;
					rdbStandard.Checked = false;
					rdbInterval.Checked = true;
					rdbDayTime.Checked = false;

					// The interval box is filled only in this branch. The other branches empty it.
					txtLocalInterval.Text = tscTag.DDCSaveInterval.ToString();
					txtLocalInterval.Enabled = true;
					txtLocalTime.Enabled = false;
					cmbLocalDay.Enabled = false;

					cmbLocalDay.SelectedItem = null;
				}
			}
			else
			{
				// Any enabled value other than 1, including 0, lands here regardless of the
				// markers.
				rdbInactive.Checked = true;
				rdbStandard.Checked = false;
				rdbInterval.Checked = false;
				rdbDayTime.Checked = false;

				txtLocalInterval.Text = ""; /* Inaktiv tag */
				txtLocalInterval.Enabled = false;
				cmbLocalDay.SelectedItem = null;
				cmbLocalDay.Enabled = false;
				txtLocalTime.Text = "";
				txtLocalTime.Enabled = false;
			}

			loading = false;
		}

		/// <summary>
		/// Turns seconds after midnight into "HH:mm", dropping seconds. For example, 3725 gives
		/// 01:02. Negative input is clamped to 00:00.
		/// </summary>
		public string GetLocalTimeFromInt(int time)
		{
			// Example: for 3725, 3725 / 3600.0 floors to 1 hour, and (3725 - 3600) / 60.0 = 2.08
			// floors to 2 minutes. There is no upper bound, so 90000 yields "25:00".
			int h = Math.Max((int)Math.Floor(time / 3600.0), 0);
			int m = Math.Max((int)Math.Floor((time - 3600 * h) / 60.0), 0);
			return h.ToString().PadLeft(2, '0') + ":" + m.ToString().PadLeft(2, '0');
		}

		/// <summary>
		/// Returns seconds after midnight, or -1 when the text is empty, is the bare "  :" mask, or
		/// cannot be parsed. For example, "07:30" gives 27000.
		/// </summary>
		public int GetLocalTimeFromString(string time)
		{
			int sec = -1;
			if (time != "" && time != "  :")
				try
				{
					// A text such as "25:00" fails to parse and leaves -1.
					DateTime dt = DateTime.Parse(time);
					// Example: "07:30" gives 30 * 60 + 7 * 3600 = 27000. The 00:00 mask allows no
					// seconds, so dt.Second is 0 for text typed into it.
					sec = dt.Second + dt.Minute * 60 + dt.Hour * 3600;
				}
				catch (Exception) {}
			return sec;
		}

		/// <summary>
		/// Raised by OnChanged after every write into the tag.
		/// </summary>
		public event FlexTimeEventHandler Changed;

		public bool SaveNeeded
		{
			get { return saveNeeded; }
			set { saveNeeded = value; }
		}

		public void ClearSave()
		{
			saveNeeded = false;
		}

		/// <summary>
		/// Writes nothing, because each handler has already stored its value. It only clears the
		/// pending flag, the same as ClearSave.
		/// </summary>
		public void SaveChanges()
		{
			saveNeeded = false;
		}

		/// <summary>
		/// saveNeeded is set before Changed is raised, so listeners already see the pending save.
		/// </summary>
		protected void OnChanged()
		{
			saveNeeded = true;
			// The null check skips the call when no listener is attached.
			if (Changed != null)
				Changed();
		}

		/// <summary>
		/// Switching to Free interval resets the interval to 0 and clears day and time to -1,
		/// matching the pattern RefreshTag reads as interval mode.
		/// </summary>
		private void rdbInterval_CheckedChanged(object sender, EventArgs e)
		{
			// The unchecked branch only resets the interval box. The newly checked button's own
			// handler writes the tag fields.
			if (!loading)
				if (rdbInterval.Checked == true)
				{
					tscTag.DDCSaveDay = -1;
					tscTag.DDCSaveTime = -1;
					tscTag.DDCSaveInterval = 0;
					// The tag and the box both hold 0, so they agree until the user edits and
					// validates the box.
					txtLocalInterval.Text = "0";
					txtLocalInterval.Enabled = true;
					tscTag.DDCSaveDayToDDCEnabled = 1;
					OnChanged();
				}
				else
				{
					txtLocalInterval.Text = ""; /* Inaktiv tag */
					txtLocalInterval.Enabled = false;
				}
		}

		/// <summary>
		/// Switching to Day and Time starts at day 0 and time 0 with no interval. The day combo is
		/// left empty until the user picks one.
		/// </summary>
		private void rdbDayTime_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
				if (rdbDayTime.Checked == true)
				{
					// When RefreshTag reads day 0 and time 0 with interval -1, it takes the Day
					// and Time branch, selects the first day entry and shows "00:00".
					tscTag.DDCSaveDay = 0;
					tscTag.DDCSaveTime = 0;
					tscTag.DDCSaveInterval = -1;
					cmbLocalDay.Enabled = true;
					cmbLocalDay.SelectedItem = null;
					txtLocalTime.Enabled = true;
					txtLocalTime.Text = "";
					tscTag.DDCSaveDayToDDCEnabled = 1;
					OnChanged();
				}
				else
				{
					cmbLocalDay.Enabled = false;
					cmbLocalDay.SelectedItem = null;
					txtLocalTime.Enabled = false;
					txtLocalTime.Text = "";
				}
		}

		/// <summary>
		/// Inactive clears the enabled flag and sets all three markers back to -1.
		/// </summary>
		private void rdbInactive_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
				if (rdbInactive.Checked == true)
				{
					// With the enabled flag at 0, RefreshTag takes its Inactive branch whatever
					// the markers hold.
					tscTag.DDCSaveDayToDDCEnabled = 0;
					tscTag.DDCSaveDay = -1;
					tscTag.DDCSaveInterval = -1;
					tscTag.DDCSaveTime = -1;
					OnChanged();
				}
		}

		/// <summary>
		/// Standard keeps the feature enabled with all three markers at -1.
		/// </summary>
		private void rdbStandard_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
				if (rdbStandard.Checked == true)
				{
					// All three markers at -1 with the flag at 1 is the first pattern RefreshTag
					// checks.
					tscTag.DDCSaveDay = -1;
					tscTag.DDCSaveTime = -1;
					tscTag.DDCSaveInterval = -1;
					tscTag.DDCSaveDayToDDCEnabled = 1;
					OnChanged();
				}
		}

		private void cbxLocalActive_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Like the other text handlers, this runs on every keystroke, so Changed fires once per
		/// character typed.
		/// </summary>
		private void txtTagNoPar_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.TagNoPar = txtTagNoPar.Text;
				OnChanged();
			}
		}

		private void txtWatchdogTag_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.WatchdogTag = txtWatchdogTag.Text;
				OnChanged();
			}
		}

		private void txtStatusTag_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.StatusTag = txtStatusTag.Text;
				OnChanged();
			}
		}

		private void txtExpressionLocal_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.ExpressionLocal = txtExpressionLocal.Text;
				OnChanged();
			}
		}

		private void txtExpressionOn_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.ExpressionOn = txtExpressionOn.Text;
				OnChanged();
			}
		}

		private void txtExpressionOff_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.ExpressionOff = txtExpressionOff.Text;
				OnChanged();
			}
		}

		/// <summary>
		/// Also renames the tree node so the tree shows the new description at once.
		/// </summary>
		private void txtDescription_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// The node is renamed before the tag, and only when LoadTSCTag received a node.
				if (treeNode != null)
					treeNode.Text = txtDescription.Text;
				tscTag.Description = txtDescription.Text;
				OnChanged();
			}
		}

		private void txtCategory_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.Category = txtCategory.Text;
				OnChanged();
			}
		}

		private void txtPicture_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.PictureName = txtPicture.Text;
				OnChanged();
			}
		}

		private void cmbWatchdogBehaviour_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// The enum comes from the item's Value, not its index, matching how RefreshTag
				// selects by value.
				tscTag.WatchdogBehaviour = (WhatchdogBehaviourTypes)(((ListItem)cmbWatchdogBehaviour.SelectedItem).Value);
				OnChanged();
			}
		}

		private void cmbBehaviour_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.ReadCompareWrite = (ReadWriteTypes)(((ListItem)cmbBehaviour.SelectedItem).Value);
				OnChanged();
			}
		}

		private void cmbWriteCycle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.WriteEveryCycle = (WriteCycleTypes)(((ListItem)cmbWriteCycle.SelectedItem).Value);
				OnChanged();
			}
		}

		/// <summary>
		/// Validated fires only after Validating passed, so the text parses here.
		/// </summary>
		private void txtWatchdogInterval_Validated(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Example: the text "250" stores 250, and "-1" stores -1.
				tscTag.WatchdogInterval = int.Parse(txtWatchdogInterval.Text);
				OnChanged();
			}
		}

		/// <summary>
		/// Accepts any integer of -1 or more. On a parse failure or a value below -1, a message is
		/// shown and Cancel keeps focus in the box.
		/// </summary>
		private void txtWatchdogInterval_Validating(object sender, CancelEventArgs e)
		{
			if (!loading)
			{
				try
				{
					// Example: "-1" and "0" pass. "-2" throws the local exception and "abc" throws
					// from int.Parse, and both reach the catch.
					if (int.Parse(txtWatchdogInterval.Text) < -1)
						throw new Exception();
				}
				catch (Exception)
				{
					MessageBox.Show(this, LS.Lang["IntervalGreaterThenZero", "Intervallet måste vara > 0, eller -1 för Standard."], LS.Lang["IncorrectEntry", "Felaktiv inmatning"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Cancelling also suppresses Validated, so the tag keeps its old value.
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Both selection and typing go through GetDDCTyp, so either path stores the driver string
		/// rather than the display name.
		/// </summary>
		private void cmbDDCtyp_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.DDCType = GetDDCTyp();
				OnChanged();
			}
		}

		/// <summary>
		/// Returns the driver Tag when the combo text equals a listed display name. Otherwise it
		/// returns the typed text, so custom driver names can be entered.
		/// </summary>
		protected string GetDDCTyp()
		{
			string cliDDCtyp = "";
			bool custom = true;
			foreach (ListItem v in cmbDDCtyp.Items)
				if (v.Text == cmbDDCtyp.Text)
				{
					custom = false;
					break;
				}

			// When custom is false, the search above has already found a match, so First cannot
			// throw here.
			if (custom == true)
				cliDDCtyp = cmbDDCtyp.Text;
			else
				cliDDCtyp = (string)cmbDDCtyp.Items.Cast<ListItem>().First(v => v.Text == cmbDDCtyp.Text).Tag;

			return cliDDCtyp;
		}

		private void cmbDDCtyp_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.DDCType = GetDDCTyp();
				OnChanged();
			}
		}

		private void txtLocalInterval_Validated(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Example: entering 60 stores DDCSaveInterval 60. With day and time at -1,
				// RefreshTag later shows Free interval.
				tscTag.DDCSaveInterval = int.Parse(txtLocalInterval.Text);
				OnChanged();
			}
		}

		/// <summary>
		/// Uses the same rule as the watchdog interval: any integer of -1 or more passes.
		/// </summary>
		private void txtLocalInterval_Validating(object sender, CancelEventArgs e)
		{
			if (!loading)
			{
				try
				{
					if (int.Parse(txtLocalInterval.Text) < -1)
						throw new Exception();
				}
				catch (Exception)
				{
					MessageBox.Show(this, LS.Lang["IntervalGreaterThenZero", "Intervallet måste vara > 0, eller -1 för Standard."], LS.Lang["IncorrectEntry", "Felaktiv inmatning"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// An empty time box stores -1.
		/// </summary>
		private void txtLocalTime_Validated(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Example: "07:30" stores 27000.
				tscTag.DDCSaveTime = GetLocalTimeFromString(txtLocalTime.Text);
				OnChanged();
			}
		}

		/// <summary>
		/// The empty mask "  :" and "" are allowed through. Anything else must parse as a DateTime.
		/// </summary>
		private void txtLocalTime_Validating(object sender, CancelEventArgs e)
		{
			if (!loading)
				if (txtLocalTime.Text != "" && txtLocalTime.Text != "  :")
					try
					{
						// Only parse success matters here. The value is discarded and computed
						// again in Validated.
						DateTime.Parse(txtLocalTime.Text);
					}
					catch (Exception)
					{
						MessageBox.Show(this, LS.Lang["IncorrectTimeFormat", "Felaktigt tidsformat"], LS.Lang["IncorrectEntry", "Felaktiv inmatning"], MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						e.Cancel = true;
					}
		}

		private void cmbLocalDay_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Indices 0 to 6 are stored as the day. A cleared selection stores -1.
				tscTag.DDCSaveDay = cmbLocalDay.SelectedIndex;
				OnChanged();
			}
		}

		private void cmbNbrStartStop_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Because item index equals the count, the index is stored unchanged.
				tscTag.DDCSaveNumberOnOff = cmbNbrStartStop.SelectedIndex;
				OnChanged();
			}
		}

		private void cmbNbrSpcd_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.NbrSpcd = cmbNbrSpcd.SelectedIndex;
				OnChanged();
			}
		}

		private void cbxEve_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Checking or unchecking writes immediately.
				tscTag.UseEve = cbxEve.Checked;
				OnChanged();
			}
		}

		private void cbxHoliday_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				tscTag.UseHoliday = cbxHoliday.Checked;
				OnChanged();
			}
		}

		/// <summary>
		/// Can be raised from another thread, so it re-enters through Invoke on the GUI thread
		/// before touching any control.
		/// </summary>
		public void InitLanguage()
		{
			// The Invoke call runs this same method again on the GUI thread, where the check
			// passes and the labels are set.
			if (ClientParameters.Parameters.GUIThreadID != System.Threading.Thread.CurrentThread.ManagedThreadId)
			{ this.Invoke(new LanguageInitEventHandler(InitLanguage)); return; }

			lblDescription.Text = LS.Lang["Description", "Beskrivning"];
			lblCategory.Text = LS.Lang["Category", "Kategori"];
			lblCitectPage.Text = LS.Lang["CitectPage", "Sida i Citect"];
			lblExpression.Text = LS.Lang["Expression", "Uttryck"];
			lblExpressionOn.Text = LS.Lang["On", "Till"];
			lblExpressionOff.Text = LS.Lang["Off", "Från"];
			lblExpressionLocal.Text = LS.Lang["Local", "Lokal"];
			lblExpressionStatus.Text = LS.Lang["StatusTag", "Status tag"];

			lblWatchdog.Text = LS.Lang["Watchdog", "Watchdog"];
			lblWatchdogTag.Text = LS.Lang["WatchdogTag", "Tag"];
			lblWatchdogInterval.Text = LS.Lang["WatchdogInterval", "Intervall"];
			lblWatchdogIntervalUnit.Text = LS.Lang["WatchdogIntervalUnit", "ms   (-1 för Standard)"];
			lblWatchdogBehaviour.Text = LS.Lang["Behaviour", "Beteende"];

			lblReadWrite.Text = LS.Lang["ReadWrite", "Läs / Skriv beteenede"];
			lblReadWriteBehaviour.Text = LS.Lang["Behaviour", "Beteende"];
			lblReadWriteCycle.Text = LS.Lang["WriteCycle", "Skrivcykel"];

			lblLocal.Text = LS.Lang["LocalSchedule", "Lokal tidkanal"];
			lblLocalDDC.Text = LS.Lang["DDCType", "DDC typ"];
			lblLocalStartStop.Text = LS.Lang["StartStopCount", "# Start/Stop"];
			lblLocalSpcd.Text = LS.Lang["SpecialDayCount", "# Specialdagar"];
			lblLocalEve.Text = LS.Lang["Eve", "Afton"];
			lblLocalHoliday.Text = LS.Lang["Holiday", "Helgdag"];

			grpLocalBehaviour.Text = LS.Lang["Overwrite", "Överskrivning"];
			rdbInactive.Text = LS.Lang["Inactive", "Inaktiv"];
			rdbStandard.Text = LS.Lang["Standard", "Standard"];
			rdbInterval.Text = LS.Lang["FreeInterval", "Fritt intervall"];
			rdbDayTime.Text = LS.Lang["DayAndTime", "Dag och Tid"];
			lblOverwriteInterval.Text = LS.Lang["Interval", "Intervall"];
			lblOverwriteIntervalUnit.Text = LS.Lang["SecondShort", "s"];
			lblOverwriteDay.Text = LS.Lang["Day", "Dag"];
			lblOverwriteTime.Text = LS.Lang["Time", "Tid"];

			// The menu item lives in cmsSearchReplace, the panel's context menu, so it is renamed
			// along with the labels.
			tsmiSearchReplace.Text = LS.Lang["SearchReplace", "Sök och Ersätt..."];
		}

		/// <summary>
		/// Walks only the direct child controls, so boxes inside grpLocalBehaviour are not
		/// searched. Each changed text raises its TextChanged handler, which writes to the tag and
		/// marks the save as needed. The watchdog interval box writes only when validated, so it is
		/// validated here when its text changed.
		/// </summary>
		private void tsmiSearchReplace_Click(object sender, EventArgs e)
		{
			// ShowReplace fills both strings through their ref parameters.
			string searchReplace = "";
			string replaceWith = "";
			if (Helpers.Replace.ShowReplace(ref searchReplace, ref replaceWith) == DialogResult.OK)
			{
				// The interval text is saved before the loop, because that box has no TextChanged
				// writer. Only this comparison shows whether the replace altered it.
				string interval = txtWatchdogInterval.Text;
				// The direct TextBox children are description, category, picture and the watchdog
				// interval. Example: replacing "A" with "B" turns "Pump A" into "Pump B".
				foreach (Control c in this.Controls)
				{
					if (c is TextBox)
						((TextBox)c).Text = ((TextBox)c).Text.Replace(searchReplace, replaceWith);
					else if (c is Helpers.CitectTextBox)
						((Helpers.CitectTextBox)c).Text = ((Helpers.CitectTextBox)c).Text.Replace(searchReplace, replaceWith);
				}
				// Example: "100" with "1" replaced by "2" becomes "200", which passes and stores
				// 200. A result like "abc" shows the error message and leaves the tag unchanged.
				if (txtWatchdogInterval.Text != interval)
				{
					CancelEventArgs validating = new CancelEventArgs();
					// The handlers are called directly because no focus change happens during a
					// replace.
					txtWatchdogInterval_Validating(txtWatchdogInterval, validating);
					if (!validating.Cancel)
						txtWatchdogInterval_Validated(txtWatchdogInterval, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The tag and node references are dropped first, so the panel stops holding them even if
		/// the base disposal throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			tscTag = null;
			treeNode = null;

			try
			{
				// Unsubscribing removes these events' delegates that reference this panel.
				LS.Lang.Initialize -= InitLanguage;
				ClientParameters.Parameters.Changed -= Parameters_Changed;
				if (disposing && (components != null))
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}
			catch
			{}
		}

		#region Component Designer generated code

		/// <summary>
		/// Holds cmsSearchReplace, which is disposed through components in Dispose.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Wires the TextChanged, SelectedIndexChanged, CheckedChanged, Validating and Validated
		/// handlers for the plain controls. The six Citect boxes get their handlers in the
		/// constructor instead.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.cmbWriteCycle = new ComboBox();
			this.cmbBehaviour = new ComboBox();
			this.cmbWatchdogBehaviour = new ComboBox();
			this.lblReadWriteCycle = new Label();
			this.txtWatchdogInterval = new TextBox();
			this.lblReadWriteBehaviour = new Label();
			this.lblWatchdogBehaviour = new Label();
			this.lblWatchdogIntervalUnit = new Label();
			this.lblWatchdogInterval = new Label();
			this.lblReadWrite = new Label();
			this.lblWatchdog = new Label();
			this.lblExpression = new Label();
			this.lblWatchdogTag = new Label();
			this.lblExpressionStatus = new Label();
			this.lblExpressionLocal = new Label();
			this.lblExpressionOff = new Label();
			this.txtPicture = new TextBox();
			this.lblExpressionOn = new Label();
			this.txtCategory = new TextBox();
			this.lblCitectPage = new Label();
			this.txtDescription = new TextBox();
			this.lblCategory = new Label();
			this.lblDescription = new Label();
			this.lblLocal = new Label();
			this.lblLocalTagref = new Label();
			this.lblLocalDDC = new Label();
			this.label21 = new Label();
			this.lblLocalStartStop = new Label();
			this.lblOverwriteInterval = new Label();
			this.lblOverwriteDay = new Label();
			this.txtLocalInterval = new TextBox();
			this.cmbDDCtyp = new ComboBox();
			this.cmbLocalDay = new ComboBox();
			this.txtLocalTime = new MaskedTextBox();
			this.lblOverwriteTime = new Label();
			this.cmbNbrStartStop = new ComboBox();
			this.rdbInterval = new RadioButton();
			this.rdbDayTime = new RadioButton();
			this.lblOverwriteIntervalUnit = new Label();
			this.grpLocalBehaviour = new GroupBox();
			this.rdbInactive = new RadioButton();
			this.rdbStandard = new RadioButton();
			this.lblLocalSpcd = new Label();
			this.cmbNbrSpcd = new ComboBox();
			this.cbxEve = new CheckBox();
			this.cbxHoliday = new CheckBox();
			this.lblLocalEve = new Label();
			this.lblLocalHoliday = new Label();
			this.txtTagNoPar = new Helpers.CitectTextBox();
			this.txtWatchdogTag = new Helpers.CitectTextBox();
			this.txtStatusTag = new Helpers.CitectTextBox();
			this.txtExpressionLocal = new Helpers.CitectTextBox();
			this.txtExpressionOff = new Helpers.CitectTextBox();
			this.txtExpressionOn = new Helpers.CitectTextBox();
			this.cmsSearchReplace = new ContextMenuStrip(this.components);
			this.tsmiSearchReplace = new ToolStripMenuItem();
			this.grpLocalBehaviour.SuspendLayout();
			this.cmsSearchReplace.SuspendLayout();
			this.SuspendLayout();
			// 
			// cmbWriteCycle
			// 
			this.cmbWriteCycle.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbWriteCycle.FormattingEnabled = true;
			this.cmbWriteCycle.Location = new Point(115, 470);
			this.cmbWriteCycle.Margin = new Padding(4);
			this.cmbWriteCycle.Name = "cmbWriteCycle";
			this.cmbWriteCycle.Size = new Size(325, 24);
			this.cmbWriteCycle.TabIndex = 12;
			this.cmbWriteCycle.SelectedIndexChanged += new EventHandler(this.cmbWriteCycle_SelectedIndexChanged);
			// 
			// cmbBehaviour
			// 
			this.cmbBehaviour.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbBehaviour.FormattingEnabled = true;
			this.cmbBehaviour.Location = new Point(115, 437);
			this.cmbBehaviour.Margin = new Padding(4);
			this.cmbBehaviour.Name = "cmbBehaviour";
			this.cmbBehaviour.Size = new Size(325, 24);
			this.cmbBehaviour.TabIndex = 11;
			this.cmbBehaviour.SelectedIndexChanged += new EventHandler(this.cmbBehaviour_SelectedIndexChanged);
			// 
			// cmbWatchdogBehaviour
			// 
			this.cmbWatchdogBehaviour.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbWatchdogBehaviour.FormattingEnabled = true;
			this.cmbWatchdogBehaviour.Location = new Point(115, 361);
			this.cmbWatchdogBehaviour.Margin = new Padding(4);
			this.cmbWatchdogBehaviour.Name = "cmbWatchdogBehaviour";
			this.cmbWatchdogBehaviour.Size = new Size(325, 24);
			this.cmbWatchdogBehaviour.TabIndex = 10;
			this.cmbWatchdogBehaviour.SelectedIndexChanged += new EventHandler(this.cmbWatchdogBehaviour_SelectedIndexChanged);
			// 
			// lblReadWriteCycle
			// 
			this.lblReadWriteCycle.AutoSize = true;
			this.lblReadWriteCycle.Location = new Point(8, 474);
			this.lblReadWriteCycle.Margin = new Padding(4, 0, 4, 0);
			this.lblReadWriteCycle.Name = "lblReadWriteCycle";
			this.lblReadWriteCycle.Size = new Size(71, 17);
			this.lblReadWriteCycle.TabIndex = 22;
			this.lblReadWriteCycle.Text = "Skrivcykel";
			// 
			// txtWatchdogInterval
			// 
			this.txtWatchdogInterval.Location = new Point(115, 329);
			this.txtWatchdogInterval.Margin = new Padding(4);
			this.txtWatchdogInterval.Name = "txtWatchdogInterval";
			this.txtWatchdogInterval.Size = new Size(69, 22);
			this.txtWatchdogInterval.TabIndex = 9;
			this.txtWatchdogInterval.Validating += new CancelEventHandler(this.txtWatchdogInterval_Validating);
			this.txtWatchdogInterval.Validated += new EventHandler(this.txtWatchdogInterval_Validated);
			// 
			// lblReadWriteBehaviour
			// 
			this.lblReadWriteBehaviour.AutoSize = true;
			this.lblReadWriteBehaviour.Location = new Point(8, 441);
			this.lblReadWriteBehaviour.Margin = new Padding(4, 0, 4, 0);
			this.lblReadWriteBehaviour.Name = "lblReadWriteBehaviour";
			this.lblReadWriteBehaviour.Size = new Size(83, 17);
			this.lblReadWriteBehaviour.TabIndex = 19;
			this.lblReadWriteBehaviour.Text = "Uppförande";
			// 
			// lblWatchdogBehaviour
			// 
			this.lblWatchdogBehaviour.AutoSize = true;
			this.lblWatchdogBehaviour.Location = new Point(8, 364);
			this.lblWatchdogBehaviour.Margin = new Padding(4, 0, 4, 0);
			this.lblWatchdogBehaviour.Name = "lblWatchdogBehaviour";
			this.lblWatchdogBehaviour.Size = new Size(83, 17);
			this.lblWatchdogBehaviour.TabIndex = 20;
			this.lblWatchdogBehaviour.Text = "Uppförande";
			// 
			// lblWatchdogIntervalUnit
			// 
			this.lblWatchdogIntervalUnit.AutoSize = true;
			this.lblWatchdogIntervalUnit.Location = new Point(193, 332);
			this.lblWatchdogIntervalUnit.Margin = new Padding(4, 0, 4, 0);
			this.lblWatchdogIntervalUnit.Name = "lblWatchdogIntervalUnit";
			this.lblWatchdogIntervalUnit.Size = new Size(163, 17);
			this.lblWatchdogIntervalUnit.TabIndex = 21;
			this.lblWatchdogIntervalUnit.Text = "ms        ( -1 = Standard )";
			// 
			// lblWatchdogInterval
			// 
			this.lblWatchdogInterval.AutoSize = true;
			this.lblWatchdogInterval.Location = new Point(8, 332);
			this.lblWatchdogInterval.Margin = new Padding(4, 0, 4, 0);
			this.lblWatchdogInterval.Name = "lblWatchdogInterval";
			this.lblWatchdogInterval.Size = new Size(57, 17);
			this.lblWatchdogInterval.TabIndex = 23;
			this.lblWatchdogInterval.Text = "Intervall";
			// 
			// lblReadWrite
			// 
			this.lblReadWrite.AutoSize = true;
			this.lblReadWrite.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblReadWrite.Location = new Point(8, 412);
			this.lblReadWrite.Margin = new Padding(4, 0, 4, 0);
			this.lblReadWrite.Name = "lblReadWrite";
			this.lblReadWrite.Size = new Size(158, 17);
			this.lblReadWrite.TabIndex = 12;
			this.lblReadWrite.Text = "Läs / Skriv beteende";
			// 
			// lblWatchdog
			// 
			this.lblWatchdog.AutoSize = true;
			this.lblWatchdog.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblWatchdog.Location = new Point(8, 273);
			this.lblWatchdog.Margin = new Padding(4, 0, 4, 0);
			this.lblWatchdog.Name = "lblWatchdog";
			this.lblWatchdog.Size = new Size(80, 17);
			this.lblWatchdog.TabIndex = 13;
			this.lblWatchdog.Text = "Watchdog";
			// 
			// lblExpression
			// 
			this.lblExpression.AutoSize = true;
			this.lblExpression.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblExpression.Location = new Point(8, 106);
			this.lblExpression.Margin = new Padding(4, 0, 4, 0);
			this.lblExpression.Name = "lblExpression";
			this.lblExpression.Size = new Size(59, 17);
			this.lblExpression.TabIndex = 11;
			this.lblExpression.Text = "Uttryck";
			// 
			// lblWatchdogTag
			// 
			this.lblWatchdogTag.AutoSize = true;
			this.lblWatchdogTag.Location = new Point(8, 300);
			this.lblWatchdogTag.Margin = new Padding(4, 0, 4, 0);
			this.lblWatchdogTag.Name = "lblWatchdogTag";
			this.lblWatchdogTag.Size = new Size(33, 17);
			this.lblWatchdogTag.TabIndex = 9;
			this.lblWatchdogTag.Text = "Tag";
			// 
			// lblExpressionStatus
			// 
			this.lblExpressionStatus.AutoSize = true;
			this.lblExpressionStatus.Location = new Point(8, 230);
			this.lblExpressionStatus.Margin = new Padding(4, 0, 4, 0);
			this.lblExpressionStatus.Name = "lblExpressionStatus";
			this.lblExpressionStatus.Size = new Size(72, 17);
			this.lblExpressionStatus.TabIndex = 10;
			this.lblExpressionStatus.Text = "Status tag";
			// 
			// lblExpressionLocal
			// 
			this.lblExpressionLocal.AutoSize = true;
			this.lblExpressionLocal.Location = new Point(8, 198);
			this.lblExpressionLocal.Margin = new Padding(4, 0, 4, 0);
			this.lblExpressionLocal.Name = "lblExpressionLocal";
			this.lblExpressionLocal.Size = new Size(42, 17);
			this.lblExpressionLocal.TabIndex = 17;
			this.lblExpressionLocal.Text = "Lokal";
			// 
			// lblExpressionOff
			// 
			this.lblExpressionOff.AutoSize = true;
			this.lblExpressionOff.Location = new Point(8, 166);
			this.lblExpressionOff.Margin = new Padding(4, 0, 4, 0);
			this.lblExpressionOff.Name = "lblExpressionOff";
			this.lblExpressionOff.Size = new Size(37, 17);
			this.lblExpressionOff.TabIndex = 18;
			this.lblExpressionOff.Text = "Från";
			// 
			// txtPicture
			// 
			this.txtPicture.Location = new Point(115, 64);
			this.txtPicture.Margin = new Padding(4);
			this.txtPicture.Name = "txtPicture";
			this.txtPicture.Size = new Size(325, 22);
			this.txtPicture.TabIndex = 3;
			this.txtPicture.TextChanged += new EventHandler(this.txtPicture_TextChanged);
			// 
			// lblExpressionOn
			// 
			this.lblExpressionOn.AutoSize = true;
			this.lblExpressionOn.Location = new Point(8, 134);
			this.lblExpressionOn.Margin = new Padding(4, 0, 4, 0);
			this.lblExpressionOn.Name = "lblExpressionOn";
			this.lblExpressionOn.Size = new Size(26, 17);
			this.lblExpressionOn.TabIndex = 16;
			this.lblExpressionOn.Text = "Till";
			// 
			// txtCategory
			// 
			this.txtCategory.Location = new Point(115, 32);
			this.txtCategory.Margin = new Padding(4);
			this.txtCategory.Name = "txtCategory";
			this.txtCategory.Size = new Size(325, 22);
			this.txtCategory.TabIndex = 2;
			this.txtCategory.TextChanged += new EventHandler(this.txtCategory_TextChanged);
			// 
			// lblCitectPage
			// 
			this.lblCitectPage.AutoSize = true;
			this.lblCitectPage.Location = new Point(8, 68);
			this.lblCitectPage.Margin = new Padding(4, 0, 4, 0);
			this.lblCitectPage.Name = "lblCitectPage";
			this.lblCitectPage.Size = new Size(105, 17);
			this.lblCitectPage.TabIndex = 14;
			this.lblCitectPage.Text = "Bildnamn Citect";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new Point(115, 0);
			this.txtDescription.Margin = new Padding(4);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new Size(325, 22);
			this.txtDescription.TabIndex = 1;
			this.txtDescription.TextChanged += new EventHandler(this.txtDescription_TextChanged);
			// 
			// lblCategory
			// 
			this.lblCategory.AutoSize = true;
			this.lblCategory.Location = new Point(8, 36);
			this.lblCategory.Margin = new Padding(4, 0, 4, 0);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new Size(61, 17);
			this.lblCategory.TabIndex = 15;
			this.lblCategory.Text = "Kategori";
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = true;
			this.lblDescription.Location = new Point(8, 4);
			this.lblDescription.Margin = new Padding(4, 0, 4, 0);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new Size(81, 17);
			this.lblDescription.TabIndex = 8;
			this.lblDescription.Text = "Beskrivning";
			// 
			// lblLocal
			// 
			this.lblLocal.AutoSize = true;
			this.lblLocal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.lblLocal.Location = new Point(8, 519);
			this.lblLocal.Margin = new Padding(4, 0, 4, 0);
			this.lblLocal.Name = "lblLocal";
			this.lblLocal.Size = new Size(109, 17);
			this.lblLocal.TabIndex = 12;
			this.lblLocal.Text = "Lokal tidkanal";
			// 
			// lblLocalTagref
			// 
			this.lblLocalTagref.AutoSize = true;
			this.lblLocalTagref.Location = new Point(8, 543);
			this.lblLocalTagref.Margin = new Padding(4, 0, 4, 0);
			this.lblLocalTagref.Name = "lblLocalTagref";
			this.lblLocalTagref.Size = new Size(91, 17);
			this.lblLocalTagref.TabIndex = 14;
			this.lblLocalTagref.Text = "Tag-referens";
			// 
			// lblLocalDDC
			// 
			this.lblLocalDDC.AutoSize = true;
			this.lblLocalDDC.Location = new Point(8, 575);
			this.lblLocalDDC.Margin = new Padding(4, 0, 4, 0);
			this.lblLocalDDC.Name = "lblLocalDDC";
			this.lblLocalDDC.Size = new Size(60, 17);
			this.lblLocalDDC.TabIndex = 23;
			this.lblLocalDDC.Text = "DDC typ";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new Point(193, 575);
			this.label21.Margin = new Padding(4, 0, 4, 0);
			this.label21.Name = "label21";
			this.label21.Size = new Size(0, 17);
			this.label21.TabIndex = 21;
			// 
			// lblLocalStartStop
			// 
			this.lblLocalStartStop.AutoSize = true;
			this.lblLocalStartStop.Location = new Point(8, 607);
			this.lblLocalStartStop.Margin = new Padding(4, 0, 4, 0);
			this.lblLocalStartStop.Name = "lblLocalStartStop";
			this.lblLocalStartStop.Size = new Size(79, 17);
			this.lblLocalStartStop.TabIndex = 23;
			this.lblLocalStartStop.Text = "# start/stop";
			// 
			// lblOverwriteInterval
			// 
			this.lblOverwriteInterval.AutoSize = true;
			this.lblOverwriteInterval.Location = new Point(152, 91);
			this.lblOverwriteInterval.Margin = new Padding(4, 0, 4, 0);
			this.lblOverwriteInterval.Name = "lblOverwriteInterval";
			this.lblOverwriteInterval.Size = new Size(57, 17);
			this.lblOverwriteInterval.TabIndex = 23;
			this.lblOverwriteInterval.Text = "Intervall";
			// 
			// lblOverwriteDay
			// 
			this.lblOverwriteDay.AutoSize = true;
			this.lblOverwriteDay.Location = new Point(175, 123);
			this.lblOverwriteDay.Margin = new Padding(4, 0, 4, 0);
			this.lblOverwriteDay.Name = "lblOverwriteDay";
			this.lblOverwriteDay.Size = new Size(34, 17);
			this.lblOverwriteDay.TabIndex = 21;
			this.lblOverwriteDay.Text = "Dag";
			// 
			// txtLocalInterval
			// 
			this.txtLocalInterval.Location = new Point(219, 87);
			this.txtLocalInterval.Margin = new Padding(4);
			this.txtLocalInterval.Name = "txtLocalInterval";
			this.txtLocalInterval.Size = new Size(69, 22);
			this.txtLocalInterval.TabIndex = 22;
			this.txtLocalInterval.Validating += new CancelEventHandler(this.txtLocalInterval_Validating);
			this.txtLocalInterval.Validated += new EventHandler(this.txtLocalInterval_Validated);
			// 
			// cmbDDCtyp
			// 
			this.cmbDDCtyp.FormattingEnabled = true;
			this.cmbDDCtyp.Location = new Point(115, 570);
			this.cmbDDCtyp.Margin = new Padding(4);
			this.cmbDDCtyp.Name = "cmbDDCtyp";
			this.cmbDDCtyp.Size = new Size(325, 24);
			this.cmbDDCtyp.TabIndex = 14;
			this.cmbDDCtyp.SelectedIndexChanged += new EventHandler(this.cmbDDCtyp_SelectedIndexChanged);
			this.cmbDDCtyp.TextChanged += new EventHandler(this.cmbDDCtyp_TextChanged);
			// 
			// cmbLocalDay
			// 
			this.cmbLocalDay.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbLocalDay.Enabled = false;
			this.cmbLocalDay.FormattingEnabled = true;
			this.cmbLocalDay.Items.AddRange(new object[] {
				"Söndag",
				"Måndag",
				"Tisdag",
				"Onsdag",
				"Torsdag",
				"Fredag",
				"Lördag"});
			this.cmbLocalDay.Location = new Point(219, 118);
			this.cmbLocalDay.Margin = new Padding(4);
			this.cmbLocalDay.Name = "cmbLocalDay";
			this.cmbLocalDay.Size = new Size(88, 24);
			this.cmbLocalDay.TabIndex = 24;
			this.cmbLocalDay.SelectedIndexChanged += new EventHandler(this.cmbLocalDay_SelectedIndexChanged);
			// 
			// txtLocalTime
			// 
			this.txtLocalTime.Enabled = false;
			this.txtLocalTime.Location = new Point(353, 119);
			this.txtLocalTime.Margin = new Padding(4);
			this.txtLocalTime.Mask = "00:00";
			this.txtLocalTime.Name = "txtLocalTime";
			this.txtLocalTime.Size = new Size(53, 22);
			this.txtLocalTime.TabIndex = 25;
			this.txtLocalTime.ValidatingType = typeof(DateTime);
			this.txtLocalTime.Validating += new CancelEventHandler(this.txtLocalTime_Validating);
			this.txtLocalTime.Validated += new EventHandler(this.txtLocalTime_Validated);
			// 
			// lblOverwriteTime
			// 
			this.lblOverwriteTime.AutoSize = true;
			this.lblOverwriteTime.Location = new Point(316, 123);
			this.lblOverwriteTime.Margin = new Padding(4, 0, 4, 0);
			this.lblOverwriteTime.Name = "lblOverwriteTime";
			this.lblOverwriteTime.Size = new Size(28, 17);
			this.lblOverwriteTime.TabIndex = 21;
			this.lblOverwriteTime.Text = "Tid";
			// 
			// cmbNbrStartStop
			// 
			this.cmbNbrStartStop.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbNbrStartStop.FormattingEnabled = true;
			this.cmbNbrStartStop.Location = new Point(115, 603);
			this.cmbNbrStartStop.Margin = new Padding(4);
			this.cmbNbrStartStop.Name = "cmbNbrStartStop";
			this.cmbNbrStartStop.Size = new Size(129, 24);
			this.cmbNbrStartStop.TabIndex = 15;
			this.cmbNbrStartStop.SelectedIndexChanged += new EventHandler(this.cmbNbrStartStop_SelectedIndexChanged);
			// 
			// rdbInterval
			// 
			this.rdbInterval.AutoSize = true;
			this.rdbInterval.Location = new Point(12, 89);
			this.rdbInterval.Margin = new Padding(4);
			this.rdbInterval.Name = "rdbInterval";
			this.rdbInterval.Size = new Size(106, 21);
			this.rdbInterval.TabIndex = 21;
			this.rdbInterval.Text = "Fritt intervall";
			this.rdbInterval.UseVisualStyleBackColor = true;
			this.rdbInterval.CheckedChanged += new EventHandler(this.rdbInterval_CheckedChanged);
			// 
			// rdbDayTime
			// 
			this.rdbDayTime.AutoSize = true;
			this.rdbDayTime.Location = new Point(12, 121);
			this.rdbDayTime.Margin = new Padding(4);
			this.rdbDayTime.Name = "rdbDayTime";
			this.rdbDayTime.Size = new Size(106, 21);
			this.rdbDayTime.TabIndex = 23;
			this.rdbDayTime.Text = "Dag och Tid";
			this.rdbDayTime.UseVisualStyleBackColor = true;
			this.rdbDayTime.CheckedChanged += new EventHandler(this.rdbDayTime_CheckedChanged);
			// 
			// lblOverwriteIntervalUnit
			// 
			this.lblOverwriteIntervalUnit.AutoSize = true;
			this.lblOverwriteIntervalUnit.Location = new Point(297, 91);
			this.lblOverwriteIntervalUnit.Margin = new Padding(4, 0, 4, 0);
			this.lblOverwriteIntervalUnit.Name = "lblOverwriteIntervalUnit";
			this.lblOverwriteIntervalUnit.Size = new Size(15, 17);
			this.lblOverwriteIntervalUnit.TabIndex = 23;
			this.lblOverwriteIntervalUnit.Text = "s";
			// 
			// grpLocalBehaviour
			// 
			this.grpLocalBehaviour.Controls.Add(this.rdbInactive);
			this.grpLocalBehaviour.Controls.Add(this.rdbStandard);
			this.grpLocalBehaviour.Controls.Add(this.txtLocalInterval);
			this.grpLocalBehaviour.Controls.Add(this.rdbDayTime);
			this.grpLocalBehaviour.Controls.Add(this.lblOverwriteInterval);
			this.grpLocalBehaviour.Controls.Add(this.rdbInterval);
			this.grpLocalBehaviour.Controls.Add(this.lblOverwriteIntervalUnit);
			this.grpLocalBehaviour.Controls.Add(this.txtLocalTime);
			this.grpLocalBehaviour.Controls.Add(this.lblOverwriteDay);
			this.grpLocalBehaviour.Controls.Add(this.lblOverwriteTime);
			this.grpLocalBehaviour.Controls.Add(this.cmbLocalDay);
			this.grpLocalBehaviour.Location = new Point(7, 702);
			this.grpLocalBehaviour.Margin = new Padding(4);
			this.grpLocalBehaviour.Name = "grpLocalBehaviour";
			this.grpLocalBehaviour.Padding = new Padding(4);
			this.grpLocalBehaviour.Size = new Size(429, 156);
			this.grpLocalBehaviour.TabIndex = 38;
			this.grpLocalBehaviour.TabStop = false;
			this.grpLocalBehaviour.Text = "Överskrivning";
			// 
			// rdbInactive
			// 
			this.rdbInactive.AutoSize = true;
			this.rdbInactive.Checked = true;
			this.rdbInactive.Location = new Point(12, 28);
			this.rdbInactive.Margin = new Padding(4);
			this.rdbInactive.Name = "rdbInactive";
			this.rdbInactive.Size = new Size(69, 21);
			this.rdbInactive.TabIndex = 19;
			this.rdbInactive.TabStop = true;
			this.rdbInactive.Text = "Inaktiv";
			this.rdbInactive.UseVisualStyleBackColor = true;
			this.rdbInactive.CheckedChanged += new EventHandler(this.rdbInactive_CheckedChanged);
			// 
			// rdbStandard
			// 
			this.rdbStandard.AutoSize = true;
			this.rdbStandard.Location = new Point(12, 57);
			this.rdbStandard.Margin = new Padding(4);
			this.rdbStandard.Name = "rdbStandard";
			this.rdbStandard.Size = new Size(87, 21);
			this.rdbStandard.TabIndex = 20;
			this.rdbStandard.Text = "Standard";
			this.rdbStandard.UseVisualStyleBackColor = true;
			this.rdbStandard.CheckedChanged += new EventHandler(this.rdbStandard_CheckedChanged);
			// 
			// lblLocalSpcd
			// 
			this.lblLocalSpcd.AutoSize = true;
			this.lblLocalSpcd.Location = new Point(272, 607);
			this.lblLocalSpcd.Margin = new Padding(4, 0, 4, 0);
			this.lblLocalSpcd.Name = "lblLocalSpcd";
			this.lblLocalSpcd.Size = new Size(101, 17);
			this.lblLocalSpcd.TabIndex = 23;
			this.lblLocalSpcd.Text = "# specialdagar";
			this.lblLocalSpcd.Visible = false;
			// 
			// cmbNbrSpcd
			// 
			this.cmbNbrSpcd.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbNbrSpcd.FormattingEnabled = true;
			this.cmbNbrSpcd.Items.AddRange(new object[] {
				"0 (Inaktiv)",
				"1",
				"2",
				"3",
				"4",
				"5"});
			this.cmbNbrSpcd.Location = new Point(379, 603);
			this.cmbNbrSpcd.Margin = new Padding(4);
			this.cmbNbrSpcd.Name = "cmbNbrSpcd";
			this.cmbNbrSpcd.Size = new Size(129, 24);
			this.cmbNbrSpcd.TabIndex = 16;
			this.cmbNbrSpcd.Visible = false;
			this.cmbNbrSpcd.SelectedIndexChanged += new EventHandler(this.cmbNbrSpcd_SelectedIndexChanged);
			// 
			// cbxEve
			// 
			this.cbxEve.AutoSize = true;
			this.cbxEve.Location = new Point(115, 636);
			this.cbxEve.Margin = new Padding(4);
			this.cbxEve.Name = "cbxEve";
			this.cbxEve.Size = new Size(18, 17);
			this.cbxEve.TabIndex = 17;
			this.cbxEve.UseVisualStyleBackColor = true;
			this.cbxEve.CheckedChanged += new EventHandler(this.cbxEve_CheckedChanged);
			// 
			// cbxHoliday
			// 
			this.cbxHoliday.AutoSize = true;
			this.cbxHoliday.Location = new Point(115, 665);
			this.cbxHoliday.Margin = new Padding(4);
			this.cbxHoliday.Name = "cbxHoliday";
			this.cbxHoliday.Size = new Size(18, 17);
			this.cbxHoliday.TabIndex = 18;
			this.cbxHoliday.UseVisualStyleBackColor = true;
			this.cbxHoliday.CheckedChanged += new EventHandler(this.cbxHoliday_CheckedChanged);
			// 
			// lblLocalEve
			// 
			this.lblLocalEve.AutoSize = true;
			this.lblLocalEve.Location = new Point(8, 638);
			this.lblLocalEve.Margin = new Padding(4, 0, 4, 0);
			this.lblLocalEve.Name = "lblLocalEve";
			this.lblLocalEve.Size = new Size(41, 17);
			this.lblLocalEve.TabIndex = 23;
			this.lblLocalEve.Text = "Afton";
			// 
			// lblLocalHoliday
			// 
			this.lblLocalHoliday.AutoSize = true;
			this.lblLocalHoliday.Location = new Point(8, 666);
			this.lblLocalHoliday.Margin = new Padding(4, 0, 4, 0);
			this.lblLocalHoliday.Name = "lblLocalHoliday";
			this.lblLocalHoliday.Size = new Size(61, 17);
			this.lblLocalHoliday.TabIndex = 23;
			this.lblLocalHoliday.Text = "Helgdag";
			// 
			// txtTagNoPar
			// 
			this.txtTagNoPar.Location = new Point(115, 539);
			this.txtTagNoPar.Margin = new Padding(5);
			this.txtTagNoPar.Name = "txtTagNoPar";
			this.txtTagNoPar.Size = new Size(515, 25);
			this.txtTagNoPar.TabIndex = 13;
			this.txtTagNoPar.UseTagNoPar = false;
			// 
			// txtWatchdogTag
			// 
			this.txtWatchdogTag.Location = new Point(115, 297);
			this.txtWatchdogTag.Margin = new Padding(5);
			this.txtWatchdogTag.Name = "txtWatchdogTag";
			this.txtWatchdogTag.Size = new Size(515, 25);
			this.txtWatchdogTag.TabIndex = 8;
			this.txtWatchdogTag.UseTagNoPar = false;
			// 
			// txtStatusTag
			// 
			this.txtStatusTag.Location = new Point(115, 226);
			this.txtStatusTag.Margin = new Padding(5);
			this.txtStatusTag.Name = "txtStatusTag";
			this.txtStatusTag.Size = new Size(515, 25);
			this.txtStatusTag.TabIndex = 7;
			this.txtStatusTag.UseTagNoPar = false;
			// 
			// txtExpressionLocal
			// 
			this.txtExpressionLocal.Location = new Point(115, 194);
			this.txtExpressionLocal.Margin = new Padding(5);
			this.txtExpressionLocal.Name = "txtExpressionLocal";
			this.txtExpressionLocal.Size = new Size(515, 25);
			this.txtExpressionLocal.TabIndex = 6;
			this.txtExpressionLocal.UseTagNoPar = false;
			// 
			// txtExpressionOff
			// 
			this.txtExpressionOff.Location = new Point(115, 162);
			this.txtExpressionOff.Margin = new Padding(5);
			this.txtExpressionOff.Name = "txtExpressionOff";
			this.txtExpressionOff.Size = new Size(515, 25);
			this.txtExpressionOff.TabIndex = 5;
			this.txtExpressionOff.UseTagNoPar = false;
			// 
			// txtExpressionOn
			// 
			this.txtExpressionOn.Location = new Point(115, 130);
			this.txtExpressionOn.Margin = new Padding(5);
			this.txtExpressionOn.Name = "txtExpressionOn";
			this.txtExpressionOn.Size = new Size(515, 25);
			this.txtExpressionOn.TabIndex = 4;
			this.txtExpressionOn.UseTagNoPar = false;
			// 
			// cmsSearchReplace
			// 
			this.cmsSearchReplace.ImageScalingSize = new Size(20, 20);
			this.cmsSearchReplace.Items.AddRange(new ToolStripItem[] {
				this.tsmiSearchReplace});
			this.cmsSearchReplace.Name = "contextMenuStrip1";
			this.cmsSearchReplace.Size = new Size(187, 30);
			// 
			// tsmiSearchReplace
			// 
			this.tsmiSearchReplace.Name = "tsmiSearchReplace";
			this.tsmiSearchReplace.Size = new Size(186, 26);
			this.tsmiSearchReplace.Text = "Sök och Ersätt...";
			this.tsmiSearchReplace.Click += new EventHandler(this.tsmiSearchReplace_Click);
			// 
			// TSCTagEdit
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			this.BackColor = Color.PowderBlue;
			this.ContextMenuStrip = this.cmsSearchReplace;
			this.Controls.Add(this.cbxHoliday);
			this.Controls.Add(this.cbxEve);
			this.Controls.Add(this.txtTagNoPar);
			this.Controls.Add(this.txtWatchdogTag);
			this.Controls.Add(this.txtStatusTag);
			this.Controls.Add(this.txtExpressionLocal);
			this.Controls.Add(this.txtExpressionOff);
			this.Controls.Add(this.txtExpressionOn);
			this.Controls.Add(this.grpLocalBehaviour);
			this.Controls.Add(this.cmbNbrSpcd);
			this.Controls.Add(this.cmbNbrStartStop);
			this.Controls.Add(this.cmbDDCtyp);
			this.Controls.Add(this.cmbWriteCycle);
			this.Controls.Add(this.cmbBehaviour);
			this.Controls.Add(this.cmbWatchdogBehaviour);
			this.Controls.Add(this.lblReadWriteCycle);
			this.Controls.Add(this.txtWatchdogInterval);
			this.Controls.Add(this.lblReadWriteBehaviour);
			this.Controls.Add(this.lblWatchdogBehaviour);
			this.Controls.Add(this.lblLocalHoliday);
			this.Controls.Add(this.lblLocalEve);
			this.Controls.Add(this.lblLocalSpcd);
			this.Controls.Add(this.label21);
			this.Controls.Add(this.lblLocalStartStop);
			this.Controls.Add(this.lblLocalDDC);
			this.Controls.Add(this.lblWatchdogIntervalUnit);
			this.Controls.Add(this.lblWatchdogInterval);
			this.Controls.Add(this.lblLocal);
			this.Controls.Add(this.lblReadWrite);
			this.Controls.Add(this.lblWatchdog);
			this.Controls.Add(this.lblExpression);
			this.Controls.Add(this.lblWatchdogTag);
			this.Controls.Add(this.lblExpressionStatus);
			this.Controls.Add(this.lblExpressionLocal);
			this.Controls.Add(this.lblExpressionOff);
			this.Controls.Add(this.txtPicture);
			this.Controls.Add(this.lblLocalTagref);
			this.Controls.Add(this.lblExpressionOn);
			this.Controls.Add(this.txtCategory);
			this.Controls.Add(this.lblCitectPage);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.lblCategory);
			this.Controls.Add(this.lblDescription);
			this.Margin = new Padding(4);
			this.Name = "TSCTagEdit";
			this.Size = new Size(977, 875);
			this.grpLocalBehaviour.ResumeLayout(false);
			this.grpLocalBehaviour.PerformLayout();
			this.cmsSearchReplace.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private ComboBox cmbWriteCycle;
		private ComboBox cmbBehaviour;
		private ComboBox cmbWatchdogBehaviour;
		private Label lblReadWriteCycle;
		private TextBox txtWatchdogInterval;
		private Label lblReadWriteBehaviour;
		private Label lblWatchdogBehaviour;
		private Label lblWatchdogIntervalUnit;
		private Label lblWatchdogInterval;
		private Label lblReadWrite;
		private Label lblWatchdog;
		private Label lblExpression;
		private Label lblWatchdogTag;
		private Label lblExpressionStatus;
		private Label lblExpressionLocal;
		private Label lblExpressionOff;
		private TextBox txtPicture;
		private Label lblExpressionOn;
		private TextBox txtCategory;
		private Label lblCitectPage;
		private TextBox txtDescription;
		private Label lblCategory;
		private Label lblDescription;
		private Label lblLocal;
		private Label lblLocalTagref;
		private Label lblLocalDDC;
		private Label label21;
		private Label lblLocalStartStop;
		private Label lblOverwriteInterval;
		private Label lblOverwriteDay;
		private TextBox txtLocalInterval;
		/// <summary>
		/// Left editable (no DropDownList style), so a driver name outside the list can be typed.
		/// </summary>
		private ComboBox cmbDDCtyp;
		private ComboBox cmbLocalDay;
		/// <summary>
		/// Uses the mask 00:00 and is read back through GetLocalTimeFromString.
		/// </summary>
		private MaskedTextBox txtLocalTime;
		private Label lblOverwriteTime;
		/// <summary>
		/// Its item index is the start/stop count, and the list can grow past its first six items.
		/// </summary>
		private ComboBox cmbNbrStartStop;
		private RadioButton rdbInterval;
		private RadioButton rdbDayTime;
		private Label lblOverwriteIntervalUnit;
		private GroupBox grpLocalBehaviour;
		private Helpers.CitectTextBox txtExpressionOn;
		private Helpers.CitectTextBox txtExpressionOff;
		private Helpers.CitectTextBox txtExpressionLocal;
		private Helpers.CitectTextBox txtStatusTag;
		private Helpers.CitectTextBox txtWatchdogTag;
		private Helpers.CitectTextBox txtTagNoPar;
		private Label lblLocalSpcd;
		/// <summary>
		/// Hidden in the layout, but still loaded and written like the visible combos.
		/// </summary>
		private ComboBox cmbNbrSpcd;
		private CheckBox cbxEve;
		private CheckBox cbxHoliday;
		private Label lblLocalEve;
		private Label lblLocalHoliday;
		private RadioButton rdbStandard;
		private RadioButton rdbInactive;
		private ContextMenuStrip cmsSearchReplace;
		private ToolStripMenuItem tsmiSearchReplace;

		#endregion
	}
}
