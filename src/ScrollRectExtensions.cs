/*
 * Scrolls a ScrollRect to its top or bottom by setting normalizedPosition, where y 1 is the top
 * and 0 the bottom.
 */
using UnityEngine.UI;

public static class ScrollRectExtensions
{    
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new UnityEngine.Vector2(0, 1);
    }

    public static void ScrollToBottom(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new UnityEngine.Vector2(0, 0);
    }
}
