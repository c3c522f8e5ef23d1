/*
 * Loads translation tables from four text resources, building one dictionary per configured
 * language, and serves lookups in the current language. Awake maps language codes to indexes,
 * loads every file with any exception logged rather than rethrown, and then applies the language
 * saved in user settings. GetText first redirects aliases through duplicatedEntries. A blank entry
 * falls back to language 0, and a missing key returns the key itself. Each language change
 * rebuilds the hint list from keys starting with "Hint".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
  public class TranslationTool : MonoBehaviour
  {
    [SerializeField]
    private string[] _languages;
    /// <summary>
    /// Maps a language code to its position in _languages, which is also its dictionary's index in
    /// _content.
    /// </summary>
    private Dictionary<string, int> _languageIndexes;
    private Dictionary<string, string>[] _content;
    private Dictionary<string, string> _duplicatedEntries;
    private int _currentLanguageIndex;
    private UserSettings _userSettings;
    private int _currentHintId;
    private List<string> _hints = new List<string>();

    private UserSettings UserSettings
    {
      get
      {
        if ((UnityEngine.Object) this._userSettings == (UnityEngine.Object) null)
          this._userSettings = GameFlowController.i.userSettings;
        return this._userSettings;
      }
    }

    public int CurrentLanguageId => this._currentLanguageIndex;

    /// <summary>
    /// With 8 configured languages this is 7.
    /// </summary>
    public int MaxLanguageIndex => this._languages.Length - 1;

    public string TranslatedLanguageName
    {
      get => this.GetText($"Language|{this.CurrentLanguage}");
    }

    private string CurrentLanguage => this.UserSettings.language;

    private IDictionary<string, string> CurrentDictionary
    {
      get => (IDictionary<string, string>) this._content[this._currentLanguageIndex];
    }

    private void Awake()
    {
      this.InitializeLanguageIndexes();
      try
      {
        this.LoadAllLanguages();
      }
      catch (Exception ex)
      {
        Debug.LogError((object) $"Loading translation failed: {ex}");
      }
      // Throws if the saved language is not in _languages.
      this.SetLanguage(this.UserSettings.language, true);
    }

    private void InitializeLanguageIndexes()
    {
      this._languageIndexes = new Dictionary<string, int>();
      for (int index = 0; index < this._languages.Length; ++index)
      {
        string language = this._languages[index];
        this._languageIndexes[language] = index;
      }
    }

    public void LoadAllLanguages()
    {
      this._content = new Dictionary<string, string>[this._languages.Length];
      this._duplicatedEntries = new Dictionary<string, string>();
      for (int index = 0; index < this._content.Length; ++index)
        this._content[index] = new Dictionary<string, string>();
      TextAsset textAsset = Resources.Load<TextAsset>("Translate/storyTranslate");
      string[] lines = textAsset.ToString().Split('\n');
      for (int lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
      {
        // Lines with at most twice as many characters as there are languages are skipped. Column 0
        // is the key, of which only the last '/' segment is used, and column 1 + i is language i.
        // A duplicate key makes Add throw, ending the whole load.
        if (lines[lineIndex].Length > 2 * this._languages.Length)
        {
          string[] columns = lines[lineIndex].Split(';');
          if (columns.Length >= 1 + this._languages.Length)
          {
            for (int languageIndex = 0; languageIndex < this._languages.Length; ++languageIndex)
            {
              string[] keyPath = columns[0].Split('/');
              this._content[languageIndex].Add(keyPath[keyPath.Length - 1], columns[1 + languageIndex]);
            }
          }
        }
      }
      // Mechanics descriptions use the full column 0 as the key; lines under 10 characters are
      // skipped, and duplicate keys are logged and not added.
      textAsset = Resources.Load<TextAsset>("Translate/Mechanics Descriptions");
      lines = textAsset.ToString().Split('\n');
      for (int lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
      {
        if (lines[lineIndex].Length >= 10)
        {
          string[] columns = lines[lineIndex].Split(';');
          if (columns.Length >= 1 + this._languages.Length)
          {
            for (int languageIndex = 0; languageIndex < this._languages.Length; ++languageIndex)
            {
              Dictionary<string, string> dictionary = this._content[languageIndex];
              string key = columns[0];
              if (dictionary.ContainsKey(key))
                Debug.LogError((object) $"Translation key already exists: {key}");
              else
                dictionary.Add(key, columns[1 + languageIndex]);
            }
          }
        }
      }
      // Control keys store the same trimmed column 1 text in every language; a duplicate key makes
      // Add throw.
      textAsset = Resources.Load<TextAsset>("Translate/ControlKeys");
      lines = textAsset.ToString().Split('\n');
      for (int lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
      {
        if (lines[lineIndex].Length >= 10)
        {
          string[] columns = lines[lineIndex].Split(';');
          if (columns.Length > 1)
          {
            for (int languageIndex = 0; languageIndex < this._languages.Length; ++languageIndex)
              this._content[languageIndex].Add(columns[0], columns[1].Trim());
          }
        }
      }
      // Each non-empty line maps an alias in column 0 to a target key in column 1, both trimmed. A
      // line whose first column is empty is skipped.
      textAsset = Resources.Load<TextAsset>("Translate/duplicatedEntries");
      lines = textAsset.ToString().Split('\n');
      for (int lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
      {
        string[] columns = lines[lineIndex].Split(';');
        if (columns[0].Length > 0)
          this._duplicatedEntries.Add(columns[0].Trim(), columns[1].Trim());
      }
    }

    internal void SetLanguage(string language, bool invokeEvent = true)
    {
      this.UserSettings.language = language;
      // The language must be listed in _languages, or the indexer throws after the setting has
      // already been written.
      this._currentLanguageIndex = this._languageIndexes[language];
      this.UpdateHints();
      if (!invokeEvent)
        return;
      this.UserSettings.SettingsChanged(ESetting.Language);
    }

    private void UpdateHints()
    {
      this._hints.Clear();
      foreach (KeyValuePair<string, string> keyValuePair in (IEnumerable<KeyValuePair<string, string>>) this.CurrentDictionary)
      {
        string key = keyValuePair.Key;
        // Keys must be longer than 4 characters, so the bare key "Hint" is excluded.
        if (key.Length > 4 && key.Substring(0, 4) == "Hint")
          this._hints.Add(keyValuePair.Value);
      }
    }

    public string GetText(string key)
    {
      string key1;
      if (this._duplicatedEntries.TryGetValue(key, out key1))
        key = key1;
      return this.GetSingleText(key, this.CurrentDictionary);
    }

    private string GetSingleText(string key, IDictionary<string, string> dictionary)
    {
      // Keys of 0 or 1 characters are returned unchanged.
      if (key.Length < 2)
        return key;
      string singleText;
      // Stored keys use '~' in place of newlines.
      string key1 = key.Replace('\n', '~');
      dictionary.TryGetValue(key1, out singleText);
      if (singleText != null && string.IsNullOrWhiteSpace(singleText))
      {
        // A present but blank entry uses language 0's text. If that is also blank, the blank text
        // is returned, not the key.
        if (dictionary != this._content[0])
          singleText = this.GetSingleText(key, (IDictionary<string, string>) this._content[0]);
        return singleText;
      }
      if (string.IsNullOrEmpty(singleText))
        singleText = key;
      else
        singleText = singleText.Replace('~', '\n').Replace("\"", string.Empty).Replace("/n", "\n").Replace("\\n", Environment.NewLine + Environment.NewLine);
      return singleText;
    }

    public string GetRandomHint()
    {
      // The upper bound is exclusive. A roll equal to the last hint moves to the next one,
      // wrapping around: with 5 hints, last 4, a roll of 4 gives 0. At least one hint must exist;
      // with exactly one, it is always returned.
      int index = UnityEngine.Random.Range(0, this._hints.Count);
      if (index == this._currentHintId)
        index = (index + 1) % this._hints.Count;
      this._currentHintId = index;
      return this._hints[index];
    }

    public void SetLanguageFromSteam(string languageFromSteam)
    {
      this.UserSettings.languageFromSteam = languageFromSteam;
      string language;
      switch (languageFromSteam)
      {
        case "english":
          language = "en";
          break;
        case "french":
          language = "fr";
          break;
        case "italian":
          language = "it";
          break;
        case "german":
          language = "de";
          break;
        case "spanish":
          language = "es";
          break;
        case "polish":
          language = "pl";
          break;
        case "russian":
          language = "ru";
          break;
        default:
          // Any other Steam language name containing "chinese" maps to "ch", and everything else
          // maps to "en".
          language = !languageFromSteam.Contains("chinese") ? "en" : "ch";
          break;
      }
      // The language is applied and saved only when the mapped code differs from the last
      // Steam-derived one, so a manual choice holds until the Steam language changes.
      if (!(this.UserSettings.lastSteamLang != language))
        return;
      this.UserSettings.lastSteamLang = language;
      this.SetLanguage(language);
      SaveGameManager.Instance.SaveUserSettings();
    }

    internal void SetLanguageIndex(int index)
    {
      // The index must be between 0 and MaxLanguageIndex.
      string language = this._languages[index];
      this.SetLanguage(language);
    }
  }
}
