/*
 * Shows a player speech bubble when the end-turn button is hovered, at most once per
 * _minTimeBetweenSpeech seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleEndTurnButtonBehavior : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private float _minTimeBetweenSpeech = 5f;
    
    private float LastHighlightTime;
    private UiSettings UiSettings => GameSettings.UiSettings;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // LastHighlightTime starts at 0, so at Time.time 3 with the default 5-second interval, 3 -
        // 0 < 5 and no speech is shown.
        if (Time.time - LastHighlightTime < _minTimeBetweenSpeech) return;
        BattleSpeechHelper.ShowPlayerSpeech(UiSettings.EndTurnPlayableCardsInHand);
        LastHighlightTime = Time.time;
    }
}
