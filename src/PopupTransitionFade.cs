/*
 * Fades the popup in by setting a CanvasGroup's alpha to 0, adding the group if missing, and
 * tweening it to 1, then calls onComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PopupTransitionFade : MonoBehaviour, IPopupTransition
{
	[SerializeField]
	private float _transitionTime = 0.5f;

	public void AnimateIn(Action onComplete)
	{
		var group = GetComponent<CanvasGroup>();

		if (group == null)
		{
			group = gameObject.AddComponent<CanvasGroup>();
		}

		group.alpha = 0;
		group.DOFade(1, _transitionTime).OnComplete(() => onComplete?.Invoke());
	}
}
