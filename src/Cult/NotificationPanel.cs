/*
 * Animates one short-lived notification. Two UI strips slide in from opposite sides of the canvas
 * to a shared centre while the cult icon fades in, the message is typed out and held, and then
 * everything slides back out and the object destroys itself. A caller must call one of the
 * Set*NotificationPanel methods before this component's Start runs, because Start launches
 * LifeTimeCoroutine, whose first step captures the icon colours as its fade targets. IsShown stays
 * true for the whole life of that coroutine, and NotificationQueueManager polls it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Cult
{
public class NotificationPanel : MonoBehaviour
{
    [Header("Cult Icon")]
    [SerializeField]
    private Image _iconCultSolid = default;
    [SerializeField]
    private Image _iconCultOpaque = default;
    
    [Header("Notification Interior")]
    [SerializeField]
    [FormerlySerializedAs("_notificationText")]
    private TextFieldTranslater _notificationTextTranslator = default;
    [SerializeField]
    private Text _notificationText = default;
    [SerializeField]
    private Image _notificationIcon = default;
    [SerializeField]
    private Image _notificationIconFrame = default;

    [Header("Animation Related")]
    [SerializeField]
    private TextWritingEffectsScript _textWritingEffectsScript = default;
    [SerializeField]
    private RectTransform _FG_Part = default;
    [SerializeField]
    private RectTransform _BG_Part = default;
    [SerializeField]
    private float _slideDuration = default;
    [SerializeField]
    private float _preWriteDelayDuration = default;
    [SerializeField]
    private float _totalDisplayDuration = default;
    [SerializeField]
    private float _writeDuration = default;

    /// <summary>
    /// Slide endpoints in the parent's local space, set once in Awake. Both edges share the
    /// foreground strip's starting y and z, so strips move only along x.
    /// </summary>
    private Vector3 _rightEdge = default;
    private Vector3 _leftEdge = default;
    private Vector3 _center = default;

    private const string TRANSLATION_CODE_DOGMA = "Menu|DogmaReceived";
    private const string TRANSLATION_CODE_HERESY = "UI|Heresy";
    private const string TRANSLATION_CODE_QUEST_COMPLETED = "Menu|QuestCompleted";

    public bool IsShown { get; private set; } = false;

    private void Awake() {
        var canvasRect = CGC.i.uiController.mainCanvas.GetComponent<RectTransform>();
        float x = _FG_Part.localPosition.x;
        float y = _FG_Part.localPosition.y;
        float z = _FG_Part.localPosition.z;

        // The foreground strip's position as laid out in the scene is the resting point for both
        // strips.
        _center = _FG_Part.localPosition;

        // Half of the canvas width plus the strip width puts a centred strip just past the canvas
        // edge. For example, a canvas of 1920 and a strip of 400 give x = 1160, so the strip spans
        // 960 to 1360 and starts where the visible area ends.
        x = (canvasRect.rect.width + _BG_Part.rect.width) / 2;
        _rightEdge = new Vector3(x, y, z);
        _leftEdge = new Vector3(-x, y, z);
    }

    /// <summary>
    /// Hides the interior and empties the text so that only the strips and the icon appear during
    /// the slide-in. The text is revealed later by the coroutine.
    /// </summary>
    private void Start() {
        _notificationIcon.gameObject.SetActive(false);
        _notificationIconFrame.gameObject.SetActive(false);

        _notificationText.text = string.Empty;

        _notificationText.gameObject.SetActive(false);

        ShowNotificationPanel();
    }

    /// <summary>
    /// Deactivating a GameObject stops its coroutines, so re-enabling a panel that was mid-show
    /// restarts the whole lifecycle from the slide-in.
    /// </summary>
    private void OnEnable() {
        if(IsShown) {
            ShowNotificationPanel();
        }
    }

    public void SetQuestCompletedNotificationPanel(Sprite cultIconSprite, Sprite questIconSprite) {
        SetNotificationPanel(cultIconSprite, questIconSprite, TRANSLATION_CODE_QUEST_COMPLETED, QuestCompletedColor);
    }

    public void SetDogmaReceivedNotificationPanel(Sprite cultIconSprite, Sprite dogmaIconSprite) {
        SetNotificationPanel(cultIconSprite, dogmaIconSprite, TRANSLATION_CODE_DOGMA, DogmaReceivedColor);
    }

    public void SetHeresyNotificationPanel(Sprite cultIconSprite, Sprite dogmaIconSprite) {
        SetNotificationPanel(cultIconSprite, dogmaIconSprite, TRANSLATION_CODE_HERESY, HeresyColor);
    }

    public void ShowNotificationPanel() {
        StartCoroutine(LifeTimeCoroutine());
    }

    private void SetNotificationPanel(Sprite cultIconSprite, Sprite notificationIconSprite, string textCode, Color color) {
        SetIconCult(cultIconSprite, color);
        SetNotificationInterior(textCode, notificationIconSprite, color);
    }

    /// <summary>
    /// Only the rgb channels take the category colour. Each icon layer keeps its own alpha, so the
    /// solid and opaque layers keep their different transparency.
    /// </summary>
    private void SetIconCult(Sprite iconSprite, Color color) {
        SetIconCult(iconSprite);
        var oldOpaqueAlpha = _iconCultOpaque.color.a;
        var oldSolidAlpha = _iconCultSolid.color.a;
        _iconCultOpaque.color = new Color(color.r, color.g, color.b, oldOpaqueAlpha);
        _iconCultSolid.color = new Color(color.r, color.g, color.b, oldSolidAlpha);
    }

    private void SetIconCult(Sprite iconSprite) {
        _iconCultSolid.sprite = iconSprite;
        _iconCultOpaque.sprite = iconSprite;
    }

    private void SetNotificationInterior(string textCode, Sprite icon) {
        _notificationTextTranslator.SetTranslationKey(textCode);
        _notificationIcon.sprite = icon;
    }

    private void SetNotificationInterior(string textCode, Sprite icon, Color color) {
        SetNotificationInterior(textCode, icon);

        _notificationIcon.color = color;
        _notificationText.color = color;
        _notificationIconFrame.color = color;
        _FG_Part.GetComponent<Image>().color = color;
    }

    private IEnumerator LifeTimeCoroutine() {
        IsShown = true;
        // time counts down from _slideDuration, and t is the elapsed time. Clamping time at zero
        // makes the last frame land exactly on the end pose. If _slideDuration is zero or less,
        // the loop is skipped entirely.
        var time = _slideDuration;
        // The tinted colours set by SetIconCult become the fade-in targets and, later, the
        // fade-out start values.
        var targetColorForSolid = _iconCultSolid.color;
        var targetColorForOpaque = _iconCultOpaque.color;
        var t = 0f;

        while(time > 0) {
            time -= Time.deltaTime;
            if(time < 0) {
                time = 0;
            }
            t = _slideDuration - time;
            
            MoveToCenterOnXAxis(_FG_Part, _leftEdge, _center, t, _slideDuration);
            MoveToCenterOnXAxis(_BG_Part, _rightEdge, _center, t, _slideDuration);
            ChangeOpacity(_iconCultOpaque, Color.clear, targetColorForOpaque, t, _slideDuration);
            ChangeOpacity(_iconCultSolid, Color.clear, targetColorForSolid, t, _slideDuration);

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(_preWriteDelayDuration);

        _notificationText.gameObject.SetActive(true);
        _notificationIconFrame.gameObject.SetActive(true);
        _notificationIcon.gameObject.SetActive(true);

        // The text field's contents are read only now, after the slide and delay. The leading
        // space keeps toWrite at least one character long, so the division below never divides by
        // zero.
        var toWrite = $" {_notificationText.text}";
        _notificationText.text = string.Empty;

        // The character interval spreads _writeDuration over the whole string. For example, "Hi"
        // becomes " Hi" (3 characters), and a _writeDuration of 1.5 gives 0.5 per character. With
        // a _totalDisplayDuration of 6, the hold time is 6 - 3 = 3.
        _textWritingEffectsScript.StartWriteTextWaitRevertTextEffect(
            toWrite,
            0,
            _writeDuration/toWrite.Length,
            _totalDisplayDuration - 2*_writeDuration);

        var parent = _notificationText.gameObject.GetComponentInParent<RectTransform>();

        // The layout is rebuilt on every frame while the effect runs, so the parent keeps resizing
        // to fit the text as it grows.
        yield return new WaitWhile(() =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(parent);
            return _textWritingEffectsScript.IsRunning;
        });

        _notificationText.gameObject.SetActive(false);
        _notificationIconFrame.gameObject.SetActive(false);
        _notificationIcon.gameObject.SetActive(false);

        time = _slideDuration;
        while(time > 0) {
            time -= Time.deltaTime;
            if(time < 0) {
                time = 0;
            }

            t = _slideDuration - time;
            
            MoveToCenterOnXAxis(_FG_Part, _center, _leftEdge, t, _slideDuration);
            MoveToCenterOnXAxis(_BG_Part, _center, _rightEdge, t, _slideDuration);
            ChangeOpacity(_iconCultOpaque, targetColorForOpaque, Color.clear, t, _slideDuration);
            ChangeOpacity(_iconCultSolid, targetColorForSolid, Color.clear, t, _slideDuration);

            yield return new WaitForEndOfFrame();
        }

        // Clearing IsShown before Destroy lets the queue manager spawn the next notification.
        IsShown = false;

        Destroy(gameObject);
    }

    /// <summary>
    /// The square root gives an ease-out. At a quarter of the duration, sqrt(0.25) = 0.5, so the
    /// strip has already covered half the distance. A non-positive duration snaps the strip
    /// straight to the target.
    /// </summary>
    private void MoveToCenterOnXAxis(RectTransform rectToMove, Vector3 from, Vector3 to, float time, float duration) {
        rectToMove.localPosition = Vector3.Lerp(from, to, Mathf.Sqrt((duration > 0) ? (time/duration) : 1));
    }

    /// <summary>
    /// Linear blend. Unlike the movement, opacity changes at a constant rate.
    /// </summary>
    private void ChangeOpacity(Image image, Color from, Color to, float time, float duration) {
        image.color = Color.Lerp(from, to, (duration > 0) ? (time/duration) : 1);
    }

    /// <summary>
    /// Dogma and quest notifications share the primary UI colour, and heresy uses the unit-attacked
    /// colour.
    /// </summary>
    private ColorCoding ColorCoding => CGC.i.colorCoding;
    private Color DogmaReceivedColor => ColorCoding.ui.primaryColor;
    private Color HeresyColor => ColorCoding.ui.unitAttacked;
    private Color QuestCompletedColor => ColorCoding.ui.primaryColor;
}
}
