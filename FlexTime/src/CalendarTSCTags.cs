/*
 * Draws one row per tag in FTClient.Client.TagSelection. Each row has a small status cell,
 * coloured and labelled by the tag's behaviour, and an info cell showing the description and
 * location, coloured by hover or by the tag's server command. Row rectangles, brushes and texts
 * are cached in tagStates by InitAreas, which runs again when the client reports initialization or
 * a selection change; a status change only repaints. Client and language events may arrive on
 * other threads, so each handler compares the current thread with
 * ClientParameters.Parameters.GUIThreadID and re-enters itself through Invoke. A right click on
 * the hovered row builds the context menu in InitTagMenu, whose click handlers write behaviour and
 * schedule choices back to the tag, raise TSCTagChanged and call HasChanges, while clickedTag
 * freezes hover tracking until the menu closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using FlexTime.Client;

namespace FlexTime
{
  public class CalendarTSCTags : Control, ILanguageSupport
  {
    # region Properties

    /// <summary>
    /// Pen colour for the outline of both cells in every row and of the empty placeholder.
    /// </summary>
    private Color lineColor = Color.Black;
    /// <summary>
    /// Fill for an info cell that is not hovered and whose server command is none of ON, OFF or
    /// LOCAL.
    /// </summary>
    private Color infoColor = Color.LightYellow;
    private Color hooverColor = Color.LightBlue;
    /// <summary>
    /// The behaviour colours fill status cells; onColor, offColor and localColor are also reused
    /// for info cells by server command.
    /// </summary>
    private Color autoColor = Color.Plum;        
    private Color localColor = Color.White;
    private Color onColor = Color.LightGreen;
    private Color offColor = Color.Tomato;

    /// <summary>
    /// Texts centred in the status cell, chosen by GetStringFromTagBehaviour for INACTIVE, AUTO,
    /// CONTINOUSON and CONTINOUSOFF.
    /// </summary>
    private string localText = "";
    private string autoText = "A";
    private string onText = "1";
    private string offText = "0";

    /// <summary>
    /// statusWidth is the status cell width; rowHeight is each row's height and the unit of the
    /// control height set in InitAreas.
    /// </summary>
    private int statusWidth = 16;
    private int rowHeight = 16;

    /// <summary>
    /// Index of the row under the cursor, or -1; written by CheckForStateChange and read by
    /// OnMouseDown to pick the row for the menu.
    /// </summary>
    private int activeTag = -1;
    /// <summary>
    /// Index of the row whose menu is open, or -1. While it is not -1, hover tracking is suspended
    /// and the menu handlers act on this tag; mnuTag_Closed resets it.
    /// </summary>
    private int clickedTag = -1;
    /// <summary>
    /// When false, right clicks open no menu; hover highlighting still runs.
    /// </summary>
    private bool active = true;
    /// <summary>
    /// True only while InitTagMenu builds the menus; the week, eve and holiday handlers ignore
    /// clicks while it is set.
    /// </summary>
    private bool initMenu;

    /// <summary>
    /// One entry per tag in TagSelection, in the same order, so TagIndex equals list position. Each
    /// entry owns its StatusBrush, which is disposed when the list is rebuilt or the brush
    /// replaced.
    /// </summary>
    private List<TagState> tagStates;
    
    /// <summary>
    /// Unlike the other properties, changing this does not repaint, because it affects only mouse
    /// handling.
    /// </summary>
    public bool Active
    {
        get { return this.active; }
        set { this.active = value; }
    }
    public Color LineColor
    {
      get { return this.lineColor; }
      set { this.lineColor = value; this.Refresh(); }
    }

    public Color InfoColor
    {
      get { return this.infoColor; }
      set { this.infoColor = value; this.Refresh(); }
    }

    public Color HooverColor
    {
      get { return this.hooverColor; }
      set { this.hooverColor = value; this.Refresh(); }
    }


    /// <summary>
    /// Refresh repaints, but status cells use the brushes cached by InitAreas, so a new behaviour
    /// colour shows in status cells only after InitAreas runs or the tag's behaviour changes; info
    /// cells pick it up at once.
    /// </summary>
    public Color AutoColor
    {
      get { return this.autoColor; }
      set { this.autoColor = value; this.Refresh(); }
    }

    public Color LocalColor
    {
      get { return this.localColor; }
      set { this.localColor = value; this.Refresh(); }
    }

    public Color OnColor
    {
      get { return this.onColor; }
      set { this.onColor = value; this.Refresh(); }
    }

    public Color OffColor
    {
      get { return this.offColor; }
      set { this.offColor = value; this.Refresh(); }
    }

    /// <summary>
    /// Status texts are cached in TagState.StatusText as well, so a new text appears only once
    /// InitAreas runs or the behaviour changes.
    /// </summary>
    public string LocalText
    {
      get { return this.localText; }
      set { this.localText = value; this.Refresh(); }
    }

    public string AutoText
    {
      get { return this.autoText; }
      set { this.autoText = value; this.Refresh(); }
    }

    public string OnText
    {
      get { return this.onText; }
      set { this.onText = value; this.Refresh(); }
    }

    public string OffText
    {
      get { return this.offText; }
      set { this.offText = value; this.Refresh(); }
    }

    public int StatusWidth
    {
      get { return this.statusWidth; }
      // Values of 1 or less are ignored. Row rectangles are computed only in InitAreas, so a new
      // width or height changes the layout only after the next rebuild.
      set { if (value > 1) { this.statusWidth = value; this.Refresh(); } }
    }

    public int RowHeight
    {
      get { return this.rowHeight; }
      set { if (value > 1) { this.rowHeight = value; this.Refresh(); } }
    }     
    # endregion

    # region Web events

    /// <summary>
    /// Repaints when a tag that is currently shown changes status. Off the GUI thread it calls
    /// itself again through a synchronous Invoke. Only a repaint (type 0) is needed, because info
    /// cell colours read ServerCommand from the tag at paint time.
    /// </summary>
    void client_TSCTagStatusChanged(TSCTag tag)
    {
        if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
        {
            this.Invoke(new TSCTagStatusEventHandler(client_TSCTagStatusChanged), new object[] { tag });
        }
        else
        {
              bool modified = false;

              // A tag outside the current selection causes no repaint.
              foreach (TSCTag myTag in FTClient.Client.TagSelection)
              {
                  if (tag == myTag)
                  {
                      modified = true;
                      break;
                  }
              }

              if (modified)
                  CalendarTSCTags_InvokeRefresh(0);
        }

    }

    #endregion

    # region Init

    /// <summary>
    /// The InvokeRefresh subscription is made before the client events, so
    /// Invoke(this.InvokeRefresh, ...) in the client handlers always has a target. The
    /// subscriptions to the global client and language objects hold a reference to this control
    /// until Dispose removes them.
    /// </summary>
    public CalendarTSCTags()
    {
      this.tagStates = new List<TagState>();
      this.InvokeRefresh += new RefreshEventHandler(CalendarTSCTags_InvokeRefresh);

      // Double-buffered user painting, so repaints on every hover change do not flicker.
      this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
      InitializeComponent();
      
      LS.Lang.Initialize += new LanguageInitEventHandler(this.InitLanguage);
      FTClient.Client.TagSelectionChanged += new NotificationEventHandler(client_TagSelectionChanged);
      FTClient.Client.ClientInitialized += new NotificationEventHandler(client_ClientInitialized);
      FTClient.Client.TSCTagStatusChanged += new TSCTagStatusEventHandler(client_TSCTagStatusChanged);
    }

    /// <summary>
    /// Rebuilds tagStates from TagSelection and resizes the control to fit. With 3 tags, rowHeight
    /// 16 and zero vertical padding, Height is 48; with no tags it is 16, so the "Empty" row still
    /// fits.
    /// </summary>
    protected void InitAreas()
    {
      // Brushes are owned here and disposed before the entries are dropped.
      foreach (TagState state in this.tagStates)
        state.StatusBrush.Dispose();
      this.tagStates.Clear();
      
      this.Height = Padding.Top + Padding.Bottom + Math.Max(FTClient.Client.TagSelection.Count * this.rowHeight, this.rowHeight);

      for (int i = 0; i < FTClient.Client.TagSelection.Count; i++)
      {
        TagState newState = new TagState();
        newState.TagIndex = i;
        // Rows are stacked from y = 0 at i * rowHeight. Example: row 2 with rowHeight 16 starts at
        // y = 32.
        newState.RectStatus = new Rectangle(Padding.Left, i * this.rowHeight, this.statusWidth, this.rowHeight);
        // The info cell spans from the status cell's right edge to Width - Padding.Right, using
        // the current Width. Example: Width 200, zero padding and statusWidth 16 give an info cell
        // at x 16 with width 184.
        newState.RectInfo = new Rectangle(newState.RectStatus.Right, newState.RectStatus.Top, this.Width - this.Padding.Right - newState.RectStatus.Right, this.rowHeight);
        newState.StatusBrush = GetBrushFromTagBehaviour(FTClient.Client.TagSelection[i]);
        newState.StatusText = GetStringFromTagBehaviour(FTClient.Client.TagSelection[i]);
        newState.InfoText = FTClient.Client.TagSelection[i].Description + " [" + FTClient.Client.TagSelection[i].Location + "]";
        newState.Selected = false;
        this.tagStates.Add(newState);
      }
    }

    # endregion

    # region Set State

    /// <summary>
    /// Unknown behaviour values fall through the switch and yield an empty string.
    /// </summary>
    protected string GetStringFromTagBehaviour(TSCTag tag)
    {
      string tagText = "";
      switch (tag.Behaviour)
      {
        case TSCTagBehaviourTypes.INACTIVE: tagText = this.localText; break;
        case TSCTagBehaviourTypes.CONTINOUSOFF: tagText = this.offText; break;
        case TSCTagBehaviourTypes.CONTINOUSON: tagText = this.onText; break;
        case TSCTagBehaviourTypes.AUTO: tagText = this.autoText; break;        
      }
      return tagText;
    }

    /// <summary>
    /// Returns a new brush on every call, which the caller must dispose. Any behaviour not listed
    /// falls back to localColor through the ?? operator.
    /// </summary>
    protected Brush GetBrushFromTagBehaviour(TSCTag tag)
    {
      Brush tagBrush = null;
      switch (tag.Behaviour)
      {
        case TSCTagBehaviourTypes.INACTIVE: tagBrush = new SolidBrush(this.localColor); break;
        case TSCTagBehaviourTypes.CONTINOUSOFF: tagBrush = new SolidBrush(this.offColor); break;
        case TSCTagBehaviourTypes.CONTINOUSON: tagBrush = new SolidBrush(this.onColor); break;
        case TSCTagBehaviourTypes.AUTO: tagBrush = new SolidBrush(this.autoColor); break;        
      }

      return tagBrush ?? new SolidBrush(this.localColor);
    }

    # endregion

    # region Tag Menu

    /// <summary>
    /// Recomputes the Selected flag of every row from a point in client coordinates; only the info
    /// cell counts as a hit, not the status cell. It does nothing while a menu is open. A repaint
    /// and TSCTagSelected happen only when some flag flipped, so moving within one row costs
    /// nothing. TSCTagSelected receives -1 when the cursor left all rows.
    /// </summary>
    protected void CheckForStateChange(Point mouseLocation)
    {
      if (this.clickedTag == -1)
      {
        bool stateChanged = false;
        this.activeTag = -1;
        for (int i = 0; i < this.tagStates.Count; i++)
        {
          if (Selection.IsPointInRect(mouseLocation, this.tagStates[i].RectInfo))
          {
            if (!this.tagStates[i].Selected)
            {              
              stateChanged = true;
            }
            this.tagStates[i].Selected = true;
            this.activeTag = i;
          }
          else
          {
            if (this.tagStates[i].Selected)
            {
              stateChanged = true;
            }
            this.tagStates[i].Selected = false;            
          }
        }
        
        if (stateChanged)
        {
          this.Refresh();
          OnTSCTagSelected(this.activeTag);
        }
      }
    }

    /// <summary>
    /// Prepares mnuTag for the tag at tagIndex before it is shown. It sets clickedTag, which stays
    /// set until the menu closes, and raises initMenu while the items are built. Each call rebuilds
    /// the four schedule drop-downs, so they list the schedules as they are now.
    /// </summary>
    public void InitTagMenu(int tagIndex)
    {
      this.initMenu = true;
      this.clickedTag = tagIndex;

      TSCTagConfigModes configMode = FTClient.Client.TagSelection[tagIndex].GetConfigMode();

      // All four behaviour items are unchecked first, because the click handler checks a new item
      // without unchecking the others.
      this.miTagLocal.Checked = false;
      this.miTagAuto.Checked = false;
      this.miTagOff.Checked = false;
      this.miTagOn.Checked = false;

      // Go to page is enabled only when the tag has a non-empty PictureName.
      this.tsmiGotoPage.Enabled = FTClient.Client.TagSelection[tagIndex].PictureName.Length > 0;
      // When the config mode is NONE or LOCAL (the tag accepts no behaviour but INACTIVE), only
      // Local is offered, and it is shown as checked whatever the tag's stored behaviour is.
      if (configMode != TSCTagConfigModes.NONE && configMode != TSCTagConfigModes.LOCAL)
      {
        this.miTagLocal.Enabled = true;
        this.miTagAuto.Enabled = true;
        this.miTagOff.Enabled = true;
        this.miTagOn.Enabled = true;

        this.miWeek.Enabled = true;
        this.miCalendar.Enabled = true;
        this.miEve.Enabled = true;
        this.miHoliday.Enabled = true;

        switch (FTClient.Client.TagSelection[tagIndex].Behaviour)
        {
          case TSCTagBehaviourTypes.INACTIVE: this.miTagLocal.Checked = true; break;
          case TSCTagBehaviourTypes.AUTO: this.miTagAuto.Checked = true; break;
          case TSCTagBehaviourTypes.CONTINOUSON: this.miTagOn.Checked = true; break;
          case TSCTagBehaviourTypes.CONTINOUSOFF: this.miTagOff.Checked = true; break;
        }

        #region WEEKDAY

        ContextMenuStrip cmsWeekday = new ContextMenuStrip();
        cmsWeekday.ShowImageMargin = false;
        cmsWeekday.ShowCheckMargin = true;
        cmsWeekday.ItemClicked += new ToolStripItemClickedEventHandler(this.mnuWeek_ItemClicked);

        // Tag sentinels for the week menu: -1 for Nothing and -2 for a separate schedule; schedule
        // items carry their array index. A WeekSchedule matching no in-use schedule, or -1, leaves
        // Nothing checked.
        int noTagIndex = -1;
        int customTagIndex = -2;

        bool noWeekChecked = true;

        var cmsWeekdayNone = new ToolStripMenuItem(LS.Lang["Nothing", "Inget"]);
        cmsWeekdayNone.Tag = noTagIndex;
        cmsWeekday.Items.Add(cmsWeekdayNone);

        var cmsWeekdayCustom = new ToolStripMenuItem(LS.Lang["SepareteSchedule", "Eget schema"]);
        cmsWeekdayCustom.Tag = customTagIndex;
        cmsWeekday.Items.Add(cmsWeekdayCustom);

        if (FTClient.Client.TagSelection[tagIndex].WeekSchedule == customTagIndex)
        {
          cmsWeekdayCustom.Checked = true;
          noWeekChecked = false;
        }
        // The previous drop-down is disposed before being replaced by the freshly built one.
        miWeek.DropDown.Dispose();
        miWeek.DropDown = cmsWeekday;
        // Only schedules marked InUse are listed, but each item's Tag keeps the array index.
        // Example: if only schedules 0 and 2 are in use, the items carry Tags 0 and 2.
        for (int i = 0; i < FTClient.Client.Schedules.weekSchedules.Length; i++)
        {
          if (FTClient.Client.Schedules.weekSchedules[i].InUse)
          {
            ToolStripMenuItem newItem = new ToolStripMenuItem(FTClient.Client.Schedules.weekSchedules[i].Name);
            newItem.CheckOnClick = true;
            newItem.Tag = i;
            cmsWeekday.Items.Add(newItem);
            if (FTClient.Client.TagSelection[tagIndex].WeekSchedule == i)
            {
              newItem.Checked = true;
              noWeekChecked = false;
            }
          }
        }
        if (noWeekChecked)
        {
          cmsWeekdayNone.Checked = true;
        }
        #endregion

        #region CALENDAR

        ContextMenuStrip cmsCalendar = new ContextMenuStrip();
        cmsCalendar.ShowCheckMargin = true;
        cmsCalendar.ShowImageMargin = false;
        cmsCalendar.ItemClicked += new ToolStripItemClickedEventHandler(this.mnuCalendar_ItemClicked);
        
        bool noCalendarChecked = true;

        var cmsCalendarNone = new ToolStripMenuItem(LS.Lang["Nothing", "Inget"]);
        cmsCalendarNone.Tag = noTagIndex;
        cmsCalendar.Items.Add(cmsCalendarNone);

        miCalendar.DropDown.Dispose();
        miCalendar.DropDown = cmsCalendar;
        // Calendar schedules allow several checks at once: each active period schedule is checked
        // if the tag holds ID i + GLOBALPERIODSCHEDULE_MININDEX, while its Tag stays the plain
        // index i.
        List<int> activePeriodSchedules = FTClient.Client.Schedules.GetNbrOfActivePeriodSchedulesIndex();
        if (activePeriodSchedules.Count > 0)
        {
          foreach (int i in activePeriodSchedules)
          {
            ToolStripMenuItem newItem = new ToolStripMenuItem(FTClient.Client.Schedules.globalPeriodSchedules[i].Name);
            newItem.CheckOnClick = true;
            newItem.Tag = i;
            if (FTClient.Client.TagSelection[tagIndex].CheckForActiveGlobalPeriodID(i + Constants.GLOBALPERIODSCHEDULE_MININDEX))
            {
              newItem.Checked = true;
              noCalendarChecked = false;
            }
            cmsCalendar.Items.Add(newItem);
          }
        }
        else
        {
          noCalendarChecked = true;
        }
        if (noCalendarChecked) cmsCalendarNone.Checked = true;
        #endregion

        #region EVE
        ContextMenuStrip cmsEve = new ContextMenuStrip();
        cmsEve.ShowImageMargin = false;
        cmsEve.ShowCheckMargin = true;
        cmsEve.ItemClicked += new ToolStripItemClickedEventHandler(this.mnuEve_ItemClicked);
        
        bool noEveChecked = true;

        var cmsEveNone = new ToolStripMenuItem(LS.Lang["Nothing", "Inget"]);
        // Eve values live in SpecialDays[0]: Tag 0 is Nothing, 1 a separate schedule, and time
        // schedule i is TIMESCHEDULE_MININDEX + i. The handler stores them as bytes, so they must
        // fit 0 to 255.
        cmsEveNone.Tag = 0;
        cmsEve.Items.Add(cmsEveNone);

        var cmsEveCustom = new ToolStripMenuItem(LS.Lang["SepareteSchedule", "Eget Schema"]);
        cmsEveCustom.Tag = 1;
        cmsEve.Items.Add(cmsEveCustom);

        if (FTClient.Client.TagSelection[tagIndex].SpecialDays[0] == 1)
        {
          cmsEveCustom.Checked = true;
          noEveChecked = false;
        }

        miEve.DropDown.Dispose();
        miEve.DropDown = cmsEve;
        for (int i = 0; i < FTClient.Client.Schedules.timeSchedules.Length; i++)
        {
          if (FTClient.Client.Schedules.timeSchedules[i].InUse)
          {
            ToolStripMenuItem newItem = new ToolStripMenuItem(FTClient.Client.Schedules.timeSchedules[i].Name);
            newItem.CheckOnClick = true;
            newItem.Tag = Constants.TIMESCHEDULE_MININDEX + i;
            cmsEve.Items.Add(newItem);
            if (FTClient.Client.TagSelection[tagIndex].SpecialDays[0] == i + Constants.TIMESCHEDULE_MININDEX)
            {
              newItem.Checked = true;
              noEveChecked = false;
            }
          }
        }
        if (noEveChecked)
        {
          cmsEveNone.Checked = true;
        }

        #endregion

        #region HOLIDAY
        // Holiday mirrors the eve menu but reads and writes SpecialDays[1].
        ContextMenuStrip cmsHoliday = new ContextMenuStrip();
        cmsHoliday.ShowImageMargin = false;
        cmsHoliday.ShowCheckMargin = true;
        cmsHoliday.ItemClicked += new ToolStripItemClickedEventHandler(this.mnuHoliday_ItemClicked);
        
        bool noHolidayChecked = true;

        var cmsHolidayNone = new ToolStripMenuItem(LS.Lang["Nothing", "Inget"]);
        cmsHolidayNone.Tag = 0;
        cmsHoliday.Items.Add(cmsHolidayNone);

        var cmsHolidayCustom = new ToolStripMenuItem(LS.Lang["SepareteSchedule", "Eget Schema"]);
        cmsHolidayCustom.Tag = 1;        
        cmsHoliday.Items.Add(cmsHolidayCustom);
        if (FTClient.Client.TagSelection[tagIndex].SpecialDays[1] == 1)
        {
          cmsHolidayCustom.Checked = true;
          noHolidayChecked = false;
        }
        miHoliday.DropDown.Dispose();
        miHoliday.DropDown = cmsHoliday;
        for (int i = 0; i < FTClient.Client.Schedules.timeSchedules.Length; i++)
        {
          if (FTClient.Client.Schedules.timeSchedules[i].InUse)
          {
            ToolStripMenuItem newItem = new ToolStripMenuItem(FTClient.Client.Schedules.timeSchedules[i].Name);
            newItem.CheckOnClick = true;
            newItem.Tag = Constants.TIMESCHEDULE_MININDEX + i;
            cmsHoliday.Items.Add(newItem);
            if (FTClient.Client.TagSelection[tagIndex].SpecialDays[1] == i + Constants.TIMESCHEDULE_MININDEX)
            {
              newItem.Checked = true;
              noHolidayChecked = false;
            }
          }
        }
        if (noHolidayChecked)
        {
          cmsHolidayNone.Checked = true;
        }

        #endregion
      }
      else
      {
        // Only Local is enabled here. The schedule submenus are disabled and not rebuilt, so they
        // keep the drop-downs from an earlier call.
        this.miTagLocal.Checked = true;
        this.miTagLocal.Enabled = true;
        this.miTagAuto.Enabled = false;
        this.miTagOff.Enabled = false;
        this.miTagOn.Enabled = false;

        this.miWeek.Enabled = false;
        this.miCalendar.Enabled = false;
        this.miEve.Enabled = false;
        this.miHoliday.Enabled = false;
      }

      this.initMenu = false;
    }

    /// <summary>
    /// Stores the clicked holiday choice in SpecialDays[1]; clicks made during InitTagMenu are
    /// ignored.
    /// </summary>
    private void mnuHoliday_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      bool stateChanged = false;

      if (!this.initMenu)
      {
        // The change test runs before SetSpecialDay; comparing afterwards would always find the
        // values equal.
        if (FTClient.Client.TagSelection[this.clickedTag].SpecialDays[1] != (int)e.ClickedItem.Tag)
        {
          stateChanged = true;
        }
        FTClient.Client.TagSelection[this.clickedTag].SetSpecialDay(1, (byte)(int)e.ClickedItem.Tag);
        if (stateChanged)
        {
          foreach (ToolStripMenuItem item in e.ClickedItem.Owner.Items)
          {
            // Tag is typed object and each item holds its own boxed int, so != compares references
            // and is true for every item except the clicked one.
            if (item.Tag != e.ClickedItem.Tag)
            {
              item.Checked = false;
            }
          }
          // Listeners are notified and the client marked as changed only on a real change. Closing
          // mnuTag then triggers mnuTag_Closed, which resets clickedTag.
          OnTSCTagChanged(this.clickedTag);
          FTClient.Client.HasChanges();          
        }
        mnuTag.Close();
      }
    }

    /// <summary>
    /// Same flow as mnuHoliday_ItemClicked, but for the eve choice in SpecialDays[0].
    /// </summary>
    private void mnuEve_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      bool stateChanged = false;

      if (!this.initMenu)
      {
        if (FTClient.Client.TagSelection[this.clickedTag].SpecialDays[0] != (int)e.ClickedItem.Tag)
        {
          stateChanged = true;
        }
        FTClient.Client.TagSelection[this.clickedTag].SetSpecialDay(0, (byte)(int)e.ClickedItem.Tag);
        if (stateChanged)
        {
          foreach (ToolStripMenuItem item in e.ClickedItem.Owner.Items)
          {
            if (item.Tag != e.ClickedItem.Tag)
            {
              item.Checked = false;
            }
          }
          OnTSCTagChanged(this.clickedTag);
          FTClient.Client.HasChanges();          
        }
        mnuTag.Close();
      }
    }

    /// <summary>
    /// Guarded by clickedTag rather than initMenu, and it leaves the menu open so several calendar
    /// schedules can be toggled in one visit. It always raises TSCTagChanged and HasChanges, even
    /// when nothing differs.
    /// </summary>
    private void mnuCalendar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      if (this.clickedTag != -1)
      {
        int tagIndex = this.clickedTag;
        // Nothing (Tag -1) clears each checked schedule by setting it to 0.
        if ((int)e.ClickedItem.Tag == -1)
        {
          foreach (ToolStripMenuItem item in e.ClickedItem.Owner.Items)
          {
            if (item.Tag != e.ClickedItem.Tag && item.Checked)
            {
              FTClient.Client.TagSelection[tagIndex].SetGlobalSchedule((int)item.Tag, 0);
            }
          }
        }
        else
        {
          ToolStripMenuItem menuItem = (ToolStripMenuItem)e.ClickedItem;
                    
          // An unchecked item gets its schedule set to Tag + GLOBALPERIODSCHEDULE_MININDEX; a
          // checked one is cleared to 0.
          if (!menuItem.Checked)
            FTClient.Client.TagSelection[tagIndex].SetGlobalSchedule((int)menuItem.Tag, (byte)((int)menuItem.Tag + Constants.GLOBALPERIODSCHEDULE_MININDEX));
          else
            FTClient.Client.TagSelection[tagIndex].SetGlobalSchedule((int)menuItem.Tag, 0);
        }
        OnTSCTagChanged(this.clickedTag);
        FTClient.Client.HasChanges();        
      }
    }

    /// <summary>
    /// Same flow as the holiday handler, but it writes WeekSchedule, where -1 means Nothing, -2 a
    /// separate schedule, and other values an index into weekSchedules.
    /// </summary>
    private void mnuWeek_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      bool stateChanged = false;

      if (!this.initMenu)
      {
        if (FTClient.Client.TagSelection[this.clickedTag].WeekSchedule != (int)e.ClickedItem.Tag)
        {
          stateChanged = true;
        }
          
        FTClient.Client.TagSelection[this.clickedTag].WeekSchedule = (int)e.ClickedItem.Tag;
        if (stateChanged)
        {
          foreach (ToolStripMenuItem item in e.ClickedItem.Owner.Items)
          {
            if (item.Tag != e.ClickedItem.Tag)
            {
              item.Checked = false;
            }
          }
          OnTSCTagChanged(this.clickedTag);
          FTClient.Client.HasChanges();          
        }
        mnuTag.Close();
      }
    }
    #endregion

    #region Overrides

    protected override void OnMouseLeave(EventArgs e)
    {
      // (-1, -1) lies left of and above every row, so every row loses its hover highlight.
      this.CheckForStateChange(new Point(-1, -1));
      base.OnMouseLeave(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      this.CheckForStateChange(e.Location);
      base.OnMouseMove(e);
    }

    /// <summary>
    /// The menu opens only for a right click while Active is set and a row is hovered.
    /// MousePosition is in screen coordinates, which ContextMenuStrip.Show expects.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (this.active)
      {
        if (e.Button == MouseButtons.Right)
        {
          if (this.activeTag != -1)
          {
            this.InitTagMenu(this.activeTag);
            mnuTag.Show(MousePosition);
          }
        }
      }
    }

    /// <summary>
    /// Only invalidates; the cached row rectangles are not recomputed, so info cells keep the width
    /// from the last InitAreas.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      this.Invalidate();
      base.OnResize(e);
    }

    /// <summary>
    /// Info cell fill, in order of priority: hover colour, then server command ON, OFF or LOCAL,
    /// then infoColor. Any exception ends the paint silently, leaving what was drawn so far.
    /// </summary>
    protected override void OnPaint(PaintEventArgs pe)
    {
      try
      {
        pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

        Pen drawPen = new Pen(new SolidBrush(this.LineColor), 1);
        StringFormat center = new StringFormat();
        center.Alignment = StringAlignment.Center; center.LineAlignment = StringAlignment.Center;

        StringFormat centerLeft = new StringFormat();
        centerLeft.LineAlignment = StringAlignment.Center;
        centerLeft.Trimming = StringTrimming.Character;
        centerLeft.FormatFlags = StringFormatFlags.NoWrap;
        
        base.OnPaint(pe);
        if (this.tagStates.Count > 0)
        {
          foreach (TagState state in this.tagStates)
          {
            pe.Graphics.FillRectangle(state.StatusBrush, state.RectStatus);
            pe.Graphics.DrawRectangle(drawPen, state.RectStatus);
            pe.Graphics.DrawString(state.StatusText, this.Font, new SolidBrush(this.ForeColor), (RectangleF)state.RectStatus, center);

            if (state.Selected)
            {
              pe.Graphics.FillRectangle(new SolidBrush(this.hooverColor), state.RectInfo);
            }
            else if (FTClient.Client.TagSelection[state.TagIndex].ServerCommand == TSCTagServerCmdTypes.ON)
            {
              pe.Graphics.FillRectangle(new SolidBrush(this.onColor), state.RectInfo);
            }
            else if (FTClient.Client.TagSelection[state.TagIndex].ServerCommand == TSCTagServerCmdTypes.OFF)
            {
              pe.Graphics.FillRectangle(new SolidBrush(this.offColor), state.RectInfo);
            }
            else if (FTClient.Client.TagSelection[state.TagIndex].ServerCommand == TSCTagServerCmdTypes.LOCAL)
            {
              pe.Graphics.FillRectangle(new SolidBrush(this.localColor), state.RectInfo);
            }
            else
            {
              pe.Graphics.FillRectangle(new SolidBrush(this.infoColor), state.RectInfo);
            }

            pe.Graphics.DrawRectangle(drawPen, state.RectInfo);
            // Text is inset 3 pixels on each side, kept on one line and trimmed by character when
            // too long.
            Rectangle textRect = new Rectangle(state.RectInfo.Left + 3, state.RectInfo.Top, state.RectInfo.Width - 6, this.rowHeight);
            pe.Graphics.DrawString(state.InfoText, this.Font, new SolidBrush(this.ForeColor), (RectangleF)textRect, centerLeft);
          }
        }
        else
        {
          // With no rows, one placeholder row labelled Empty is drawn inside the padding.
          Rectangle emptyArea = new Rectangle(this.Padding.Left, this.Padding.Top, this.Width - this.Padding.Left - this.Padding.Right, this.rowHeight);
          pe.Graphics.FillRectangle(new SolidBrush(this.BackColor), emptyArea);
          pe.Graphics.DrawRectangle(drawPen, emptyArea);
          pe.Graphics.DrawString(LS.Lang["Empty", "Tomt"], this.Font, new SolidBrush(this.ForeColor), (RectangleF)emptyArea, centerLeft);
        }
      }
      catch
      {
        ;
      }
    }
    # endregion

    # region Web Updates (Invoke)

    /// <summary>
    /// Private event used only as the Invoke target from other threads. The int selects the work: 0
    /// repaints, 1 rebuilds the areas and then repaints, and any other value repaints.
    /// </summary>
    private delegate void RefreshEventHandler(int type);
    private event RefreshEventHandler InvokeRefresh;

    /// <summary>
    /// Exceptions from rebuilding or repainting are swallowed.
    /// </summary>
    void CalendarTSCTags_InvokeRefresh(int type)
    {
        try
        {
            switch (type)
            {
                case 0: this.Refresh(); break;
                case 1: this.InitAreas(); this.Refresh(); break;
                default: this.Refresh(); break;
            }
        }
        catch
        {
            ;
        }
    }

    /// <summary>
    /// Client initialization requires a full rebuild (type 1). Invoke is synchronous, so the
    /// raising thread waits until the rebuild finishes.
    /// </summary>
    void client_ClientInitialized(string message)
    {
        if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
        {
            this.Invoke(this.InvokeRefresh, new object[] { 1 });
        }
        else
        {
            this.CalendarTSCTags_InvokeRefresh(1);
        }
    }

    /// <summary>
    /// A new tag selection changes the row count, so it also requires a full rebuild.
    /// </summary>
    void client_TagSelectionChanged(string message)
    {
        if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
        {
            this.Invoke(this.InvokeRefresh, new object[] { 1 });
        }
        else
        {
            this.CalendarTSCTags_InvokeRefresh(1);
        }
    }
    # endregion

    # region Tag Menu Clicks

    /// <summary>
    /// Handles the behaviour items and Go to page. Only a real behaviour change replaces the cached
    /// brush and text, raises TSCTagChanged and calls HasChanges. The menu is closed only after a
    /// behaviour click; the headers and submenu parents leave it open. tagStates[tagIndex] relies
    /// on tagStates and TagSelection staying aligned.
    /// </summary>
    private void mnuTag_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      bool clicked = false;
      bool stateChanged = false;

      if (this.clickedTag != -1)
      {
        int tagIndex = this.clickedTag;
        if (e.ClickedItem == this.miTagLocal)
        {
          if (FTClient.Client.TagSelection[tagIndex].Behaviour != TSCTagBehaviourTypes.INACTIVE)
          {
            stateChanged = true;
          }
          FTClient.Client.TagSelection[tagIndex].Behaviour = TSCTagBehaviourTypes.INACTIVE;
          this.miTagLocal.Checked = true;
          clicked = true;
        }
        else if (e.ClickedItem == this.miTagAuto)
        {
          if (FTClient.Client.TagSelection[tagIndex].Behaviour != TSCTagBehaviourTypes.AUTO)
          {
            stateChanged = true;
          }
          FTClient.Client.TagSelection[tagIndex].Behaviour = TSCTagBehaviourTypes.AUTO;
          this.miTagAuto.Checked = true;
          clicked = true;
        }
        else if (e.ClickedItem == this.miTagOff)
        {
          if (FTClient.Client.TagSelection[tagIndex].Behaviour != TSCTagBehaviourTypes.CONTINOUSOFF)
          {
            stateChanged = true;
          }
          FTClient.Client.TagSelection[tagIndex].Behaviour = TSCTagBehaviourTypes.CONTINOUSOFF;
          this.miTagOff.Checked = true;
          clicked = true;
        }
        else if (e.ClickedItem == this.miTagOn)
        {
          if (FTClient.Client.TagSelection[tagIndex].Behaviour != TSCTagBehaviourTypes.CONTINOUSON)
          {
            stateChanged = true;
          }
          FTClient.Client.TagSelection[tagIndex].Behaviour = TSCTagBehaviourTypes.CONTINOUSON;
          this.miTagOn.Checked = true;
          clicked = true;
        }
        else if (e.ClickedItem == this.tsmiGotoPage)
        {
          // Go to page sends the tag's PictureName as a GotoPage request; it is enabled only when
          // that name is non-empty.
          ClientParameters.Parameters.SendRequest(RequestTypes.GotoPage, FTClient.Client.TagSelection[tagIndex].PictureName);
        }
        if (stateChanged)
        {
          // The old brush is disposed before it is replaced, because each entry owns its brush.
          this.tagStates[tagIndex].StatusBrush.Dispose();
          this.tagStates[tagIndex].StatusBrush = GetBrushFromTagBehaviour(FTClient.Client.TagSelection[tagIndex]);
          this.tagStates[tagIndex].StatusText = GetStringFromTagBehaviour(FTClient.Client.TagSelection[tagIndex]);
          OnTSCTagChanged(tagIndex);
          FTClient.Client.HasChanges();
        }
      }
      if (clicked)
      {
        mnuTag.Close();
      }
    }

    /// <summary>
    /// Clearing clickedTag turns hover tracking back on. The check then runs at once with the
    /// current cursor position. Control.MousePosition is in screen coordinates, so it is turned
    /// into this control's coordinates first.
    /// </summary>
    private void mnuTag_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      this.clickedTag = -1;
      CheckForStateChange(this.PointToClient(Control.MousePosition));
    }
    #endregion

    #region EVENTS

    public event TSCTagChangedEventHandler TSCTagChanged;
    /// <summary>
    /// Each subscriber runs asynchronously through BeginInvoke on a pool thread, so handlers must
    /// marshal any UI work themselves. The calling thread sleeps 100 ms after each start; with 3
    /// subscribers the GUI thread blocks about 300 ms.
    /// </summary>
    protected void OnTSCTagChanged(int index)
    {
      if (this.TSCTagChanged != null)
      {
        foreach (TSCTagChangedEventHandler eventHandler in this.TSCTagChanged.GetInvocationList())
        {
          eventHandler.BeginInvoke(index, null, null);
          Thread.Sleep(100);
        }
      }
    }

    public event TSCTagChangedEventHandler TSCTagSelected;
    /// <summary>
    /// Same dispatch as OnTSCTagChanged, but it fires on every hover transition, so each transition
    /// blocks the GUI thread 100 ms per subscriber.
    /// </summary>
    protected void OnTSCTagSelected(int index)
    {
      if (this.TSCTagSelected != null)
      {
        foreach (TSCTagChangedEventHandler eventHandler in this.TSCTagSelected.GetInvocationList())
        {
          eventHandler.BeginInvoke(index, null, null);
          Thread.Sleep(100);
        }
      }
    }
    #endregion

    #region ILanguage Support

    /// <summary>
    /// Relabels mnuTag for the current language, running on the GUI thread through Invoke when
    /// needed. The Nothing and separate schedule items are labelled when InitTagMenu builds them,
    /// so they follow a language change on the next open.
    /// </summary>
    public void InitLanguage()
    {
        if (ClientParameters.Parameters.GUIThreadID != Thread.CurrentThread.ManagedThreadId)
        {
            this.Invoke(new LanguageInitEventHandler(this.InitLanguage));
        }
        else
        {
            //Behaviour
            this.toolStripMenuItem3.Text = LS.Lang["Behaviour", "Beteende"];
            this.miTagLocal.Text = LS.Lang["LocalSchedule", "Lokal tidkanal"];
            this.miTagAuto.Text = LS.Lang["Auto", "Auto"];
            this.miTagOff.Text = LS.Lang["ContinousOff", "Alltid Från"];
            this.miTagOn.Text = LS.Lang["ContinousOn", "Alltid Till"];

            //Schedules
            this.toolStripMenuItem2.Text = LS.Lang["Schedules", "Scheman"];
            this.miWeek.Text = LS.Lang["WeekSchedules", "Veckoschema"];
            this.miCalendar.Text = LS.Lang["CalendarSchedules", "Kalenderscheman"];
            this.miEve.Text = LS.Lang["Eve", "Afton"];
            this.miHoliday.Text = LS.Lang["Holiday", "Helgdag"];

            //Goto page
            this.tsmiGotoPage.Text = LS.Lang["GoToPage", "Gå till sida"];
        }
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// mnuTag is created with this container, so disposing components disposes the menu too.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ContextMenuStrip mnuTag;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
    private System.Windows.Forms.ToolStripMenuItem miTagLocal;
    private System.Windows.Forms.ToolStripMenuItem miTagAuto;
    private System.Windows.Forms.ToolStripMenuItem miTagOff;
    private System.Windows.Forms.ToolStripMenuItem miTagOn;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
    private System.Windows.Forms.ToolStripMenuItem miWeek;
    private System.Windows.Forms.ToolStripMenuItem miCalendar;
    private System.Windows.Forms.ToolStripMenuItem miEve;
    private System.Windows.Forms.ToolStripMenuItem miHoliday;
    private System.Windows.Forms.ToolStripSeparator tssGotoPage;
    private System.Windows.Forms.ToolStripMenuItem tsmiGotoPage;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      this.tagStates.Clear();
      try
      {
        if (disposing && (this.components != null))
        {
          this.components.Dispose();
        }
      }
      catch
      {
        ;
      }

      try
      {
        // Removing handlers with new delegate instances works because delegate equality compares
        // target and method. This releases the global client and language objects' references to
        // the control.
        FTClient.Client.TagSelectionChanged -= new NotificationEventHandler(client_TagSelectionChanged);
        FTClient.Client.ClientInitialized -= new NotificationEventHandler(client_ClientInitialized);
        FTClient.Client.TSCTagStatusChanged -= new TSCTagStatusEventHandler(client_TSCTagStatusChanged);
        LS.Lang.Initialize -= new LanguageInitEventHandler(this.InitLanguage);
      }
      catch (Exception ex)
      {
        ;
      }

      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.mnuTag = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
      this.miTagLocal = new System.Windows.Forms.ToolStripMenuItem();
      this.miTagAuto = new System.Windows.Forms.ToolStripMenuItem();
      this.miTagOff = new System.Windows.Forms.ToolStripMenuItem();
      this.miTagOn = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
      this.miWeek = new System.Windows.Forms.ToolStripMenuItem();
      this.miCalendar = new System.Windows.Forms.ToolStripMenuItem();
      this.miEve = new System.Windows.Forms.ToolStripMenuItem();
      this.miHoliday = new System.Windows.Forms.ToolStripMenuItem();
      this.tssGotoPage = new System.Windows.Forms.ToolStripSeparator();
      this.tsmiGotoPage = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuTag.SuspendLayout();
      this.SuspendLayout();
      // 
      // mnuTag
      // 
      this.mnuTag.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem3,
            this.miTagLocal,
            this.miTagAuto,
            this.miTagOff,
            this.miTagOn,
            this.toolStripMenuItem2,
            this.miWeek,
            this.miCalendar,
            this.miEve,
            this.miHoliday,
            this.tssGotoPage,
            this.tsmiGotoPage});
      this.mnuTag.Name = "contextMenuStrip1";
      this.mnuTag.ShowCheckMargin = true;
      this.mnuTag.ShowImageMargin = false;
      this.mnuTag.Size = new System.Drawing.Size(169, 252);
      this.mnuTag.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.mnuTag_Closed);
      this.mnuTag.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.mnuTag_ItemClicked);
      // 
      // toolStripMenuItem3
      // 
      this.toolStripMenuItem3.Enabled = false;
      this.toolStripMenuItem3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
      this.toolStripMenuItem3.Name = "toolStripMenuItem3";
      this.toolStripMenuItem3.Size = new System.Drawing.Size(168, 22);
      this.toolStripMenuItem3.Text = "Beteende";
      // 
      // miTagLocal
      // 
      this.miTagLocal.Name = "miTagLocal";
      this.miTagLocal.Size = new System.Drawing.Size(168, 22);
      this.miTagLocal.Text = "Lokal tidkanal";
      // 
      // miTagAuto
      // 
      this.miTagAuto.Name = "miTagAuto";
      this.miTagAuto.Size = new System.Drawing.Size(168, 22);
      this.miTagAuto.Text = "Auto";
      // 
      // miTagOff
      // 
      this.miTagOff.Name = "miTagOff";
      this.miTagOff.Size = new System.Drawing.Size(168, 22);
      this.miTagOff.Text = "Alltid Från";
      // 
      // miTagOn
      // 
      this.miTagOn.Name = "miTagOn";
      this.miTagOn.Size = new System.Drawing.Size(168, 22);
      this.miTagOn.Text = "Alltid Till";
      // 
      // toolStripMenuItem2
      // 
      this.toolStripMenuItem2.Enabled = false;
      this.toolStripMenuItem2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
      this.toolStripMenuItem2.Name = "toolStripMenuItem2";
      this.toolStripMenuItem2.Size = new System.Drawing.Size(168, 22);
      this.toolStripMenuItem2.Text = "Scheman";
      // 
      // miWeek
      // 
      this.miWeek.Name = "miWeek";
      this.miWeek.Size = new System.Drawing.Size(168, 22);
      this.miWeek.Text = "Veckoschema";
      // 
      // miCalendar
      // 
      this.miCalendar.Name = "miCalendar";
      this.miCalendar.Size = new System.Drawing.Size(168, 22);
      this.miCalendar.Text = "Kalenderscheman";
      // 
      // miEve
      // 
      this.miEve.Name = "miEve";
      this.miEve.Size = new System.Drawing.Size(168, 22);
      this.miEve.Text = "Afton";
      // 
      // miHoliday
      // 
      this.miHoliday.Name = "miHoliday";
      this.miHoliday.Size = new System.Drawing.Size(168, 22);
      this.miHoliday.Text = "Helgdag";
      // 
      // tssGotoPage
      // 
      this.tssGotoPage.Name = "tssGotoPage";
      this.tssGotoPage.Size = new System.Drawing.Size(165, 6);
      // 
      // tsmiGotoPage
      // 
      this.tsmiGotoPage.Name = "tsmiGotoPage";
      this.tsmiGotoPage.Size = new System.Drawing.Size(168, 22);
      this.tsmiGotoPage.Text = "Gå till sida";
      this.mnuTag.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion
  }
}
