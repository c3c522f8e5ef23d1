using System.Collections;
using DG.Tweening;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.UI;
using Cult.LevelBuilding;

namespace Cult
{
    /// <summary>
    /// Shows one dialog line at a time in the talking-head panel, types it out, plays its
    /// voice-over and turns the speaker and the next speaker toward each other.
    /// </summary>
    public class TalkingHeadManager : MonoBehaviour
    {
        public GameObject Panel;
        public ScrollRect scrollRect;
        public Text sayingText;
        public Text nameText;
        public Image faceImage;

        private TalkingHeadDescriptor _activateAfterEnd;
        private TalkingHeadDescriptor _tempHd;
        private PersonObject _whoIsTalking;
        private PersonObject _tempTalkingGuy;
        private Coroutine _hideAfter;
        private Coroutine _rotator;
        private string _message;
        private bool _skipped;
        private bool _pressedSkipOnce;
        private bool _endRotating;
        private ObjectsToCreateIfNeeded.PersonObjectPrefabs _personObjectPrefabs;
        private GameObject _cutsceneSelectionParticle;
        private PoolManager _poolManager;
        private EventInstance _voiceOverSound;

        /// <summary>
        /// Looked up on first use and then cached.
        /// </summary>
        private ObjectsToCreateIfNeeded.PersonObjectPrefabs PersonObjectPrefabs
        {
            get
            {
                if (_personObjectPrefabs == null)
                {
                    _personObjectPrefabs = GameFlowController.i.PrefabsManager.objectsToCreateIfNeeded.personObjectPrefabs;
                }
                return _personObjectPrefabs;
            }
        }

        private PoolManager PoolManager
        {
            get
            {
                if (_poolManager == null)
                {
                    _poolManager = CGC.i.poolManager;
                }
                return _poolManager;
            }
        }

        /// <summary>
        /// Registers itself on CGC.i so other systems reach it there.
        /// </summary>
        private void Awake()
        {
            CGC.i.talkingHeadManager = this;
        }

        /// <summary>
        /// Skipping takes two steps. The first press only sets _pressedSkipOnce, so the typing
        /// coroutine writes the rest without waiting. A second press, or skipImmediately, closes
        /// the panel and moves the story on.
        /// </summary>
        public void skip(bool skipImmediately = false)
        {
            if (skipImmediately || _pressedSkipOnce)
            {
                JustSkip();
                ActivateNextStoryElement();
            }
            else
            {
                _pressedSkipOnce = true;
            }
        }

        /// <summary>
        /// Stops typing and rotation and marks skip as pressed, but leaves the panel open and does
        /// not move the story on.
        /// </summary>
        private void JustSkip()
        {
            DespawnSelectionParticle();
            AudioController.AudioVOPlayStoryVOSkip();
            if (_hideAfter != null)
            {
                StopCoroutine(_hideAfter);
            }
            _hideAfter = null;
            _endRotating = true;
            _pressedSkipOnce = true;
        }

        /// <summary>
        /// Does nothing when no selection ring is shown. Otherwise it returns the ring to the pool
        /// and spawns its end effect under the speaker.
        /// </summary>
        private void DespawnSelectionParticle()
        {
            if (_cutsceneSelectionParticle != null)
            {
                PoolManager.Despawn(_cutsceneSelectionParticle);
                _cutsceneSelectionParticle = null;
                PoolManager.SpawnAndDespawnAfter(_personObjectPrefabs.cutscenesSelectionRingEnd, Vector3.zero, 1, Quaternion.identity, _whoIsTalking.transform);
            }
        }

        /// <summary>
        /// The descriptor is stored even when the call is ignored because a line is still showing
        /// (_hideAfter set).
        /// </summary>
        public void say(string text, string dialogId, PersonObject talkingGuy, float delay,
            TalkingHeadDescriptor _talkingHeadDescriptor = null)
        {
            _activateAfterEnd = _talkingHeadDescriptor;

            // With no speaker, the story moves on at once so it does not stall. The errors name
            // the first out descriptor when there is one.
            if (talkingGuy == null)
            {
                //This is a quickfix for a crash on not found talker 
                ActivateNextStoryElement();
                Debug.LogError("Couldnt find person that suppose to talk");
                if (_talkingHeadDescriptor != null && _talkingHeadDescriptor.outs[0] !=null)
                {
                    Debug.LogError(string.Format("Lost person:{0} id:{1}",_talkingHeadDescriptor.outs[0].Name, _talkingHeadDescriptor.outs[0].ID));
                }
                return;
            }

            if (_hideAfter == null)
            {
                SetupDialog(dialogId, talkingGuy, _talkingHeadDescriptor);
                // Started on CGC.i rather than on this object. The cutscene flag is read once,
                // here.
                _hideAfter = CGC.i.StartCoroutine(HideAfterDelay(GameFlowController.i.GameMechanicsParameters.dialogsParameters.oneLetterTime,CutsceneController.instance.duringCutscene));
                // Rotation starts only when the next element, or the one after it, is a dialog.
                if (IsNextStoryElementADialog(_talkingHeadDescriptor))
                {
                    TryToRotateTalkingUnitToNextTalker(_talkingHeadDescriptor);
                }
            }
        }

