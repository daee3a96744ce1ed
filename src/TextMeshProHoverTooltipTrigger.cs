using CoreGame.Data.Characters;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems ;

[RequireComponent(typeof(TextMeshProUGUI))]
// ReSharper disable once CheckNamespace
public class TextMeshProHoverTooltipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public Camera _uiCam;
	public Vector2 TooltipCursorOffset = new Vector2(0, 20);

	/// <summary>
	/// -1 means no link is under the cursor, matching what the link lookup returns on a miss.
	/// </summary>
	int _lastId = -1;
	TextMeshProUGUI _text;
	Vector2 _pos;
	/// <summary>
	/// Set by pointer enter and cleared by exit or disable; the link lookup runs every frame only
	/// while it is true.
	/// </summary>
	bool _hovering;

	#region UNITY METHODS

	private void Awake()
	{
		_text = GetComponent<TextMeshProUGUI>();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		_hovering = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		// Exit shares the disable path so hiding and resetting happen in one place.
		OnDisable();
	}

	void OnDisable()
	{
		_hovering = false;
		TooltipManager.HideTooltip();
		// Resetting the id means the next hover is treated as a change even over the same link.
		_lastId = -1;
		if (CombatLogTooltip.IsInstantiated)
		{
			CombatLogTooltip.Instance.Hide();
		}
	}

	private void Update()
	{
		if (_hovering)
		{
			// Find the intersecting link
			int linkId = TMP_TextUtilities.FindIntersectingLink(_text, Input.mousePosition, _uiCam);
			// Returning early when the link is unchanged avoids re-showing the tooltip every
			// frame.
			if (linkId == _lastId)
			{
				// No change, don't do anything
				return;
			}
            
            // Update pos
            _pos = (Vector2)Input.mousePosition + TooltipCursorOffset;

            // Store current id
            _lastId = linkId;

            // Don't hide when moving away from a link
            if (linkId != -1)
			{
				//we faithfully assume that the ID under the mouse is under our control
				//so we just cast it to a TMP_LinkInfo
				TMP_LinkInfo linkInfo = _text.textInfo.linkInfo[linkId];

                // Get link id. Split it and get the character id.
                string[] args = linkInfo.GetLinkID().Split('+');
                string msg = args[0];

                if (args.Length > 1 && args[1] != null)
                {
	                string charId = args[1];
	                Character character = GameData.Current.BattleData.GetCharacterById(charId);
	                CombatLogTooltip.Instance.Show(msg, character);
                }
			}
		}
	}
	#endregion
}
