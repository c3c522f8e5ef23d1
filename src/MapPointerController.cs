/*
 * Moves minimap pointers so they follow their world objects, and draws the main camera's view area
 * on the minimap. MapPointer instances register through AddPointer and RemovePointer. Update
 * repositions a limited batch of them each frame in round-robin order, tells each one whether it
 * landed on the minimap, then recomputes the camera outline. Awake wires up the UI parent and line
 * renderer and starts Initialize, which waits for the level to load before reparenting and scaling
 * the pointers registered so far. The per-frame work runs only while the internal initialized flag
 * is true, and this class doesn't set that flag.
 */
using Cult;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class MapPointerController : MonoBehaviour {
  private const float GROUND_HEIGHT = 0.0f;
  private const float BUILDING_POINTER_SCALE = 4f;
  /// <summary>
  /// Upper bound on the number of pointers repositioned per frame.
  /// </summary>
  private const int MAX_POINTERS_UPDATES_INTERVALS = 20;
  private const int FRUSTUM_CORNERS_COUNT = 4;

  private bool _allInitialized = false;
  private GameMechanicsParameters.CameraParameters _cameraParameters = null;
  private GameObject _cameraPointer = null;
  private float _cameraRotationOffset = 0;
  [SerializeField] private Vector3 _frustumOffset;

  private Camera _mainCamera = null;

  private UILineRenderer _minimapCameraFrustum;

  private readonly List<MapPointer> _mapPointers = new List<MapPointer>();
  private int _pointerID = 0;
  [SerializeField] private float _scale = 0;

  /// <summary>
  /// Holds four minimap corners plus a repeat of the first, so the line renderer closes the
  /// outline.
  /// </summary>
  private readonly Vector2[] _screenSpacePoints = new Vector2[5];
  /// <summary>
  /// Ground-plane hits of the camera corner rays, kept for the gizmo.
  /// </summary>
  private readonly Vector3[] _worldSpacePoints = new Vector3[4];

  [SerializeField] private bool _includeOffset = true;
  public Vector2 cameraOffset = new Vector2(0.81f, 3.5f);
  internal bool initialized = false;

  public Vector2 offset = new Vector2(-77, -51);
  public Vector3 pivotPoint;
  internal PointersParent pointersParent;
  public float scaleFactor = 180.0f;

  public float worldMagnitude;

  private Camera MainCamera
  {
    get
    {
      // Fetches the camera again when the cached one is gone, disabled or inactive.
      if ((_mainCamera == null) || (!_mainCamera.enabled) || (!_mainCamera.gameObject.activeInHierarchy))
      {
        _mainCamera = CGC.i.mainCamera;
      }
      return _mainCamera;
    }
  }

  public float Scale
  {
    get
    {
      // Returns 0 instead of dividing when worldMagnitude is unset. For example, scaleFactor 180
      // and worldMagnitude 360 give 0.5, which is also cached in _scale.
      if (worldMagnitude != 0)
      {
        _scale = scaleFactor / worldMagnitude;
        return _scale;
      }
      return 0;
    }
  }
  private GameMechanicsParameters.CameraParameters CameraParameters
  {
    get
    {
      if (_cameraParameters == null)
      {
        _cameraParameters = GameFlowController.i.GameMechanicsParameters.cameraParameters;
      }
      return _cameraParameters;
    }
  }

  private void Awake()
  {
    CGC.i.mapPointerController = this;
    pointersParent = CGC.i.uiController.pointersParent;
    _cameraPointer = pointersParent.cameraParent;
    _minimapCameraFrustum = _cameraPointer.GetComponent<UILineRenderer>();
    StartCoroutine(Initialize());
  }

  private void Update()
  {
    if (initialized)
    {
      var pointersCount = _mapPointers.Count;

      // Round-robin: _pointerID advances and wraps, so with 50 pointers and a limit of 20, each
      // pointer is refreshed about every 2.5 frames. An empty list skips the loop, which avoids %
      // 0, and a list that has shrunk is handled because the modulo wraps the index.
      for (var i = 0; (i < MAX_POINTERS_UPDATES_INTERVALS) && (i < pointersCount); ++i)
      {
        _pointerID = (_pointerID + 1) % pointersCount;

        var pointer = _mapPointers[_pointerID];

        if (pointer == null) {
          continue;
        }

        // Pointers hidden by fog are not moved; they keep their last position and on-minimap
        // state.
        if (!pointer.VisibleForFoW) {
          continue;
        }

        var pointerWorldPosition = pointer.WorldObject.transform.position;
        // No value means the position falls outside the minimap, and the pointer is then hidden
        // through PointerBeyondMinimap.
        var minimapPointerPosition = CGC.i.levelInitializer.TryConvertWorldPositionToMinimapPosition(pointerWorldPosition);

        var rectTransformIsNull = (pointer.rectTransform == null);

        if (minimapPointerPosition.HasValue && !rectTransformIsNull)
        {
          pointer.rectTransform.localPosition = minimapPointerPosition.Value;
          pointer.PointerOnMinimap();
        }
        else
        {
          if (rectTransformIsNull)
          {
            Debug.LogError($"Map pointer: null rect transform: {pointer.WorldObject}");
          }
          pointer.PointerBeyondMinimap();
        }
      }

      CalculateCameraFrustumCorners();
      DrawMinimapTrapezoid();
    }
  }

  private void DrawMinimapTrapezoid()
  {
    // ToArray passes the renderer a copy, so the buffer reused next frame isn't shared.
    _minimapCameraFrustum.Points = _screenSpacePoints.ToArray();
  }

  /// <summary>
  /// Casts rays through the viewport corners (0,0), (1,0), (1,1) and (0,1), in that order around
  /// the rectangle. Each ray is intersected with the ground plane at GROUND_HEIGHT and the hit is
  /// mapped to minimap coordinates.
  /// </summary>
  private void CalculateCameraFrustumCorners()
  {
    var topLeftRay = MainCamera.ViewportPointToRay(new Vector3(0, 0, 0));
    var topRightRay = MainCamera.ViewportPointToRay(new Vector3(1, 0, 0));
    var bottomLeftRay = MainCamera.ViewportPointToRay(new Vector3(0, 1, 0));
    var bottomRightRay = MainCamera.ViewportPointToRay(new Vector3(1, 1, 0));

    var viewportRays = new Ray[] { topLeftRay, topRightRay, bottomRightRay, bottomLeftRay };

    for (var i = 0; i < FRUSTUM_CORNERS_COUNT; ++i)
    {
      var currentRay = viewportRays[i];
      _worldSpacePoints[i] = GetPointAtHeight(currentRay, GROUND_HEIGHT);
      _screenSpacePoints[i] = CGC.i.levelInitializer.ConvertWorldPositionToMinimapPosition(_worldSpacePoints[i]);
    }

    _screenSpacePoints[4] = _screenSpacePoints[0];
  }

  private void OnDrawGizmos()
  {
    for (var i = 0; i < FRUSTUM_CORNERS_COUNT; ++i)
    {
      Gizmos.DrawWireSphere(_worldSpacePoints[i], 2f);
    }
  }

  private Vector3 GetCameraOffset()
  {
    // Gives pivotPoint relative to the camera position, shifted by offset in x and y.
    var resultOffset = pivotPoint - MainCamera.transform.position;
    resultOffset += new Vector3(offset.x, offset.y, 0);
    return resultOffset;
  }

  private Vector3 GetPointAtHeight(Ray ray, float height)
  {
    // The ray parameter t = (origin.y - height) / -direction.y reaches the plane y = height. For
    // example, origin y 10 and direction y -0.5 give t 20.
    return ray.origin + ((ray.origin.y - height) / -ray.direction.y) * ray.direction;
  }

  /// <summary>
  /// There is no duplicate check: a pointer added twice is updated twice per cycle, and
  /// RemovePointer removes only one occurrence.
  /// </summary>
  internal void AddPointer(MapPointer pointer)
  {
    _mapPointers.Add(pointer);
  }

  internal void RemovePointer(MapPointer pointer)
  {
    if (_mapPointers.Contains(pointer))
    {
      _mapPointers.Remove(pointer);
    }
  }

  private System.Collections.IEnumerator Initialize()
  {
    // Polls every 0.5 s until the UI parent, the CGC instance and the network launcher exist and
    // the level is initialized.
    while (pointersParent == null || CGC.i == null || CGC.i.NetworkSceneLauncher == null || !CGC.i.NetworkSceneLauncher.LevelInitialized)
    {
      yield return new WaitForSeconds(0.5f);
    }
    _mainCamera = CGC.i.mainCamera;

    // Only pointers registered by this point are reparented and scaled. Quest pointers keep their
    // scale, buildings get 4 times and all others 1.
    foreach (MapPointer pointer in _mapPointers)
    {

      if (pointersParent != null)
      {
        pointer.SetParent(pointersParent.transform);
        if (!pointer.isQuest)
        {
          Vector3 pointerScale;
          if (pointer.onMapObject is Building)
          {
            pointerScale = BUILDING_POINTER_SCALE * Vector3.one;
          }
          else
          {
            pointerScale = Vector3.one;
          }
          pointer.SetScale(pointerScale);
        }
      }
    }
    _allInitialized = true;
  }
}
