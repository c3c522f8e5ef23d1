/*
 * Shows a fill bar for an on-map owner: subclasses supply the current and maximum attribute and
 * the color per cult, and the fill eases toward Attribute / MaxAttribute through an
 * ImageSliderLerper. Visibility follows the bars mode: Disabled hides bars, Enabled never hides
 * them through DisableBase, and Intervals shows a bar on each refresh and hides it after
 * hideInterval seconds unless ConstEnable pinned it. Initialize must run first; it subscribes to
 * cult changes and returns Deinitialize for early cleanup.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
  public abstract class Bar<TOwner> : BarBase where TOwner : OnMapObject
  {
    protected TOwner _owner;

    [SerializeField]
    Image _slider;

    ImageSliderLerper _sliderLerper;

    float _lastTimeEnabled;
    bool _constEnable;

    Image _visualizationImage;

    Image Slider
    {
      get
      {
        return _slider;
      }
    }

    internal Color FillColor
    {
      set
      {
        Slider.color = value;
      }
    }

    internal override bool IsVisible
    {
      // Both the bar object and the first Image found by GetComponentInChildren, which also
      // searches this object, must be on.
      get { return gameObject.activeSelf && _visualizationImage.enabled; }
    }

    abstract protected float Attribute { get; }
    abstract protected float MaxAttribute { get; }
    abstract protected void SetColor(Cult cult);

    protected event Action OnDestroyEvent;

    internal virtual Action Initialize(TOwner owner)
    {
      _owner = owner;

      // The action returned by RegisterOnCultChanged is collected in OnDestroyEvent and invoked by
      // Deinitialize.
      OnDestroyEvent += _owner.RegisterOnCultChanged(SetOwnersCult);

      _visualizationImage = GetComponentInChildren<Image>();
      _sliderLerper = new ImageSliderLerper(_slider);

      return Deinitialize;
    }

    /// <summary>
    /// A cult change hides the bar and clears any pin, then recolors it; it shows again only
    /// through a later enable path.
    /// </summary>
    void SetOwnersCult(OnMapObject owner)
    {
      TryForceDisable();
      SetColor(owner.Cult);
    }

    /// <summary>
    /// Both overloads discard their argument and run the full refresh, so they fit callbacks
    /// passing an owner or a number.
    /// </summary>
    protected void UpdateBar(OnMapObject owner)
    {
      UpdateBar();
    }

    protected void UpdateBar(float value)
    {
      UpdateBar();
    }

    internal override void UpdateBar()
    {
      // The positive-maximum guard prevents division by zero; e.g. Attribute 30 of 120 sets the
      // lerp target to 0.25.
      if (MaxAttribute > 0)
      {
        _sliderLerper.ValueToLerp = Attribute / MaxAttribute;

        if (Validation())
        {
          // Only Intervals mode re-shows the bar on a value change, restarting its hide timer.
          if (PersonManager.BarsMode == EBarsMode.Intervals)
          {
            UpdateBarIntervalsBehaviour();
          }
        }
        else
        {
          TryForceDisable();
        }
      }
      else
      {
        TryForceDisable();
      }
    }

    protected void InternalSetSliderValue()
    {
      var amountToShow = Attribute / MaxAttribute;

      _sliderLerper.InstantSetValue(amountToShow);
    }

    protected virtual void UpdateBarIntervalsBehaviour()
    {
      TryEnable();
    }

    protected virtual bool Validation()
    {
      return IsOwnerNotNullAndAlive() && PersonManager.BarsMode != EBarsMode.Disabled && StealtherCheck();
    }

    bool IsOwnerNotNullAndAlive()
    {
      return _owner != null && !_owner.IsDead();
    }

    bool StealtherCheck()
    {
      return !_owner.HasHiddenIdentity || _owner.IsLocalPlayerTeam;
    }

    internal override void UpdateMe()
    {
      if (MaxAttribute > 0)
      {
        _sliderLerper.CustomUpdate();
        bool dissableIfNotConstEnable = PersonManager.BarsMode == EBarsMode.Intervals && !_constEnable;
        // E.g. hideInterval 3 and last enable at time 10: the bar hides on the first UpdateMe
        // after time 13.
        if (dissableIfNotConstEnable && gameObject.activeSelf && CGC.time - _lastTimeEnabled > BarsSettings.hideInterval)
        {
          DisableBase();
        }
      }
    }

    private void DisableBase()
    {
      // In Enabled mode this path never hides a bar; Disable itself has no mode check.
      if (PersonManager.BarsMode != EBarsMode.Enabled)
      {
        Disable();
      }
    }

    internal override void Disable()
    {
      gameObject.SetActive(false);
    }

    internal void TryForceDisable()
    {
      _constEnable = false;
      DisableBase();
    }

    internal override void TryDisable()
    {
      if (_constEnable == false)
      {
        DisableBase();
      }
    }

    internal override void TryEnable()
    {
      if (!gameObject.activeSelf)
      {
        if (Validation())
        {
          Enable();
          if (PersonManager.BarsMode == EBarsMode.Intervals && gameObject.activeSelf)
          {
            RestartDisableAfterTime();
          }
        }
      }
      else
      {
        if (PersonManager.BarsMode == EBarsMode.Intervals)
        {
          RestartDisableAfterTime();
        }
      }
    }

    void Enable()
    {
      gameObject.SetActive(true);
    }

    void RestartDisableAfterTime()
    {
      _lastTimeEnabled = CGC.time;
    }

    /// <summary>
    /// Pins the bar so UpdateMe stops timing it out until TryForceDisable clears the flag.
    /// </summary>
    protected void ConstEnable()
    {
      _constEnable = true;
      if (!gameObject.activeSelf &&
        Validation())
      {
        Enable();
      }
    }

    internal override void ForceUpdateVisibility()
    {
      switch (PersonManager.BarsMode)
      {
        case EBarsMode.Disabled:
          DisableBase();
          break;
        case EBarsMode.Intervals:
          if (_constEnable)
          {
            ConstEnable();
          }
          else
          {
            DisableBase();
          }
          break;
        case EBarsMode.Enabled:
          TryEnable();
          break;
      }
    }

    void Deinitialize()
    {
      if (OnDestroyEvent != null)
      {
        OnDestroyEvent();
      }
    }

    void OnDestroy()
    {
      Deinitialize();
    }
  }
}
