/*
 * Animates a Text component by typing a string in, erasing it letter by letter, or typing, pausing
 * and erasing in sequence. Every effect goes through StartEffectCoroutine, which stops the
 * previous one, so only one effect runs at a time and IsRunning reports whether its handle is set.
 * The letter count follows accumulated unscaled time: after t seconds, about ceil(t / letterDelay)
 * letters have been shown or removed. SwapText can replace the string mid-effect; the running loop
 * keeps its letter count and rebuilds from the new string on its next frame.
 */
namespace Cult
{
using UnityEngine;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(Text))]
public class TextWritingEffectsScript : MonoBehaviour
{
    private Text _textComponent;

    private Coroutine _ongoingEffectCoroutine;

    /// <summary>
    /// Holds the latest string; WriteTextWithLetterDelay and UnWriteTextWithLetterDelay replay it.
    /// </summary>
    private string _textToWrite = null;
    private bool _textChanged = false;

    /// <summary>
    /// Becomes true when a write or erase finishes, which lets SwapText show a new string
    /// immediately.
    /// </summary>
    private bool _writingEnd = false;

    public bool IsRunning
    {
        get
        {
            return _ongoingEffectCoroutine != null;
        }
    }

    public void StartWriteTextEffect(string text, float startDelay, float letterDelay)
    {
        _writingEnd = false;
        StartEffectCoroutine(WriteText(text, startDelay, letterDelay, false));
    }
    public void StartReverseWriteTextEffect(string text, float startDelay, float letterDelay)
    {
        _writingEnd = false;
        StartEffectCoroutine(ReverseWriteText(text, startDelay, letterDelay, false));
    }
    public void StartWriteTextWaitRevertTextEffect(string text, float startDelay, float letterDelay, float revertDelay)
    {
        StartEffectCoroutine(WriteTextWaitRevertText(text, startDelay, letterDelay, revertDelay, false));
    }

    void Awake()
    {
        _textComponent = GetComponent<Text>();
        _textComponent.text = "";
    }

    void ResetCoroutine()
    {
        if (_ongoingEffectCoroutine != null)
        {
            StopCoroutine(_ongoingEffectCoroutine);
            _ongoingEffectCoroutine = null;
        }
    }

    void StartEffectCoroutine(System.Collections.IEnumerator newCoroutine)
    {
        ResetCoroutine();

        _ongoingEffectCoroutine = StartCoroutine(newCoroutine);
    }

    /// <summary>
    /// Top-level effects clear their own handle when they finish. Steps inside
    /// WriteTextWaitRevertText pass true, so the outer handle stays set until the whole sequence
    /// ends.
    /// </summary>
    void ResetCoroutineIfNotPartOfSequence(bool partOfSequence)
    {
        if (!partOfSequence)
            ResetCoroutine();
    }

    System.Collections.IEnumerator WriteText(string textToWrite, float startDelay, float letterDelay, bool partOfSequence)
    {
        yield return WriteText(textToWrite, startDelay, letterDelay);
        ResetCoroutineIfNotPartOfSequence(partOfSequence);
    }

    System.Collections.IEnumerator WriteText(string textToWrite, float startDelay, float letterDelay)
    {
        _textToWrite = textToWrite;

        _textComponent.text = "";

        if(startDelay > float.Epsilon)
        {
            yield return new WaitForSecondsRealtime(startDelay);
        }

        StringBuilder builder = new StringBuilder();
        // Example with letterDelay 0.05 and 0.016 s frames: elapsed 0.016 gives ceil(0.32) = 1
        // letter, and the second letter appears only on the fourth frame, at elapsed 0.064.
        float frameTimeLimit = Time.unscaledDeltaTime;
        while (builder.Length < _textToWrite.Length)
        {
            // Starting at builder.Length makes i the index of the next letter, so letters already
            // shown are not appended again.
            for (int i = builder.Length; i < Mathf.CeilToInt(frameTimeLimit / letterDelay) && builder.Length < _textToWrite.Length; i++)
            {
                builder.Append(_textToWrite[i]);
            }

            _textComponent.text = builder.ToString();

            yield return null;

            frameTimeLimit += Time.unscaledDeltaTime;

            if (_textChanged)
            {
                // Keeps the number of letters already shown, capped at the new string's length,
                // and refills them from the new string.
                int lettersWritten = Mathf.Min(builder.Length, _textToWrite.Length);
                builder.Clear();
                builder.Append(_textToWrite.Substring(0, lettersWritten));
                _textChanged = false;
            }
        }

        _writingEnd = true;
    }

    System.Collections.IEnumerator ReverseWriteText(string textToWrite, float startDelay, float letterDelay, bool partOfSequence)
    {
        yield return ReverseWriteText(textToWrite, startDelay, letterDelay);
        ResetCoroutineIfNotPartOfSequence(partOfSequence);
    }

    System.Collections.IEnumerator ReverseWriteText(string textToWrite, float startDelay, float letterDelay)
    {
        _textComponent.text = _textToWrite = textToWrite;

        if(startDelay > float.Epsilon)
        {
            yield return new WaitForSecondsRealtime(startDelay);
        }

        StringBuilder builder = new StringBuilder(_textToWrite);
        float frameTimeLimit = Time.unscaledDeltaTime;
        // The do-while renders at least one frame, even for an empty string.
        do
        {
            // The loop starts at the count of letters already removed and stops at the count that
            // elapsed time allows.
            for (int i = _textToWrite.Length - builder.Length; i < Mathf.CeilToInt(frameTimeLimit/letterDelay) && builder.Length > 0; i++)
            {
                builder.Length--;
            }

            _textComponent.text = builder.ToString();

            yield return null;

            frameTimeLimit += Time.unscaledDeltaTime;

            if (_textChanged)
            {
                int lettersWritten = Mathf.Min(builder.Length, _textToWrite.Length);
                builder.Clear();
                builder.Append(_textToWrite.Substring(0, lettersWritten));
                _textChanged = false;
            }

        } while (builder.Length > 0);

        // Clears the handle itself, so IsRunning turns false as soon as the text is gone, even
        // inside a sequence.
        _ongoingEffectCoroutine = null;
        _writingEnd = true;
    }

    System.Collections.IEnumerator WriteTextWaitRevertText(string textToWrite, float startDelay, float letterDelay, float revertDelay, bool partOfSequence)
    {
        yield return WriteText(textToWrite, startDelay, letterDelay, true);
        // A fixed 0.1 s real-time pause separates typing from erasing; revertDelay then adds its
        // own wait before the first letter goes.
        yield return new WaitForSecondsRealtime(0.1f);
        yield return ReverseWriteText(textToWrite, revertDelay, letterDelay, true);
        ResetCoroutineIfNotPartOfSequence(partOfSequence);
    }

    internal void SwapText(string textToWrite)
    {
        _textToWrite = textToWrite;

        // While an effect runs, the coroutine picks up the new string on its next frame. After a
        // finished effect, including an erase, the new string is shown in full at once. Before any
        // effect has run, it is only stored.
        if (IsRunning)
        {
            _textChanged = true;
        }
        else if (_writingEnd)
        {
            _textComponent.text = textToWrite;
        }
    }

    internal void WriteTextWithLetterDelay(float letterDelay)
    {
        StartWriteTextEffect(_textToWrite, 0f, letterDelay);
    }

    internal void UnWriteTextWithLetterDelay(float letterDelay)
    {
        StartReverseWriteTextEffect(_textToWrite, 0f, letterDelay);
    }
}
}
