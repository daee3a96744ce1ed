/*
 * Shows a timed speech bubble for player and/or enemy speech events, chosen by two inspector
 * flags. Start hides the bubble, records its scale, collapses it to zero and subscribes. Each
 * accepted request builds a DOTween sequence that activates the bubble, scales it up, holds,
 * scales it down and deactivates it. A request arriving while a sequence is active is dropped, not
 * queued.
 */
using DG.Tweening;
using EventCallbacks;
using TMPro;
using UnityEngine;

public class CharacterBattleSpeechBubbleManager : MonoBehaviour
{
    [SerializeField] private float _baseDisplayDuration = 2f;
    /// <summary>
    /// Hold time grows with text length: 50 characters give 2 + 50 × 0.02 = 3 seconds, or 3.4
    /// seconds visible counting two 0.2-second scale tweens.
    /// </summary>
    [SerializeField] private float _additionalDisplayDurationPerLetter = 0.02f;

    [SerializeField] private bool DisplayPlayerSpeech;
    [SerializeField] private bool DisplayEnemySpeech;

    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private TextMeshProUGUI _speechText;
    [SerializeField] private float _bubbleAnimationTime = 0.2f;

    /// <summary>
    /// Stays active while the bubble animates or is held, and ShowSpeechBubble checks this to
    /// reject overlapping requests.
    /// </summary>
    private Sequence _speechBubbleSequence;
    private Vector3 _speechBubbleOriginalScale;

    private void Start()
    {
        _mainContainer.SetActive(false);

        // The scale is captured before it is collapsed to zero, so the scale-up tween returns to
        // the authored size.
        _speechBubbleOriginalScale = _mainContainer.transform.localScale;
        _mainContainer.transform.localScale = Vector3.zero;

        if (DisplayPlayerSpeech)
        {
            EventSystem.Register<PlayerSpeechRequestedEventInfo>(OnPlayerSpeechRequested);
        }
        if (DisplayEnemySpeech)
        {
            EventSystem.Register<EnemySpeechRequestedEventInfo>(OnEnemySpeechRequested);
        }
    }

    private void ShowSpeechBubble(string speechText)
    {
        if (_speechBubbleSequence != null && _speechBubbleSequence.active)
        {
            return;
        }

        var displayDuration = _baseDisplayDuration + speechText.Length * _additionalDisplayDurationPerLetter;

        _speechText.text = speechText;

        _speechBubbleSequence = DOTween.Sequence();

        _speechBubbleSequence.AppendCallback(() => _mainContainer.SetActive(true));
        _speechBubbleSequence.Append(_mainContainer.transform.DOScale(_speechBubbleOriginalScale, _bubbleAnimationTime));
        _speechBubbleSequence.AppendInterval(displayDuration);
        _speechBubbleSequence.Append(_mainContainer.transform.DOScale(Vector3.zero, _bubbleAnimationTime));
        _speechBubbleSequence.AppendCallback(() => _mainContainer.SetActive(false));
    }

    private void OnPlayerSpeechRequested(PlayerSpeechRequestedEventInfo eventInfo)
    {
        ShowSpeechBubble(eventInfo.SpeechText);
    }

    private void OnEnemySpeechRequested(EnemySpeechRequestedEventInfo eventInfo)
    {
        ShowSpeechBubble(eventInfo.SpeechText);
    }

    private void OnDestroy()
    {
        // Both event types are unregistered whatever the flags were.
        EventSystem.Unregister<PlayerSpeechRequestedEventInfo>(OnPlayerSpeechRequested);
        EventSystem.Unregister<EnemySpeechRequestedEventInfo>(OnEnemySpeechRequested);

        if (_speechBubbleSequence != null)
        {
            // Killing the sequence stops its pending callbacks from touching the container after
            // destruction.
            _speechBubbleSequence.Kill();
            _speechBubbleSequence = null;
        }
    }
}
