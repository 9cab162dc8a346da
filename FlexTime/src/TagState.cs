using System.Drawing;

namespace FlexTime
{
  /// <summary>
  /// One row of CalendarTSCTags: the tag's index in the tag selection, its behaviour cell and its
  /// text cell. A class, so the rows in a list can be changed in place.
  /// </summary>
  public class TagState
  {
    public int TagIndex;
    public Rectangle RectStatus;
    public Rectangle RectInfo;
    public Brush StatusBrush;
    public string StatusText;
    public string InfoText;
    public bool Selected;
  }
}
