/*
 * Shows an ability card tooltip after a _fadeIn delay and hides it after a _fadeOut delay. Both
 * entry points stop every coroutine running on this component before starting their own, so only
 * the latest request completes. Awake hides through the same delayed path.
 */
using CoreGame.Data;
using CoreGame.Data.Ability;
using System.Collections;
using UnityEngine;

public class CombatLogTooltip : SingletonMonoBehaviour<CombatLogTooltip>
{
    [SerializeField] private RectTransform _tooltipObj;
    [SerializeField] private CardLI _card;
    [SerializeField] private float _fadeIn;
    [SerializeField] private float _fadeOut;

    protected override void Awake()
    {
        base.Awake();
        Hide();
    }

    /// <summary>
    /// The ability is looked up by id only after the delay, so a request cancelled in the meantime
    /// never queries the database.
    /// </summary>
    private IEnumerator ShowCoroutine(string abilityId, CoreGame.Data.Characters.Character abilityOwner)
    {
        yield return new WaitForSeconds(_fadeIn);
        Ability ability = AbilityDatabase.GetAbilityById(abilityId);
        _tooltipObj.gameObject.SetActive(true);
        _card.Setup(ability, abilityOwner);
    }


    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(_fadeOut);
        _tooltipObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops any pending show or hide first, so a hide already running cannot deactivate the
    /// tooltip after this show has finished.
    /// </summary>
    public void Show(string abilityId, CoreGame.Data.Characters.Character abilityOwner)
    {
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine(abilityId, abilityOwner));
    }

    public void Hide()
    {
        StopAllCoroutines();
        StartCoroutine(HideCoroutine());
    }
}