        private void ActivateNextStoryElement()
        {
            ClearDialogPanel();
            if (_activateAfterEnd != null)
            {
                _activateAfterEnd.activateNext(false);
            }
        }

        private void SetupDialog(string dialogId, PersonObject talkingGuy, TalkingHeadDescriptor _talkingHeadDescriptor)
        {
            _whoIsTalking = talkingGuy;

            // A dead prophet speaks with a translated generic name and the HQ face. Every other
            // speaker, alive or dead, gets the selection ring and their own name and face.
            if (!_whoIsTalking.IsDead() || !_whoIsTalking.IsProphet)
            {
                _cutsceneSelectionParticle = PoolManager.Spawn(PersonObjectPrefabs.cutscenesSelectionRing,
                    Vector3.zero,
                    Quaternion.identity,
                    _whoIsTalking.transform);

                nameText.text = _whoIsTalking.DescriptorOfThisObject.DisplayedName.ToUpper();
                faceImage.sprite = talkingGuy.face;
            }
            else
            {
                var unitName = GameFlowController.i.translationTool.GetText("Character|DeadProphet|Name");
                nameText.text = unitName.ToUpper();
                faceImage.sprite = CGC.i.PlayersControler.localPlayer.Team.Hq.face;
            }
            // Reset so each new line needs its own first skip press.
            _pressedSkipOnce = false;
            Panel.SetActive(true);
            _message = GameFlowController.i.translationTool.GetText(dialogId);
            _voiceOverSound = AudioController.AudioVOPlayStoryVO(CGC.i.mapSettings.sceneName, dialogId);
        }

        /// <summary>
        /// Types _message into sayingText. Text between a pair of '$' is shown in red: "go $north$
        /// now" reddens only "north".
        /// </summary>
        private IEnumerator HideAfterDelay(float step, bool startedDuringCutscene)
        {
            float toWait = Time.deltaTime;
            string markedText = string.Empty;
            int state = 0;
            bool dontChangedColor = false;
            Color col = Color.white;
            sayingText.text = string.Empty;
            for (int i = 0; i < _message.Length; i++)
            {
                if (_message[i] == '$')
                {
                    if (markedText.Length > 0)
                    {
                        markedText = string.Empty;
                        dontChangedColor = false;
                    }
                    if (state > 0)
                        state--;
                    else if (markedText.Length == 0)
                        state++;
                }
                else
                {
                    if (state > 0)
                    {
                        markedText = markedText + _message[i];
                        if (!dontChangedColor)
                        {
                            switch (state)
                            {
                                case 1:
                                    col = Color.red;
                                    break;
                                case 2:
                                    col = Color.yellow;
                                    break;
                                case 3:
                                    col = Color.green;
                                    break;
                                default:
                                    col = Color.white;
                                    break;
                            }
                            dontChangedColor = true;
                            sayingText.text = sayingText.text + string.Format("<color=#{0}>{1}</color>", UnityEngine.ColorUtility.ToHtmlStringRGB(col),_message[i]); 
                            scrollRect.ScrollToBottom();
                        }
                        else
                        {
                            // Each further coloured letter goes in before the closing "</color>"
                            // (8 characters), so a run of letters stays in one tag.
                            sayingText.text = sayingText.text.Substring(0, sayingText.text.Length - 8) + _message[i] + "</color>"; 
                            scrollRect.ScrollToBottom();
                        }
                    }
                    else
                    {
                        sayingText.text = sayingText.text + _message[i];
                        scrollRect.ScrollToBottom();
                    }
                }


                // After the first skip press, the remaining letters are written in the same frame.
                if (_pressedSkipOnce)
                {
                    continue;
                }

                // Each letter costs step. When the budget runs out, the loop waits step seconds of
                // real time (ignoring timeScale) and adds back one frame's deltaTime. When step is
                // longer than a frame it waits after every letter; shorter steps print several
                // letters per wait.
                toWait -= step;
                if (toWait <= 0)
                {
                    yield return new WaitForSecondsRealtime(step);
                    toWait += Time.deltaTime;
                }
            }
            if (_pressedSkipOnce)
            {
                yield return new WaitForSecondsRealtime(step);
                sayingText.text = sayingText.text + " ";
                scrollRect.ScrollToBottom();
            }

            // A cutscene line does not close itself. It is marked as skipped, so the next skip()
            // closes it and a new say() is accepted. Outside a cutscene the line closes once its
            // voice-over stops.
            if (startedDuringCutscene)
            {
                _pressedSkipOnce = true;
                _endRotating = true;
                _hideAfter = null;
            }
            else
            {
                PLAYBACK_STATE state2;
                _voiceOverSound.getPlaybackState(out state2);
                // Polls every 0.1 s of scaled time, so waiting stalls while timeScale is 0.
                while (state2 != PLAYBACK_STATE.STOPPED)
                {
                    yield return new WaitForSeconds(0.1f);
                    _voiceOverSound.getPlaybackState(out state2);
                }
                skip(true);
            }
        }

