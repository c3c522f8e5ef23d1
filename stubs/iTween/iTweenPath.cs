// Plain stand-in for the iTween path editor component (iTweenPath): holds the path's nodes.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
}
