/*
 * Keeps a pooled UI pointer on the minimap for one world object or quest target. Set picks the
 * tracked object and calls CreatePointer, which spawns the pointer from the pool, registers it
 * with MapPointerController and records its scale and rect. The controller then moves
 * rectTransform and reports whether the point lies on the minimap. MakeVisible, MakeInvisible and
 * SetEnabled change flags that UpdateVisibility combines with that report. DestroyPointer
 * unregisters the pointer and returns it to the pool.
 */
using Cult;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MapPointer : MonoBehaviour {
    /// <summary>
    /// Height added to the tracked object's position when a quest pointer is spawned.
    /// </summary>
    private const float WORLD_UP_OFFSET = 5f;
    /// <summary>
    /// Local position given to every new pointer inside its parent.
    /// </summary>
    private static readonly Vector3 OFFSET = new Vector3(0f, 0f, -2f);
    public Sprite icon = null;
    public bool isQuest = false;
    /// <summary>
    /// Set to true once CreatePointer has a pointer; FormerlySerializedAs loads values saved under
    /// the name created into this field.
    /// </summary>
    [SerializeField, FormerlySerializedAs("created")] private bool _created = false;

    private bool _enabled = true;
    internal OnMapObject onMapObject = null;
    internal RectTransform rectTransform = null;

    private GameObject pointer = null;
    private GameObject _myGameObject = null;
    private Image pointersImage = null;
    /// <summary>
    /// Becomes true only through MakeVisible after level start, and lets a building's pointer stay
    /// shown while it is under fog.
    /// </summary>
    private bool _wasSeenOnce = false;
    private Vector3 originalScale = Vector3.zero;
    private bool _pointerOnMinimap = false;
    private bool _fogOfWarVisible = false;

    private NetworkSceneLauncher _networkSceneLauncher = null;
    private NetworkSceneLauncher NetworkSceneLauncher {
        get {
            if (_networkSceneLauncher == null) {
                _networkSceneLauncher = CGC.i.NetworkSceneLauncher;
            }

            return _networkSceneLauncher;
        }
    }

    private GameMechanicsParameters.GameMechanics _gameMechanics = null;
    private GameMechanicsParameters.GameMechanics GameMechanics {
        get {
            if (_gameMechanics == null) {
                _gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
            }

            return _gameMechanics;
        }
    }

    /// <summary>
    /// True while the object is currently seen, or at any time when fog of war is off;
    /// MapPointerController doesn't move pointers for which this is false.
    /// </summary>
    internal bool VisibleForFoW => _fogOfWarVisible || !GameMechanics.FogOfWar;
    /// <summary>
    /// Uses the OnMapObject's GameObject when one is tracked, otherwise the object passed to Set.
    /// </summary>
    internal GameObject WorldObject => onMapObject != null ? onMapObject.gameObject : _myGameObject;

    /// <summary>
    /// Returns position of iternal pointer opjbect (not the parent one).
    /// </summary>
    public Vector3 Position => pointer.transform.position;

    /// <summary>
    /// With no argument the pointer tracks the OnMapObject on this GameObject; with an argument it
    /// stores that object and also tracks its OnMapObject if it has one. This pointer registers
    /// itself as the object's mapPointer only when none is set, so an existing registration is
    /// kept.
    /// </summary>
    public void Set(GameObject setObject = null) {
        if (setObject == null) {
            onMapObject = GetComponent<OnMapObject>();
        }

        else {
            _myGameObject = setObject;
        }

        if (setObject != null && setObject.GetComponent<OnMapObject>() != null) {
            onMapObject = setObject.GetComponent<OnMapObject>();
        }

        if (onMapObject != null) {
            if (onMapObject.mapPointer == null) {
                onMapObject.mapPointer = this;
            }
        }

        CreatePointer();
    }

    public void CreatePointer() {
        if (CGC.i.mapPointerController != null) {
            bool shouldSpawnInParent = (CGC.i.mapPointerController.pointersParent != null);

            var mapController = CGC.i.mapPointerController;
            var pointerParentTransform = (shouldSpawnInParent) ? mapController.pointersParent.transform : mapController.transform;

            if (isQuest) {
                // Quest pointers spawn at the object's raised position, but their local position
                // is overwritten with OFFSET further down.
                pointer = CGC.i.poolManager.Spawn(GameFlowController.i.PrefabsManager.UI.questMapPointer, base.transform.position + Vector3.up * WORLD_UP_OFFSET, Quaternion.identity, pointerParentTransform);
            }

            else {
                // Any pointer already held by the object's registered MapPointer, which may be
                // this one, goes back to the pool first, so one object doesn't show two pointers.
                if (onMapObject != null) {
                    if (onMapObject.mapPointer.pointer != null)
                        onMapObject.mapPointer.DestroyPointer();
                }

                pointer = CGC.i.poolManager.Spawn(GameFlowController.i.PrefabsManager.UI.mapPointer, pointerParentTransform);
            }
        }

        // Runs only when a pointer exists; without a MapPointerController nothing is spawned and
        // _created stays false.
        if (pointer != null) {
            CGC.i.mapPointerController.AddPointer(this);

            pointersImage = pointer.GetComponent<Image>();

            // Non-quest pointers start hidden until MakeVisible. Quest pointers set their fog flag
            // at once, but they still appear only after the controller reports them on the
            // minimap.
            if (onMapObject != null && !isQuest) {
                pointer.name = string.Format("Pointer: {0}", onMapObject.Name);
                MakeInvisible();
            }
            else if (_myGameObject != null && isQuest) {
                pointer.name = string.Format("Pointer(QUEST): {0}", _myGameObject.name);
                MakeVisible();
            }

            // Highlight scales relative to this value, which is captured at creation and not after
            // later SetScale calls.
            originalScale = pointer.transform.localScale;
            rectTransform = pointer.GetComponent<RectTransform>();
            rectTransform.localPosition = OFFSET;
            pointer.transform.eulerAngles = Vector3.zero;

            // The inspector icon is applied to non-quest pointers only.
            if (icon != null && !isQuest) {
                SetIcon(icon);
            }

            _created = true;
        }
    }

    public void DestroyPointer() {
        CGC.i.mapPointerController.RemovePointer(this);
        if (pointer != null) {
            CGC.i.poolManager.Despawn(pointer);
            pointer = null;
        }
    }

    /// <summary>
    /// Does nothing for quest pointers, so their fog flag stays true once set.
    /// </summary>
    public void MakeInvisible() {
        if (!isQuest) {
            _fogOfWarVisible = false;
            UpdateVisibility();
        }
    }

    private void UpdateVisibility() {
        if (pointer != null) {
            // && binds before ||, so the pointer shows when it is (seen, fog off, or a building
            // seen once) and on the minimap and enabled. For example, an unseen building with
            // _wasSeenOnce that is on the minimap and enabled stays shown.
            bool finalVisible = (VisibleForFoW || onMapObject is Building && _wasSeenOnce) && _pointerOnMinimap && _enabled;
            pointer.gameObject.SetActive(finalVisible);
        }
    }

    public void MakeVisible() {
        _fogOfWarVisible = true;
        // A sighting is remembered only after level initialization and 0.2 s of game time, so
        // visibility granted during setup isn't kept for buildings.
        if (NetworkSceneLauncher.LevelInitialized && CGC.time > 0.2f) {
            _wasSeenOnce = true;
        }

        UpdateVisibility();
    }

    public void SetColor(Color color) {
        if (pointersImage != null) {
            pointersImage.color = color;
        }
    }

    public void SetIcon(Sprite sprite) {
        if (pointersImage != null) {
            pointersImage.sprite = sprite;
        }
    }

    public void Highlight(bool shouldHighlight) {
        if (pointer != null) {
            // Uses 1.35 times the creation scale, so 4 becomes 5.4; false restores the creation
            // scale.
            pointer.transform.localScale = shouldHighlight ? originalScale * 1.35f : originalScale;
        }
    }

    public void PointerOnMinimap() {
        _pointerOnMinimap = true;
        UpdateVisibility();
    }

    public void PointerBeyondMinimap() {
        _pointerOnMinimap = false;
        UpdateVisibility();
    }

    /// <summary>
    /// SetParent and SetScale need a spawned pointer; MapPointerController calls them while
    /// initializing.
    /// </summary>
    public void SetParent(Transform pointersParentTransform) {
        pointer.transform.SetParent(pointersParentTransform);
    }

    public void SetScale(Vector3 pointerScale) {
        pointer.transform.localScale = pointerScale;
    }

    public void SetEnabled(bool enable) {
        _enabled = enable;
        UpdateVisibility();
    }
}
