/*
 * Editor-style helpers that restyle and tidy a UI hierarchy below this object. Colour and font
 * changes walk every descendant recursively. Image colours are chosen by child naming conventions:
 * frame, foreground and icon children get frameColor, and background children get backgroundColor,
 * or all of them get white. Other helpers blank Escape shortcuts, strip empty EventTrigger data
 * and save renderTexture to a timestamped PNG. Each public method is independent and can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cult
{
    public class UIHelper : MonoBehaviour
    {
        public string frameName = "frame";
        public string foregroundName = "foreground";
        public string iconName = "icon";
        public string backgroundName = "background";

        public Color frameColor;
        public Color backgroundColor;
        public UnityEngine.Font newFont;

        /// <summary>
        /// Counts destroyed EventTriggers and is never reset, so it keeps growing across repeated
        /// ClearEmptyTriggers calls.
        /// </summary>
        private int clearedCount;

        public RenderTexture renderTexture;
        public Vector2 resolution;

        public void RevertToWhite(bool disableColorTransitions = false)
        {
            Transform parent = this.transform;
            ChangeColorsRecursively(parent, true, disableColorTransitions);
        }

        public void ApplyNewColors()
        {
            Transform parent = this.transform;
            ChangeColorsRecursively(parent);
        }

        public void ApplyNewFont()
        {
            Transform parent = this.transform;
            ChangeFontRecursively(parent);
        }

        private void ChangeColorsRecursively(Transform parent, bool makeWhite = false, bool disableColorTransitions = false)
        {

            // Visits every child, whether or not it matched, so naming rules apply at any depth
            // below this object.
            int childs = parent.childCount;
            for (int i = 0; i < childs; i++)
            {
                Transform child = parent.GetChild(i);
                if (IsNameMatching(child.name, frameName) || IsNameMatching(child.name, foregroundName) || IsNameMatching(child.name, iconName))
                {
                    if (child.GetComponent<Image>() != null)
                    {
                        if (!makeWhite)
                        {
                            child.GetComponent<Image>().color = frameColor;
                        }
                        else
                        {
                            child.GetComponent<Image>().color = Color.white;
                        }
                    }
                    else
                    {
                        Debug.LogError("Object " + child.name + " has no Image Component!");
                    }
                }

                // A name can match both groups, for example "x_frame_background". In that case the
                // background colour, written second, is the one kept.
                if (IsNameMatching(child.name, backgroundName))
                {
                    if (child.GetComponent<Image>() != null)
                    {
                        if (!makeWhite)
                        {
                            child.GetComponent<Image>().color = backgroundColor;
                        }
                        else
                        {
                            child.GetComponent<Image>().color = Color.white;
                        }
                    }
                    else
                    {
                        Debug.LogError("Object " + child.name + " has no Image Component!");
                    }
                }
                ChangeColorsRecursively(child, makeWhite, disableColorTransitions);
            }
        }

        private bool IsNameMatching(string name, string compared)
        {
            // Only the child name is lowercased, so the *Name fields must be lowercase to match.
            // For example, "Button_Frame" becomes "button_frame", which contains "_frame" and
            // matches; "Frame" matches by equality.
            return name.ToLower() == compared || name.ToLower().Contains("_" + compared);
        }

        #region ShortcutFixing
        public void FixButtonShortcuts()
        {
            // Passing true includes inactive children. The root's own ButtonShortcut components
            // are included as well.
            var buttonShortcut = this.GetComponentsInChildren<ButtonShortcut>(true);
            foreach (var item in buttonShortcut)
            {
                if (item.OnWhatKeycodeToReact == KeyCode.Escape)
                {
                    // Only Escape bindings change; every other key is kept.
                    item.OnWhatKeycodeToReact = KeyCode.None;
                }
            }
        }
        #endregion

        #region EmptyTriggers

        public void ClearEmptyTriggers()
        {
            ClearEventTriggersRecursively(this.transform);
        }

        public void RemoveEmptyTriggerCallbacks()
        {
            RemoveEmptyCallbacks(this.transform);
        }

        /// <summary>
        /// Starts from the children, so EventTriggers on this object itself are not touched.
        /// </summary>
        private void RemoveEmptyCallbacks(Transform parent)
        {

            foreach (Transform child in parent)
            {
                var eventTriggers = child.GetComponents<EventTrigger>();
                foreach (var components in eventTriggers)
                {
                    // Counts only listeners assigned in the inspector; listeners added at runtime
                    // do not keep an entry alive.
                    components.triggers.RemoveAll(x => x.callback.GetPersistentEventCount() == 0);
                }
                RemoveEmptyCallbacks(child);
            }
        }

        private void ClearEventTriggersRecursively(Transform parent)
        {
            foreach (Transform child in parent)
            {
                var eventTriggers = child.GetComponents<EventTrigger>();
                foreach (EventTrigger components in eventTriggers)
                {
                    if (components != null && components.triggers.Count == 0)
                    {
                        // Removes the component at once rather than at frame end, the usual form
                        // when running outside play mode.
                        DestroyImmediate(components);
                        clearedCount++;
                        foreach (var item in components.triggers.ToList())
                        {
                            components.triggers.Remove(item);
                        }
                    }
                }
                ClearEventTriggersRecursively(child);
            }
            // Runs at every recursion level, so the running total is logged once per transform
            // visited.
            Debug.LogError("Cleared: " + clearedCount);
        }

        #endregion

        public void CreateTexture2D()
        {
            if (renderTexture == null)
            {
                return;
            }

            // The texture size comes from resolution, but the read rectangle uses the render
            // texture's own size.
            Texture2D tex = new Texture2D((int)resolution.x, (int)resolution.y, TextureFormat.RGB24, false);
            // ReadPixels copies from whichever RenderTexture is active, so this assignment must
            // come first.
            RenderTexture.active = renderTexture;
            tex.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            // Apply uploads the copied pixels before the PNG is encoded.
            tex.Apply();

            byte[] bytes = tex.EncodeToPNG();

            // Resolves to a folder beside the Assets folder, created on first use.
            string directoryPath = Application.dataPath + "/../CreatedTextures/";

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // Millisecond timestamps give each capture its own file name, e.g.
            // Texture2D-20240101120000123.png for that moment.
            string time = DateTime.Now.ToString("yyyyMMddHHmmssfff");

            File.WriteAllBytes(directoryPath + "Texture2D-" + time + ".png", bytes);
        }

        private void ChangeFontRecursively(Transform parent)
        {
            // Checked again at every recursion level; without a font nothing in the hierarchy
            // changes.
            if (newFont == null)
            {
                Debug.LogError("No font to apply!");
                return;
            }

            int childs = parent.childCount;
            for (int i = 0; i < childs; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.GetComponent<Text>() != null)
                {
                    child.GetComponent<Text>().font = newFont;
                }
                ChangeFontRecursively(child);
            }
        }
    }
}
