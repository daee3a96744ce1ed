/*
 * Displays a short text that fades in, stays for a time that grows with its length, then fades
 * out; a new message stops the running sequence and starts over.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiniMessageBehaviour : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _messageText;
    [SerializeField] private CanvasGroup _canvasGroup;


    private IEnumerator _displayMessageCoroutine;

    private void Start()
    {
        _canvasGroup.alpha = 0;
    }

    public void ShowMessage(string localizedMessage)
    {
        // Null becomes empty so the length-based delay below still works.
        if (localizedMessage == null)
            localizedMessage = "";

        if (_displayMessageCoroutine != null)
            StopCoroutine(_displayMessageCoroutine);

        _displayMessageCoroutine = DisplayMessage(localizedMessage);

        StartCoroutine(_displayMessageCoroutine);
    }

    public void ResetMessage()
    {
        if (_displayMessageCoroutine != null)
            StopCoroutine(_displayMessageCoroutine);

        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0;
    }

    private IEnumerator DisplayMessage(string message)
    {
        _messageText.text = message;

        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0;
        yield return _canvasGroup.DOFade(1f, 0.25f).SetEase(Ease.InOutQuad).WaitForCompletion();

        // Real-time wait, unaffected by time scale: a 100-character message stays 2 + 100 × 0.015
        // = 3.5 seconds.
        yield return new WaitForSecondsRealtime(2f + message.Length * 0.015f);

        yield return _canvasGroup.DOFade(0f, 0.25f).SetEase(Ease.InOutQuad).WaitForCompletion();
    }
}
