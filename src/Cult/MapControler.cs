/*
 * Links the minimap UI to the game world. Awake registers this controller on CGC. Start assigns
 * the map sprite, enables the regions object for the current scene and passes scale and pivot to
 * the map pointer controller. Minimap positions are turned into world positions, either to
 * recenter the camera or to move the local player there. Bound points registered through
 * AddBoundPoint are matched to UI region images by name and can later be looked up by position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class MapControler : Photon.PunBehaviour
    {
        public bool ignore;

        public Animator animator;
        public RenderTexture render;
        [SerializeField]
        public Image MapImage;

        public GameObject centerOfCameraView;

        public Image pointersRender;

        public RectTransform minimapRect;

        public Transform allRegionsParent;

        private MouseCamera _mainCam;
        private MouseCamera mouseCamera;
 
        private Transform _missionRegionsParent;

        private LevelInitializer _levelInitializer;
        private List<BoundPoint> allBoundPoints = new List<BoundPoint>();

        /// <summary>
        /// Fetched from CGC on first use and cached; it is fetched again whenever the cache is
        /// null.
        /// </summary>
        private MouseCamera MainCamera
        {
            get
            {
                if (_mainCam == null)
                {
                    _mainCam = CGC.i.mouseCamera;
                }

                return _mainCam;
            }
        }

        private LevelInitializer LevelInitializer
        {
            get
            {
                if (_levelInitializer == null)
                {
                    _levelInitializer = CGC.i.levelInitializer;
                }

                return _levelInitializer;
            }
        }

        
        /// <summary>
        /// Registers on CGC so that the minimap UI handler can reach this object through
        /// CGC.i.MapControler.
        /// </summary>
        private void Awake()
        {
            CGC.i.MapControler = this;

            mouseCamera = FindObjectOfType<MouseCamera>();

            if (CGC.i.mouseCamera != null)
            {
                centerOfCameraView = CGC.i.mouseCamera.centerOfTrapez;
            }
        }

        void Start()
        {
            if (CGC.i.mapSettings.minimapImage != null)
            {
                MapImage.sprite = CGC.i.mapSettings.minimapImage;
            }

            ActivateUIRegionsParent();
            SetMinimapVariables();
        }

        public void ToggleMinimap (bool show)
        {
            animator.SetBool("Show", show);
            animator.SetBool("Hide", !show);
        }

        /// <summary>
        /// Target of a left click: the minimap-local point becomes a world position that the main
        /// camera centers on.
        /// </summary>
        public void TeleportOnMapClicked(Vector2 clickOnMinimapPosition)
        {
            Vector3 teleportPosition = LevelInitializer.TransformMinimapPositionToWorldPosition(clickOnMinimapPosition);
            MainCamera.CenterOnWorldPosition(teleportPosition);
        }

        /// <summary>
        /// The UI handler passes a Vector2, which converts implicitly to a Vector3 with z set to 0.
        /// </summary>
        public void SendUnitToMapClickedPos(Vector3 clickOnMinimapPosition)
        {
            Vector3 teleportPosition = LevelInitializer.TransformMinimapPositionToWorldPosition(clickOnMinimapPosition);
            teleportPosition.y = 0;
            CGC.i.PlayersControler.localPlayer.OrderNewDestination(teleportPosition);

            var prefab = GameFlowController.i.PrefabsManager.Particles.ClickedOnMap;
            // A target of (10, 0, 5) places the click marker at (10, 0.01, 5), just above height
            // 0. The pool despawns the marker after 5 seconds.
            Vector3 pos = teleportPosition + Vector3.up * .01f;

            CGC.i.poolManager.SpawnAndDespawnAfter(prefab, pos, 5f);

        }

        /// <summary>
        /// Takes the first child whose name contains the scene name, so child order matters: a
        /// scene named Mission1 would also match a child named Mission10. If nothing matches, the
        /// field stays unset and an error is logged.
        /// </summary>
        internal void ActivateUIRegionsParent()
        {
            foreach (Transform regions in allRegionsParent)
            {
                if (regions.name.Contains(CGC.i.mapSettings.sceneName))
                {
                    regions.gameObject.SetActive(true);
                    _missionRegionsParent = regions;
                    return;
                }
            }
            Debug.LogError("Could not find proper regions object!");
        }

        private void LinkMinimapToWorldRegion(BoundPoint boundPoint, Image uiRegion)
        {
            if(boundPoint.name == uiRegion.name)
            {
                boundPoint.uiRegionImage = uiRegion;
            }
        }

        /// <summary>
        /// Scale and pivot are set before the initialized flag is raised.
        /// </summary>
        private void SetMinimapVariables()
        {
            CGC.i.mapPointerController.worldMagnitude = CGC.i.mapSettings.worldMagnitude;
            CGC.i.mapPointerController.pivotPoint = CGC.i.mapSettings.pivotPoint;
            CGC.i.mapPointerController.initialized = true;
        }

        /// <summary>
        /// Needs the mission regions parent that Start found. Each Image child with the bound
        /// point's name is linked to it, so a later child with the same name overwrites an earlier
        /// link. Adding the same point twice stores it twice.
        /// </summary>
        internal void AddBoundPoint(BoundPoint boundPoint)
        {
            allBoundPoints.Add(boundPoint);

            foreach (Transform child in _missionRegionsParent)
            {
                Image uiRegion = child.GetComponent<Image>();
                if (uiRegion != null)
                {
                    LinkMinimapToWorldRegion(boundPoint, uiRegion);
                }
            }
        }

        /// <summary>
        /// Returns the earliest registered point whose bounds contain the position, so overlapping
        /// bounds resolve by registration order. Returns null if no bounds match.
        /// </summary>
        internal BoundPoint GetBoundPointBy(Vector3 position)
        {
            foreach (BoundPoint boundPoint in allBoundPoints)
            {
                if (boundPoint.bounds.Contains(position))
                {
                    return boundPoint;
                }
            }
            return null;
        }
    }
}
