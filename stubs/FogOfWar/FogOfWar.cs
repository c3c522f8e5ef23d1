// Plain stand-in for the fog-of-war module the project uses (static FogOfWar registry, Revealer, FogOfWarManager component).
// A position counts as revealed for a faction when one of that faction's registered revealers is within its vision radius,
// measured on the ground plane from the revealer object's current position. No fog texture is computed or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Revealer
{
    // Vision radius in fog patches (world units divided by FogOfWar.PatchScale).
    public float VisionRange;
    public FogOfWar.Players Faction;
    // Height the revealer sees over; kept, as blockers are not modelled.
    public int UpVision;
    public GameObject RevealerObject;

    public Revealer(float visionRange, FogOfWar.Players faction, int upVision, GameObject revealerObject)
    {
        VisionRange = visionRange;
        Faction = faction;
        UpVision = upVision;
        RevealerObject = revealerObject;
    }
}

public static class FogOfWar
{
    // One bit per faction: faction n is 2^n.
    [Flags]
    public enum Players
    {
        None = 0,
        Player0 = 1 << 0,
        Player1 = 1 << 1,
        Player2 = 1 << 2,
        Player3 = 1 << 3,
        Player4 = 1 << 4,
        Player5 = 1 << 5,
        Player6 = 1 << 6,
        Player7 = 1 << 7,
    }

    // The fog's background work; the stand-in runs none, so there is nothing to stop.
    public class Worker
    {
        public void Terminate()
        {
        }
    }

    public static bool initialized;
    // World units per fog patch.
    public static float PatchScale = 8f;
    // World position of the fog grid's corner.
    public static Vector3 Origin;
    // Terrain vision resistance per patch; kept, as blockers are not modelled.
    public static Color[] ResistenceMapData;
    // The faction whose view the local player sees.
    public static int RevealFactionInt;

    public static List<int> Factions = new List<int>();
    public static List<Revealer> FogOfWarRevealer = new List<Revealer>();
    // Revealer positions of the current frame, in FogOfWarRevealer order.
    public static List<Vector3> FogOfWarRevealerPositions = new List<Vector3>();
    public static List<GameObject> FogOfWarVisionBlocker = new List<GameObject>();
    public static List<Vector3> FogOfWarVisionBlockerPositions = new List<Vector3>();
    public static List<GameObject> dubuggedGameobjs = new List<GameObject>();
    public static Worker fowWorker = new Worker();

    private static int _positionsFrame = -1;

    public static void RegisterRevealer(Revealer revealer)
    {
        if (revealer == null || FogOfWarRevealer.Contains(revealer))
        {
            return;
        }
        FogOfWarRevealer.Add(revealer);
        for (int faction = 0; faction < 32; faction++)
        {
            if (((int)revealer.Faction & (1 << faction)) != 0 && !Factions.Contains(faction))
            {
                Factions.Add(faction);
            }
        }
        _positionsFrame = -1;
    }

    public static void UnRegisterRevealer(Revealer revealer, GameObject revealerObject)
    {
        FogOfWarRevealer.Remove(revealer);
        _positionsFrame = -1;
    }

    public static bool IsPositionRevealedByFaction(Vector3 position, int faction)
    {
        return IsRevealed(position, faction);
    }

    // The object argument names a debugged object; the stand-in has no debug drawing.
    public static bool IsPositionRevealedByFaction(Vector3 position, int faction, GameObject debuggedObject)
    {
        return IsRevealed(position, faction);
    }

    public static bool IsPositionRevealedByFaction(Vector3 position, int faction, out int coordinate)
    {
        coordinate = CoordinateOf(position);
        return IsRevealed(position, faction);
    }

    public static bool IsPositionRevealedByFaction(int coordinate, int faction)
    {
        return IsRevealed(CenterOf(coordinate), faction);
    }

    // The rough checks answer for the centre of the position's patch.
    public static bool IsPositionRevealedByFactionRoughly(int coordinate, int faction)
    {
        return IsRevealed(CenterOf(coordinate), faction);
    }

    public static bool IsPositionRevealedByFactionRoughly(Vector3 position, int faction, ref int coordinate)
    {
        coordinate = CoordinateOf(position);
        return IsRevealed(CenterOf(coordinate), faction);
    }

    // Patch index of a world position: column in the high 16 bits, row in the low 16 bits.
    private static int CoordinateOf(Vector3 position)
    {
        int column = Mathf.FloorToInt((position.x - Origin.x) / PatchScale);
        int row = Mathf.FloorToInt((position.z - Origin.z) / PatchScale);
        return (column << 16) | (row & 0xFFFF);
    }

    private static Vector3 CenterOf(int coordinate)
    {
        int column = coordinate >> 16;
        int row = (short)(coordinate & 0xFFFF);
        return new Vector3(Origin.x + (column + 0.5f) * PatchScale, Origin.y, Origin.z + (row + 0.5f) * PatchScale);
    }

    private static bool IsRevealed(Vector3 position, int faction)
    {
        RefreshPositions();
        int mask = 1 << faction;
        for (int i = 0; i < FogOfWarRevealer.Count; i++)
        {
            Revealer revealer = FogOfWarRevealer[i];
            if (((int)revealer.Faction & mask) == 0 || revealer.RevealerObject == null)
            {
                continue;
            }
            float radius = revealer.VisionRange * PatchScale;
            float dx = FogOfWarRevealerPositions[i].x - position.x;
            float dz = FogOfWarRevealerPositions[i].z - position.z;
            if (dx * dx + dz * dz <= radius * radius)
            {
                return true;
            }
        }
        return false;
    }

    // Reads each revealer's position once per frame.
    private static void RefreshPositions()
    {
        if (_positionsFrame == Time.frameCount && FogOfWarRevealerPositions.Count == FogOfWarRevealer.Count)
        {
            return;
        }
        _positionsFrame = Time.frameCount;
        FogOfWarRevealerPositions.Clear();
        foreach (Revealer revealer in FogOfWarRevealer)
        {
            GameObject revealerObject = revealer.RevealerObject;
            FogOfWarRevealerPositions.Add(revealerObject != null ? revealerObject.transform.position : Vector3.zero);
        }
    }
}

public class FogOfWarManager : MonoBehaviour
{
    public Vector3 Origin;
    public float PatchScale = 8f;
    public Texture2D Resistence;
    public string mapName;
    public bool dontDoAnything;
    public bool FogOfWarDynamicBlockers;

    public void InitializeMaps()
    {
        if (dontDoAnything)
        {
            return;
        }
        FogOfWar.initialized = true;
    }

    public void ShowFaction(int faction)
    {
        FogOfWar.RevealFactionInt = faction;
    }

    public void TurnOffFogOfWar()
    {
        FogOfWar.initialized = false;
        enabled = false;
    }
}
