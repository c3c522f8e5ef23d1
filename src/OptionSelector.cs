/*
 * Base class for one settings row in the UI, bound to a SettingData. Initialize must run first: it
 * stores the data, wires the next and previous buttons and the slider, and sets the translation
 * key. Next, Previous and the slider all end in SetValue(int), which adjusts the value through the
 * data, stores it and refreshes the text. Update gives a delayed refresh: a subclass sets Wait,
 * the next frame moves it to Update, and the frame after that redraws the choice text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Cult;

public abstract class OptionSelector<TOption> : MonoBehaviour where TOption : IConvertible
{
    [SerializeField][FormerlySerializedAs("_settingType")]
	protected TOption _optionType;

    [SerializeField]
    protected TextFieldTranslater _settingNameText;
    [SerializeField]
    private Text _currentChoiceText;

    [SerializeField]
    private Button _nextButton;
    [SerializeField]
    private Button _previousButton;
    [SerializeField]
    private Slider _slider;

    protected SettingData _settingData;
    private Button _button;
    private Coroutine _updateAfterTimeCoroutine;

    [SerializeField]
    internal EShowingOptions showingOption;

    protected enum ELateUpdate
    {
        No,
        Wait,
        Update
    }
    protected ELateUpdate _lateSettingUpdate = ELateUpdate.No;
    protected bool _isInitialized;

    public abstract void SetTranslationKey();

	protected virtual bool ShouldUpdateText(TOption setting)
	{
		return true;
	}

    /// <summary>
    /// ShouldUpdateText lets subclasses skip the refresh for some options.
    /// </summary>
    protected void UpdateTexts(TOption setting)
	{
        if (ShouldUpdateText(setting))
        {
            UpdateText();
        }
    }

    internal virtual void UpdateText()
    {
        UpdateCurrentChoiceText();
    }

    protected virtual void UpdateCurrentChoiceText()
    {
        _currentChoiceText.text = _settingData.GetTranslatedText();
        // A row shown only once it has a value is reactivated as soon as a choice text is written.
        if (showingOption == EShowingOptions.OnlyIfSet)
            gameObject.SetActive(true);
    }

    private void Update()
    {
        if (_lateSettingUpdate == ELateUpdate.Wait)
        {
            _lateSettingUpdate = ELateUpdate.Update;
        }
        else if (_lateSettingUpdate == ELateUpdate.Update)
        {
            UpdateCurrentChoiceText();
            _lateSettingUpdate = ELateUpdate.No;
        }
    }

    protected void FillButtons()
    {
        if (_nextButton != null) _nextButton.onClick.AddListener(Next);
        if (_previousButton != null) _previousButton.onClick.AddListener(Previous);
        if (_slider != null)
        {
            // Whole numbers keep slider values integral, matching the int range from the setting
            // data.
            _slider.wholeNumbers = true;
            _slider.minValue = _settingData.MinValue;
            _slider.maxValue = _settingData.MaxValue;
            _slider.onValueChanged.AddListener(SetValue);
        }
    }

    public void Next()
	{
        int newValue = _settingData.Increment();
        SetValue(newValue);
    }

    /// <summary>
    /// Slider values arrive as floats and are rounded; Mathf.RoundToInt sends halves to the even
    /// integer, so 2.5 becomes 2.
    /// </summary>
    public void SetValue(float realValue)
    {
        int newValue = Mathf.RoundToInt(realValue);
        SetValue(newValue);
    }

    internal TOption OptionType
	{
		get { return _optionType; }
	}

    protected virtual void SetValue(int value)
    {
        int newValue = _settingData.AdjustValue(value);
        _settingData.SetValue(newValue);
        UpdateText();
    }

    public void Previous()
	{
        int newValue = _settingData.Decrement();
        SetValue(newValue);
    }

    /// <summary>
    /// FillButtons reads MinValue and MaxValue from _settingData, so the data must be assigned
    /// before it; listeners are added, not replaced, on each call.
    /// </summary>
    public virtual void Initialize(SettingData settingData)
    {
        _settingData = settingData;
        FillButtons();
        SetTranslationKey();
        _isInitialized = true;
    }
}
