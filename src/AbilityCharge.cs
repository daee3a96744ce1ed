/*
 * Shows or hides a single charge-available image according to the flag passed to Setup.
 */
using CoreGame.Data.Ability;
using UnityEngine;
using UnityEngine.UI;

public class AbilityCharge : MonoBehaviour
{
    [SerializeField] private GameObject _chargeAvalibleImage = default;

    public void Setup(bool isAvalible)
    {
        _chargeAvalibleImage.SetActive(isAvalible);
    }
}
