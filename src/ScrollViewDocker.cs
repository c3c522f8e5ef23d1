/*
 * Keeps a scrolling content RectTransform within limits every frame. Horizontally, x is clamped
 * between -width - allowedBorderHorizontal and allowedBorderHorizontal. Vertically, the content is
 * kept between -allowedBorderVertical and a bottom bound set by the parent's height, and pinned to
 * y 0 when it is shorter than the parent. MoveItemListToSide nudges the content sideways, and the
 * next Update re-applies the limits.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScrollViewDocker : MonoBehaviour
{
	public bool mouseBorderMovement;
	public bool horizontal;
	public bool vertical;
	[HideInInspector]
	public float allowedBorderHorizontal;
	[HideInInspector]
	public float allowedBorderVertical;
	[HideInInspector]
	public float mouseBorderMovementSpeed;
	private float _verticalOffset;
	private RectTransform _contentRectTransform;

    /// <summary>
    /// How far the content's left edge has moved right of the origin.
    /// </summary>
    internal float LeftDist
    {
        get { return _contentRectTransform.localPosition.x; }
    }

    /// <summary>
    /// How far the content's right edge, x + width, lies left of the origin, as a positive number.
    /// </summary>
    internal float RightDist
    {
        get { return -_contentRectTransform.localPosition.x - _contentRectTransform.sizeDelta.x; }
    }

	private void Awake()
	{
        _contentRectTransform = GetComponent<RectTransform>();
        // The parent's height is read once here and used as the visible height in DockVertical.
        _verticalOffset = transform.parent.GetComponent<RectTransform>().sizeDelta.y;
	}

	private void Update()
	{
		DockView();
	}

	private void DockView()
	{
		if (horizontal)
		{
			DockHorizontal();

		}
		if (vertical)
		{
			DockVertical();
		}
	}

	private void DockHorizontal()
	{
        Vector3 v = this._contentRectTransform.localPosition;
		float leftDist = v.x;
        float rightDist = -v.x - this._contentRectTransform.sizeDelta.x;
		// Example: width 500 and border 20. x = 30 is clamped to 20; x = -600 gives rightDist 100,
		// so x becomes -520.
		if (leftDist > this.allowedBorderHorizontal)
		{
			v = new Vector2(this.allowedBorderHorizontal, v.y);
		}
		else if (rightDist > this.allowedBorderHorizontal)
		{
            v = new Vector2(-this._contentRectTransform.sizeDelta.x - this.allowedBorderHorizontal, v.y);
		}
		ScrollListToPosition(v);
	}

	private void DockVertical()
	{
        Vector3 v = this._contentRectTransform.localPosition;
		float upDist = 0.0f - v.y;
        // Example: parent height 300, content height 800, border 10. y = 600 gives downDist 100,
        // so y becomes 800 - 300 + 10 = 510.
        float downDist = this._verticalOffset + v.y - this._contentRectTransform.sizeDelta.y;
		if (upDist > this.allowedBorderVertical)
		{
			v = new Vector2(v.x, -this.allowedBorderVertical);
		}
		else if (downDist > this.allowedBorderVertical)
		{
            v = new Vector2(v.x, this._contentRectTransform.sizeDelta.y - this._verticalOffset + this.allowedBorderVertical);
		}
        // Content shorter than the parent cannot scroll, so its y is held at 0.
        if (this._contentRectTransform.sizeDelta.y >= this._verticalOffset)
		{
			ScrollListToPosition(v);
		}
		else
		{
			ScrollListToPosition(new Vector2(v.x, 0f));
		}
	}

	internal void MoveItemListToSide(Cult.BorderMouseMovement.Side side, float speed)
	{
		// Left gives +1, which moves the content right, showing items further left. Scaling by
		// deltaTime makes the speed per second: speed 200 at 0.02 s moves 4 units.
		var leftOrRight = side == Cult.BorderMouseMovement.Side.Left ? 1 : -1;

        ScrollListToPosition(new Vector2(leftOrRight * speed * Time.deltaTime + this._contentRectTransform.transform.localPosition.x,
			this._contentRectTransform.transform.localPosition.y));
	}

	internal void ScrollListToPosition(Vector2 newPosition)
	{
        _contentRectTransform.localPosition = newPosition;
	}
}
