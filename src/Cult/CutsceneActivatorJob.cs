using System.Collections.Generic;
using Cult.LevelBuilding;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Starts a cutscene when run as a story job. It first stops screenshake, optionally pauses the
    /// game and hides the HUD, and turns on the listed objects. It then flags the cutscene
    /// controller and hides quest world pointers. Finally it skips the active dialog, disables
    /// attacking waves and marks itself activated. In the editor it can draw a green size cube and
    /// toggle a child selection cube.
    /// </summary>
    [ExecuteInEditMode]
    [SelectionBase]
    public class CutsceneActivatorJob : Job
    {
        public bool pauseGame;
        public bool hideUI;
        [Required] [ValidateInput("ListValidation", "Required field!!!")]
        public List<GameObject> objectsToActivate;
        [HideInInspector] public bool drawGizmos = false;
        [HideInInspector] public int gizmoSize = 30;

        private GameObject _selectionCube;

        /// <summary>
        /// The cube is cached on first use and is assumed to be the first child, so the object
        /// needs at least one child.
        /// </summary>
        private GameObject SelectionCube {
            get {
                if (_selectionCube == null) {
                    _selectionCube = transform.GetChild(0).gameObject;
                }
                return _selectionCube;
            }
        }

        private void OnEnable() {
        }

        /// <summary>
        /// Screenshake is stopped before anything else so the cutscene starts steady.
        /// </summary>
        public override void activate()
        {
            // stopping screenshake
            CGC.i.screenshake.StopScreenshake();
            if(pauseGame)
                CGC.i.StoryControler.PauseGameForCutscene(false);
            if(hideUI)
                CGC.i.uiController.HideHudUi();
            
            // Null entries are skipped, and objects are only turned on here, never turned off.
            foreach (var objectToActivate in objectsToActivate)
            {
                if (objectToActivate != null)
                    objectToActivate.gameObject.SetActive(true);
            }

            CutsceneController.instance.duringCutscene = true;
            // Every active quest loses its world pointer while the cutscene plays.
            List<Quest> currentQuests = CGC.i.StoryControler.activeQuests;
            foreach (var quest in currentQuests)
            {
                if (quest != null)
                    quest.SetWorldPointerActive(false);
                
            }

            CGC.i.talkingHeadManager.TryToSkipActiveDialog();

            CGC.i.PersonManager.DisableAttackingWaves();

            // The job marks itself activated only after all cutscene setup is done.
            base.activate();
        }

        private void OnDrawGizmos()
        {
            if (drawGizmos)
            {
                Gizmos.color = Color.green;
                // The cube rests on the pivot: with gizmoSize 30 its center sits 15 units up along
                // transform.up and it is 30 units wide, and the float cast keeps an odd size such
                // as 31 at 15.5.
                Gizmos.DrawWireCube(transform.position + transform.up*(float)gizmoSize/2f,Vector3.one*(float)gizmoSize);
            }
        }

        public void SetSelectionCubeEnabled(bool enabled) {
            SelectionCube.SetActive(enabled);
        }
    }
}
