/*
 * Prepares a soul object in the world so hovering it shows a lore tooltip and code can play its
 * Spine animations. Init must run first: it looks up the soul data by id, adds a 2D collider when
 * none exists so pointer events have something to hit, and caches the SkeletonAnimation.
 */
using System;
using Assets.Scripts.CoreGame.Data.Souls;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

public class SoulsView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	private SoulDataHolder _soulData;
	public SoulDataHolder SoulData => _soulData;
	
	private SkeletonAnimation _animation;

	public void Init(string soul)
	{
		if(base.gameObject.GetComponent<BoxCollider2D>() == null)
		{
			var boxCollider2D = base.gameObject.AddComponent<BoxCollider2D>();
			boxCollider2D.offset = new Vector2(0, 8);
			boxCollider2D.size = new Vector2(10, 10);
		}

		_soulData = SoulsDatabase.GetDamnedDataHolderById(soul);
		_animation = base.gameObject.GetComponent<SkeletonAnimation>();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if(_soulData == null) return;
		var title = "";
		var description = "";
		// Only two soul ids have lore text; any other known soul opens the tooltip with an empty
		// title and description.
		if (_soulData.SoulId == "SoulWrath")
		{
			title = LocalizationManager.GetTranslation("Lore/Damned_ArmorLoss_Rage_name");
			description = LocalizationManager.GetTranslation("Lore/Damned_ArmorLoss_Rage_desc");
		}
		else if (_soulData.SoulId == "SoulInnocence")
		{
			title = LocalizationManager.GetTranslation("Lore/Damned_Healing_name");
			description = LocalizationManager.GetTranslation("Lore/Damned_Healing_desc");
		}
		
		GlobalTooltip.Instance.Show(title, description, transform.position);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		GlobalTooltip.Instance.Hide();
	}

	public void PlayAnimation(string animId, bool loop, Action callback = null)
	{
		if (_animation != null && !string.IsNullOrEmpty(animId))
		{
			// Setting track 0 replaces whatever plays there. The callback is attached to Complete,
			// which Spine raises at the end of each loop when the animation loops.
			var trackEntry = _animation.AnimationState.SetAnimation(0, animId, loop);
			if (!(callback is null))
			{
				trackEntry.Complete += delegate { callback.Invoke(); };
			}
		}
	}
}
