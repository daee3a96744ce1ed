/*
 * Displays perk cards built from ability ids, then animates them one by one to an end position and
 * hides the panel. Start creates the pool from the prefab and container, so Show depends on Start
 * having run. Show takes cards from the pool, sets them up as non-interactable and collects them
 * in _halfCardLis. DrawCard, run as a coroutine, sends each card off with a delay between cards
 * and turns the global tooltip off for the duration. While it runs, _isAnimated makes Show and
 * Hide return at once.
 */
using System.Collections;
using System.Collections.Generic;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using DG.Tweening;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;
public class PerkCardRewardPanel : SingletonMonoBehaviour<PerkCardRewardPanel>
{
    [SerializeField] private Transform _container;
    [SerializeField] private HalfCardLi _abilityPref;
    [SerializeField] private Transform _endCardAnimationPos;
    [SerializeField] private float _animationDutation;
    [SerializeField] private float _delayBetweenCartAnimation;

    private ObjectPool<HalfCardLi> _objectpool;
    private bool _isAnimated;
    private List<HalfCardLi> _halfCardLis = new List<HalfCardLi>();
        
        
    private void Start()
    {
        _objectpool = new ObjectPool<HalfCardLi>(_abilityPref, _container);
    }

    public void Show(List<string> abilities)
    {
        if (_isAnimated)
        {
            return;
        }
        // Null or empty input leaves the panel as it was, including any cards already shown.
        if(abilities==null || abilities.Count==0)
        {
            return;
        }
        _container.gameObject.SetActive(true);
        _objectpool.DisableAll();
        _halfCardLis.Clear();
        foreach (var abilityId in abilities)
        {
            Ability ability = AbilityDatabase.GetAbilityById(abilityId);
            // Ids with no database entry are skipped, so fewer cards can appear than ids given.
            if (ability != null)
            {
                HalfCardLi perk = _objectpool.GetPooledObject();
                // A reused pooled card may still carry tweens from an earlier draw, and killing
                // them stops its scale from shrinking after setup.
                perk.transform.DOKill();
                perk.gameObject.SetActive(true);
                perk.Setup(ability, GameData.Current.CampaignData.Hero);
                perk.gameObject.GetComponent<LayoutElement>().ignoreLayout = false;
                perk.transform.localPosition = Vector3.zero;
                perk.transform.localScale = Vector3.one;
                perk.Interactable = false;
                _halfCardLis.Add(perk);
            }
        }
    }
    public IEnumerator DrawCard()
    {
        GlobalSkillTooltip.IsTooltipActive = false;
        _isAnimated = true;
        foreach (var perk in _halfCardLis)
        {
            SendCardToEndPos(perk.transform);
            yield return new WaitForSeconds(_delayBetweenCartAnimation);
        }
        // The flag is cleared before Hide because Hide returns early while it is set.
        _isAnimated = false;
        Hide();
        GlobalSkillTooltip.IsTooltipActive = true;
    }
    private void SendCardToEndPos(Transform halfCardLi)
    {
        // Taking the card out of the layout lets the tween move it without the layout group
        // placing it back.
        halfCardLi.gameObject.GetComponent<LayoutElement>().ignoreLayout = true; 
        halfCardLi.DOMove(_endCardAnimationPos.position, _animationDutation);
        halfCardLi.DOScale(0, _animationDutation).OnComplete(() =>
        {
           halfCardLi.gameObject.SetActive(false); 
        });
    }
    public void Hide()
    {
        if (_isAnimated)
        {
            return;
        }
        _objectpool.DisableAll();
        _container.gameObject.SetActive(false);
    }
}
