/*
 * Stores the character passed to Init and shows, hides or fills a single buff text label, toggling
 * visibility through the label's GameObject.
 */
using CoreGame.Data.Characters;
using System.Text;
using I2.Loc;
using UnityEngine;
using TMPro;
using DG.Tweening;
using CoreGame.Data.Ability;
using Visuals.Characters;
using CoreGame.BodyParts;
using Spine.Unity;
using EventCallbacks;
using CoreGame.Abilities;


public class BuffPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _buffText;
    private Character _character;
    private StringBuilder _stringBuilder;

    private void Awake()
    {
        _stringBuilder = new StringBuilder();
    }

    public void Init(Character character)
    {
        _character = character;
    }
    
    public void Show()
    {
        _buffText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Replaces the whole label text without changing visibility, so a hidden label stays hidden
    /// until Show is called.
    /// </summary>
    public void SetContent(string content)
    {
        _buffText.text = content;
    }

    public void Hide()
    {
        _buffText.gameObject.SetActive(false);
    }
}
