/*
 * While enabled, registers a fog-of-war revealer for this object, with its range converted to
 * patch units; disabling sets the range to zero and unregisters it.
 */
using UnityEngine;

namespace Cult {
public class FowRevealerForCamera : MonoBehaviour
{
    public float VisionRange = 100;
    public int FactionToReveal = 1;
    public int UpVision = 10;

    Revealer _Revealer;

    void OnEnable()
    {
        _Revealer = new Revealer(VisionRange / FogOfWar.PatchScale, (FogOfWar.Players)FactionToReveal, UpVision, gameObject);
        FogOfWar.RegisterRevealer(_Revealer);
    }

    void OnDisable()
    {
        _Revealer.VisionRange = 0;
        FogOfWar.UnRegisterRevealer(_Revealer, gameObject);
    }

}
}
