/*
 * Shows a reward resource amount, optionally with a bonus, and hides itself when clicked or
 * submitted, passing itself to OnClick listeners.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class RewardResourceAmountIndicatorBehaviour : MonoBehaviour, IPointerClickHandler, ISubmitHandler
{
    [SerializeField]
    private TextMeshProUGUI _amountText;

    public System.Action<RewardResourceAmountIndicatorBehaviour> OnClick;

    public void InitializeResourceAmount(int baseAmount, int bonusAmount)
    {
        // A base amount of zero or less hides the indicator even when a bonus is set. Example:
        // base 5 with bonus 2 shows "5 + 2".
        gameObject.SetActive(baseAmount > 0);
        if (bonusAmount != 0) {
            _amountText.text = String.Format("{0} + {1}", baseAmount, bonusAmount);
        } else
        {
            _amountText.text = baseAmount.ToString();
        }
        
    }

    public void OnPointerClick( PointerEventData eventData )
    {
        gameObject.SetActive( false );
        OnClick?.Invoke( this );
    }

    public void OnSubmit(BaseEventData eventData)
    {
        // Submit reuses the click path; the click handler never reads its argument, so null is
        // passed.
        OnPointerClick(null);
    }
}