        /// <summary>
        /// True when outs[0] is a dialog or the first out of outs[0] is one. Empty outs give false.
        /// </summary>
        private bool IsNextStoryElementADialog(TalkingHeadDescriptor _talkingHeadDescriptor)
        {
            return _talkingHeadDescriptor.outs.Count > 0 &&
                   (_talkingHeadDescriptor.outs[0] is TalkingHeadDescriptor ||
                    _talkingHeadDescriptor.outs[0].outs.Count > 0 &&
                    _talkingHeadDescriptor.outs[0].outs[0] is TalkingHeadDescriptor);
        }

        /// <summary>
        /// The next talker is found by the story ID of the first ref. Any running rotator is
        /// stopped first so only one runs. No rotation starts when the talker is missing or is the
        /// current speaker.
        /// </summary>
        private void TryToRotateTalkingUnitToNextTalker(TalkingHeadDescriptor _talkingHeadDescriptor)
        {
            var nextTalkingHeadDescriptor = _talkingHeadDescriptor.outs[0] as TalkingHeadDescriptor;
            if (nextTalkingHeadDescriptor == null)
            {
                nextTalkingHeadDescriptor = _talkingHeadDescriptor.outs[0].outs[0] as TalkingHeadDescriptor;
            }

            var nextTalker = CGC.i.PersonManager.getPersonWithStoryID(nextTalkingHeadDescriptor.refs[0].ID);
            _endRotating = false;
            if (_rotator != null)
            {
                CGC.i.StopCoroutine(_rotator);
                _whoIsTalking.MovementCommander.StopForcingRotation();
            }
            if (nextTalker != null && _whoIsTalking != nextTalker)
            {
                _rotator = CGC.i.StartCoroutine(Rotate(_whoIsTalking, nextTalker));
            }
        }

        /// <summary>
        /// Every 0.2 s each of the pair is turned to face the other at its own height, so it only
        /// yaws. This needs them within 25 units (625 = 25 squared), idle and not walking. It runs
        /// until _endRotating is set, then releases both forced rotations.
        /// </summary>
        private IEnumerator Rotate(PersonObject who, PersonObject target)
        {
            if (target == null)
            {
                //objects safety after loosing talking target with story ID
                yield break;
            }
            while (!_endRotating)
            {
                yield return new WaitForSeconds(0.2f);
                var whoPosition = who.transform.position;
                var targetPosition = target.transform.position;

                //IdleState is here to prevent targeted unit rotating while starting some action 
                if (!target.IsWalking
                    && (whoPosition - targetPosition).sqrMagnitude < 625
                    && target.MainAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
                {
                    target.MovementCommander.SupremeForceLookAt(new Vector3(whoPosition.x, targetPosition.y,
                        whoPosition.z));
                }

                //IdleState is here to prevent targeted unit rotating while starting some action 
                if (who.IsWalking
                    || (whoPosition - targetPosition).sqrMagnitude >= 625
                    || !who.MainAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
                {
                    // The speaker is checked separately from the listener, so the listener can
                    // still turn while the speaker is busy.
                    continue;
                }
                who.MovementCommander.SupremeForceLookAt(new Vector3(targetPosition.x, whoPosition.y,
                    targetPosition.z));
            }

            target.MovementCommander.StopSupremeForcingRotation();
            who.MovementCommander.StopSupremeForcingRotation();
            _rotator = null;
        }

        private void ClearDialogPanel()
        {
            Panel.SetActive(false);
            sayingText.text = string.Empty;
        }

        /// <summary>
        /// Ends the current line and closes the panel without moving the story on.
        /// </summary>
        internal void TryToSkipActiveDialog()
        {
            JustSkip();
            ClearDialogPanel();
        }

        /// <summary>
        /// True while the panel is open, including a cutscene line that is waiting for a skip.
        /// </summary>
        public bool IsDialogInProgress 
        {
            get { return Panel.activeSelf; }
        }
    }
}
