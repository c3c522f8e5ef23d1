/*
 * Builds a credits list from config data and scrolls it upward in a loop. Start reads entries from
 * GameFlowController.i.PrefabsManager, instantiates one prefab for each company, position and
 * person line under the content transform, and then starts scrolling. Update moves the content up
 * each frame while running. It jumps back to the top once the content has passed its own height
 * plus the viewport's, and disabling the component resets and stops it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Cult
{
    public class CreditsWindowController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _headersGameObject = null;
        [SerializeField]
        private RectTransform _creditsContentTransform = null;

        [SerializeField, Header("Prefabs")]
        private GameObject _entryCompanyPrefab = null;
        [SerializeField]
        private GameObject _entryPositionPrefab = null;
        [SerializeField]
        private GameObject _entryPersonPrefab = null;

        [SerializeField, Header("Animation Parameters")]
        [FormerlySerializedAs("_animationDurationSeconds")]
        private float _animationPixelsPerSecond;

        [SerializeField]
        private RectTransform _viewportRectTransform = null;

        private bool _isRunning;

        #region Unity API
        private void Start()
        {
            List<PrefabsManager.CreditsEntry> dataFromConfig = GameFlowController.i.PrefabsManager.creditsData;
            InsertData(dataFromConfig);

            RestartCredits();
        }

        #endregion

        public void ToggleHeaders(bool show)
        {
            _headersGameObject.SetActive(show);
        }

        /// <summary>
        /// Expects entries grouped by company and then by position, because headers are emitted
        /// only when a value changes from the previous entry. For (A, Dev, X), (A, Dev, Y), (A,
        /// Art, Z), (B, empty, W) it emits company A, Dev, X, Y, Art, Z, then company B, W, with no
        /// position line for B. A null or empty list adds nothing.
        /// </summary>
        public void InsertData(List<PrefabsManager.CreditsEntry> data)
        {
            if (data != null && data.Count > 0)
            {
                // Because these start empty, the first entry always emits a company line unless
                // its own company is also empty.
                string currentCompany = string.Empty;
                string currentPosition = string.Empty;

                foreach (PrefabsManager.CreditsEntry entry in data)
                {
                    if (!string.Equals(currentCompany, entry.company))
                    {
                        currentCompany = entry.company;
                        currentPosition = entry.position;
                        string personName = entry.person;

                        InsertCompanyToCredits(currentCompany);

                        if (!currentPosition.IsNullOrEmpty())
                        {
                            InsertPositionNameToCredits(currentPosition);
                        }

                        InsertPersonNameToCredits(personName);
                    }
                    else
                    {
                        if (!string.Equals(currentPosition, entry.position)) // different position but same company
                        {
                            currentPosition = entry.position;
                            InsertPositionNameToCredits(currentPosition);
                        }

                        string personName = entry.person;
                        InsertPersonNameToCredits(personName);
                    }
                }
            }
        }

        public void StartCredits()
        {
            RestartCredits();
        }

        public void RestartCredits()
        {
            _creditsContentTransform.anchoredPosition = new Vector2(_creditsContentTransform.anchoredPosition.x, 0.0f);
            _isRunning = true;
        }

        public void StopCredits()
        {
            _isRunning = false;
        }

        public void InsertCompanyToCredits(string companyName)
        {
            InsertEntryToCreditsSequence(companyName, _entryCompanyPrefab);
        }

        public void InsertPositionNameToCredits(string positionName)
        {
            InsertEntryToCreditsSequence(positionName, _entryPositionPrefab);
        }

        public void InsertPersonNameToCredits(string personName)
        {
            InsertEntryToCreditsSequence(personName, _entryPersonPrefab);
        }

        private void Update()
        {
            if (_isRunning)
            {
                // Unscaled time keeps the credits moving while Time.timeScale is 0. At 50 units
                // per second and a 0.02 s frame, the content rises 1 unit.
                float distance = _animationPixelsPerSecond * Time.unscaledDeltaTime;
                _creditsContentTransform.anchoredPosition = new Vector3(_creditsContentTransform.anchoredPosition.x, _creditsContentTransform.anchoredPosition.y + distance);

                // With content 2000 high in a 600-high viewport, y resets once it passes 2600,
                // which takes about 52 s at 50 units per second.
                if (_creditsContentTransform.anchoredPosition.y > TotalHeightToRoam)
                {
                    RestartCredits();
                }
            }
        }

        private float TotalHeightToRoam => _creditsContentTransform.rect.height + _viewportRectTransform.rect.height;

        private void InsertEntryToCreditsSequence(string content, GameObject prefab)
        {
            if (prefab != null)
            {
                GameObject currentCompanyGameObject = Instantiate(prefab, _creditsContentTransform);

                // Only the first Text in the prefab's hierarchy receives the content; a prefab
                // without one keeps its own text. A null prefab adds nothing.
                Text gameObjectText = currentCompanyGameObject.GetComponentInChildren<Text>();
                if (gameObjectText != null)
                {
                    gameObjectText.text = content;
                }
            }
        }

        private void OnDisable()
        {
            // Resetting before stopping leaves the list at the top and idle. Start does not run
            // again when the component is re-enabled, so StartCredits must be called to resume.
            RestartCredits();
            StopCredits();
        }
    }
}
