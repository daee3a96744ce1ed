/*
 * Fades a CanvasGroup in while player 0 has pressed any button within the last 2 seconds and fades
 * it out afterwards, starting fully transparent.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class FadeCanvasGroupOnInput : MonoBehaviour
{
    private CanvasGroup _canvasGroup;
    
    private bool _shouldBeVisible;

    private float _timeToHide = 0f;
    private float _velocity;

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.alpha = 0f;
    }

    void Update()
    {
        if(Rewired.ReInput.players.GetPlayer(0).GetAnyButtonDown())
        {
            _timeToHide = 2f;
        }
        // The timer keeps falling below zero with no floor, and any press resets it to 2.
        _timeToHide -= Time.deltaTime;
        _shouldBeVisible = _timeToHide > 0;

        if(_shouldBeVisible)
        {
            _canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, 1f, ref _velocity, 0.3f);
            return;
        }

        // One shared _velocity serves both directions; fading out uses a 1 s smoothing time
        // against 0.3 s for fading in.
        _canvasGroup.alpha = Mathf.SmoothDamp(_canvasGroup.alpha, 0, ref _velocity, 1f);
    }
}
