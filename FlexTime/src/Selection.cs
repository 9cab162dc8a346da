using System.Drawing;

namespace FlexTime
{
  /// <summary>
  /// Hit tests for the hand-drawn controls.
  /// </summary>
  public static class Selection
  {
    public static bool IsPointInRect(Point point, Rectangle rect)
    {
      return rect.Contains(point);
    }
  }
}
