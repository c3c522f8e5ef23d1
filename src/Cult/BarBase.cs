/*
 * Declares the visibility and refresh operations every bar implements, and caches three shared
 * dependencies for subclasses: the person manager and color coding from CGC.i and the bars
 * settings from GameFlowController. Each is fetched on first access rather than at creation, so
 * those singletons need to exist only by the time a bar first uses them.
 */
using UnityEngine;

namespace Cult
{
  public abstract class BarBase : MonoBehaviour
  {
    PersonManager _personManager;
    protected PersonManager PersonManager
    {
      get
      {
        if (_personManager == null)
        {
          _personManager = CGC.i.PersonManager;
        }
        return _personManager;
      }
    }

    GameMechanicsParameters.BarsSettings _barsSettings;
    protected GameMechanicsParameters.BarsSettings BarsSettings
    {
      get
      {
        if (_barsSettings == null)
        {
          _barsSettings = GameFlowController.i.GameMechanicsParameters.barsSettings;
        }
        return _barsSettings;
      }
    }

    ColorCoding _colorCoding;
    protected ColorCoding ColorCoding
    {
      get
      {
        if (_colorCoding == null)
        {
          _colorCoding = CGC.i.colorCoding;
        }
        return _colorCoding;
      }
    }

    internal abstract bool IsVisible { get; }
    internal abstract void UpdateMe();
    internal abstract void TryEnable();
    internal abstract void TryDisable();
    internal abstract void Disable();
    internal abstract void ForceUpdateVisibility();
    internal abstract void UpdateBar();
  }
}
