/*
 * Creates the Aura SDK object at startup, calls SwitchMode, enumerates devices and paints every
 * light red; SetAllLightsToColor packs a Unity color into one integer, writes it to each light and
 * calls Apply once per device.
 */
using AuraServiceLib;
using Cult;
using UnityEngine;

public class AuraLightsController : MonoBehaviour
{

    private IAuraSdk sdk;
    private IAuraSyncDeviceCollection devices;

    // Use this for initialization
    void Start()
    {
		sdk = new AuraSdkClass();
		
		sdk.SwitchMode();
        devices = sdk.Enumerate(0);
        SetAllLightsToColor(Color.red);
    }

    /// <summary>
    /// Bytes from low to high are red, green, blue and alpha, so Color.red (1, 0, 0, 1) packs to
    /// 0xFF0000FF.
    /// </summary>
    private uint ColorToUInt(Color color)
    {
        return (uint)((uint)(255.0F * color.r) << 0 |
            (uint)(255.0F * color.a) << 24 |
            (uint)(255.0F * color.g) << 8 |
            (uint)(255.0F * color.b) << 16);
    }

    public void SetAllLightsToColor(Color color)
    {
        uint c = ColorToUInt(color);
        foreach (IAuraSyncDevice d in this.devices)
        {
            foreach (IAuraRgbLight l in d.Lights)
            {
                l.Color = c;
            }
            d.Apply();
        }
    }

 }
