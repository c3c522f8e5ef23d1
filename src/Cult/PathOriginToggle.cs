/*
 * A button that switches between two path origins on each click, shows the current one in its
 * child text, and raises OnToggle with the new value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

namespace Cult
{
class PathOriginToggle : Button
{
    private EPathOrigin _pathOrigin;
    private Text _text;

    public event Action<EPathOrigin> OnToggle;
    public EPathOrigin PathOrigin => _pathOrigin;

    protected override void Awake()
    {
        base.Awake();

        // Nothing assigns _pathOrigin before this, so the label starts with the enum's default
        // value.
        _text = GetComponentInChildren<Text>();
        _text.text = _pathOrigin.ToString();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        ButtonClicked();
    }

    private void ButtonClicked()
    {
        // Cult becomes Heresy, and any other value becomes Cult.
        _pathOrigin = (_pathOrigin == EPathOrigin.Cult) ? EPathOrigin.Heresy : EPathOrigin.Cult;

        _text.text = _pathOrigin.ToString();

        if(OnToggle != null)
        {
            OnToggle(_pathOrigin);
        }
    }
}
}
