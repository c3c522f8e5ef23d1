/*
 * Shows one save slot in the load window and loads that slot's screenshot on demand. Initialize
 * fills the name and date labels from a save slot and resets the screenshot state. Pointer events
 * pass selection, a second click and hover changes to the shared load window controller. Reading
 * Screenshot before the load finishes returns null and starts a coroutine that reads the image
 * file. When the coroutine ends it raises OnScreenFetched so listeners can read Screenshot again.
 * The load state moves from Unloaded to DuringLoad to Loaded, and OnDisable puts an interrupted
 * load back to Unloaded so it can restart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Application = UnityEngine.Application;

namespace Cult
{
    public class LoadItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _date;

        private ButtonColorChanger _buttonColorChanger;
        
        /// <summary>
        /// saveName and saveDate hold the same text that Initialize writes into the two labels.
        /// </summary>
        internal string saveName;
        internal string saveDate;
        internal SaveGameManager.SaveGameSlot saveGameSlot;

        /// <summary>
        /// Loaded is also reached when the file is missing or the request fails, and the texture
        /// then stays null. No retry happens until Initialize resets the state.
        /// </summary>
        private enum EScreenshotLoadState
        {
            Unloaded,
            DuringLoad,
            Loaded
        }
        private EScreenshotLoadState _screenshotLoadState;
        private Texture _screenShotTexture;
        private Coroutine _loadScreenshotCoroutine;
        
        private LoadGameWindowController LoadGameWindowController =>
            CGC.i.loadWindowController;
        public event Action OnScreenFetched;
        /// <summary>
        /// Returns null in both the Unloaded and DuringLoad states. Only the first read in Unloaded
        /// starts a load, so callers should wait for OnScreenFetched and then read again.
        /// </summary>
        public Texture Screenshot
        {
            get
            {
                if (_screenshotLoadState == EScreenshotLoadState.Loaded)
                    return _screenShotTexture;

                TryLoadScreenShotAsync();
                
                return null;
            }
        }

        private void Awake()
        {
            _buttonColorChanger = GetComponent<ButtonColorChanger>();
        }

        /// <summary>
        /// Can be called again on an existing item, because it clears the cached texture and load
        /// state so the new slot's screenshot is fetched. For example, an auto save of mission
        /// "Harbor" shows the name "Harbor Auto".
        /// </summary>
        internal void Initialize(SaveGameManager.SaveGameSlot saveSlot)
        {
            saveGameSlot = saveSlot;
            
            var name = saveGameSlot.missionName;

            if (saveSlot.saveType == SaveGameManager.SaveGameSlot.SaveType.Auto)
            {
                name += " Auto";
            }
            
            _name.text = saveName = name;
            _date.text = saveDate = saveGameSlot.dateTimeString;
         
            _screenshotLoadState = EScreenshotLoadState.Unloaded;
            _screenShotTexture = null;
        }

        /// <summary>
        /// A click on the item that is already selected loads the game. Any other click selects
        /// this item and locks its highlight.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (LoadGameWindowController.SelectedLoadItem == this)
            {
                LoadGameWindowController.LoadGame();
            }
            else
            {
                Select();
                LoadGameWindowController.SelectedLoadItem = this;
            }
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            LoadGameWindowController.ShowDescription(this);
        }

        /// <summary>
        /// The DuringLoad guard makes repeated Screenshot reads during a load start only one
        /// coroutine.
        /// </summary>
        private void TryLoadScreenShotAsync()
        {
            if (_screenshotLoadState == EScreenshotLoadState.Unloaded)
            {
                _screenshotLoadState = EScreenshotLoadState.DuringLoad;
                _loadScreenshotCoroutine = StartCoroutine(LoadScreenshotAsync());
            }
        }

        private IEnumerator LoadScreenshotAsync()
        {
            string pathWithoutFileName = $"{Application.persistentDataPath}";
            string fileName = saveGameSlot.PictureSaveFileName();
            string fullPath = $"{pathWithoutFileName}/{fileName}";
            string url = $"file://{fullPath}";

            // If the file is missing under its expected name, a copy under the alternate name is
            // moved into place first, so the second existence check can succeed.
            if (!System.IO.File.Exists(fullPath))
            {
                TryToFixFileName(fileName, pathWithoutFileName);
            }
            
            if (System.IO.File.Exists(fullPath))
            {
                using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(fullPath))
                {
                    // Suspends the coroutine until the texture request completes.
                    yield return www.SendWebRequest();

                    if (!www.isHttpError && !www.isNetworkError)
                    {
                        UnityEngine.Networking.DownloadHandlerTexture handler =
                            (UnityEngine.Networking.DownloadHandlerTexture)www.downloadHandler;
                        _screenShotTexture = handler.texture;
                    }
                }
            }
            
            _screenshotLoadState = EScreenshotLoadState.Loaded;
            ScreenFetched();
        }

        /// <summary>
        /// Builds the alternate name by turning every '-' in the name into '+'. For example,
        /// "a-b.png" is looked for as "a+b.png" and renamed to "a-b.png" if found. If no such file
        /// exists, nothing changes.
        /// </summary>
        private static void TryToFixFileName(string fileName, string pathWithoutFileName)
        {
            // backward compatibility with screenshot files saved under a wrongly encoded name
            var fileNameFixed = fileName.Replace('-', '+');
            var fullPathFixed = $"{pathWithoutFileName}/{fileNameFixed}";
            if (System.IO.File.Exists(fullPathFixed))
            {
                System.IO.File.Move(fullPathFixed, $"{pathWithoutFileName}/{fileName}");
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            LoadGameWindowController.ShowDefaultDescription();
        }

        internal void Select()
        {
            _buttonColorChanger.LockState(ButtonColorChanger.EHoverType.Enter);
        }
        
        internal void Deselect()
        {
            _buttonColorChanger.UnlockState();
        }
        
        private void ScreenFetched()
        {
            OnScreenFetched?.Invoke();
        }

        /// <summary>
        /// A coroutine stopped by deactivation would leave the state stuck in DuringLoad. Resetting
        /// it to Unloaded lets the next Screenshot read start a new load.
        /// </summary>
        private void OnDisable()
        {
            if (_screenshotLoadState == EScreenshotLoadState.DuringLoad)
            {
                StopCoroutine(_loadScreenshotCoroutine);
                _screenshotLoadState = EScreenshotLoadState.Unloaded;
            }
        }
    }
}
