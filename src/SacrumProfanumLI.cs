/*
 * Drives one two-faced slab that carries a red and a blue ability. It turns to 180° around Y to
 * show the blue face and to 0° to show the red one. It also fills in each face's effect text,
 * target arrows, charge pips, tooltip and chain effect. Setup stores the pair and starts
 * SetupCoroutine, which can dissolve the slab and bring it back once for a broken body part.
 * Pointer and gamepad selection both go through OnPointerEnter and OnPointerExit, which read the
 * selected double card from the shared BattleData and call back into the SacrumProfanumActionPanel
 * singleton. Awake must run before the pools, tooltips or material copies are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Abilities;
using CoreGame.BodyParts;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SacrumProfanumLI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IStelaSelectable, ISelectHandler, IDeselectHandler, ISubmitHandler
{
    public Transform GamepadTargetPos;
    
    [SerializeField]
    private GameObject _slab;

    [SerializeField]
    private TextMeshProUGUI _blueEffectsText;

    [SerializeField]
    private TextMeshProUGUI _redEffectsText;

    [SerializeField]
    private TextMeshProUGUI _redEffectsChargesText;

    [SerializeField]
    private TextMeshProUGUI _blueEffectsHChargesText;

    [SerializeField]
    private Image _bodyPartImageBlue;

    [SerializeField]
    private Image _bodyPartImageRed;

    [SerializeField]
    private Color _blueOutline;

    [SerializeField]
    private Color _redOutline;

    [SerializeField]
    private Material _dissolveMat;

    [SerializeField]
    private Material _grayotMat;

    [SerializeField]
    private Material _baseMat;

    [SerializeField]
    private float _dissolveSpeed;

    [SerializeField]
    private GameObject _redEnemyArrow;

    [SerializeField]
    private GameObject _redPlayerArrow;

    [SerializeField]
    private GameObject _blueEnemyArrow;

    [SerializeField]
    private GameObject _bluePlayerArrow;

    [SerializeField]
    private SkillTooltip _redTooltip;

    [SerializeField]
    private Transform _redTooltipContainer;

    [SerializeField]
    private Transform _redCardTooltipContainer;

    [SerializeField]
    private SkillTooltip _blueTooltip;

    [SerializeField]
    private Transform _blueCardTooltipContainer;

    [SerializeField]
    private Transform _blueTooltipContainer;
    
    [SerializeField]
    private Animator _chainVfxLeft;

    [SerializeField]
    private Animator _chainVfxRight;

    [SerializeField]
    private GameObject _redSwitchVFX;

    [SerializeField]
    private GameObject _blueSwitchVFX;

    [SerializeField]
    private int _slabIndexPosition;

    /// <summary>
    /// Set by Setup to the ability that was facing the viewer before the new pair replaced it.
    /// </summary>
    private CoreGame.Data.Ability.Ability PreviousAbility;

    /// <summary>
    /// Pips shown for each side, in display order. RefreshAbilityCharges rebuilds them, and
    /// StartBlinkPotentialCharges picks one by index.
    /// </summary>
    private List<TCListItem> _redCharges = new List<TCListItem>();
    private List<TCListItem> _blueCharges = new List<TCListItem>();

    /// <summary>
    /// Awake replaces this with a pool built from the prefab and parent below, so any inspector
    /// value here is overwritten.
    /// </summary>
    [SerializeField]
    private ObjectPool<TCListItem> _chargesRedPool;

    [SerializeField]
    private ObjectPool<TCListItem> _chargesBluePool;

    [SerializeField]
    private TCListItem _redChargesPref;
    [SerializeField]
    private TCListItem _blueChargesPref;
    [SerializeField]
    private Transform _redChargesTransform;
    [SerializeField]
    private Transform _blueChargesTransform;

    [SerializeField]
    private GameObject _blueReactionIndicator;
    [SerializeField]
    private GameObject _redReactionIndicator;

    /// <summary>
    /// Copies made in Awake, so writing "_fade" on the dissolve material changes only this slab and
    /// not every slab that shares the asset.
    /// </summary>
    private Material _dissolveMatInstance;
    private Material _baseMatInstance;
    private Material _grayoutMatInstance;
    private float _fade;

    /// <summary>
    /// Fade-in, hold and fade-out times used by AnimationCoroutine; ShowSlabCoroutine waits for
    /// their sum (0.13 + 0.25 + 0.62 = 1.0 s) before it shows the slab.
    /// </summary>
    private float anim01 = 0.13f;
    private float anim1 = 0.25f;
    private float anim10 = 0.62f;

    private CoreGame.Data.Ability.Ability _redAbility;
    public CoreGame.Data.Ability.Ability RedAbility { get => _redAbility; private set => _redAbility = value; }
    private CoreGame.Data.Ability.Ability _blueAbility;
    public CoreGame.Data.Ability.Ability BlueAbility { get => _blueAbility; private set => _blueAbility = value; }
    /// <summary>
    /// True while the blue face is shown. It decides SelectAbility and the rotation target.
    /// </summary>
    private bool _blueSideOn;
    /// <summary>
    /// Holds the inverse of _blueSideOn from before PeekStele, so UnpeekStele can put it back.
    /// Example: red showing, peek sets this to true and shows blue; unpeek sets _blueSideOn to
    /// !true = false.
    /// </summary>
    private bool _peekIsBlueSide;
    private BattleData _battleData => GameData.Current.BattleData;
    private BodyPart _bodyPart;
    /// <summary>
    /// Becomes true after the broken-part dissolve and reappear has run, so later Setup calls skip
    /// it.
    /// </summary>
    private bool _isBodyPartSlabAnimPlayed;

    /// <summary>
    /// GetComponentsInChildren without includeInactive, so this holds only the Images active when
    /// Awake ran.
    /// </summary>
    private Image[] _images;
    
    /// <summary>
    /// The ability on the face now shown, so it flips during a peek. Any code that checks mana type
    /// reads this.
    /// </summary>
    public Ability SelectAbility
    {
        get
        {
            return _blueSideOn ? BlueAbility : RedAbility;
        }
    }

    public int SlabIndexPosition => _slabIndexPosition;

    /// <summary>
    /// Read from the panel singleton on each rotation, so that panel must exist whenever
    /// RotateStele runs.
    /// </summary>
    private float _rotationAnimationDuration => SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SlabRotationAnimation;

    public Action<SacrumProfanumLI> OnClicked;
    public Action<SacrumProfanumLI> OnSubmitted;
    public Action<SacrumProfanumLI> OnSelected;
    Transform IStelaSelectable.GamepadTarget => GamepadTargetPos;

    private void Awake()
    {
        _dissolveMatInstance = Instantiate(_dissolveMat);
        _baseMatInstance = Instantiate(_baseMat);
        _grayoutMatInstance = Instantiate(_grayotMat);
        _isBodyPartSlabAnimPlayed = false;
        _images = GetComponentsInChildren<Image>();
        
        _redTooltip.Initialize(_redTooltipContainer);
        _blueTooltip.Initialize(_blueTooltipContainer);

        _chargesBluePool = new ObjectPool<TCListItem>(_blueChargesPref, _blueChargesTransform);
        _chargesRedPool = new ObjectPool<TCListItem>(_redChargesPref, _redChargesTransform);
    }

    private bool _isInteractable;
    public void ChangeState(bool canBeUsed)
    {
        _isInteractable = canBeUsed;
    }

    /// <summary>
    /// Sets the side's counter text to charges, then rebuilds SlabCharges pips from the pool. The
    /// first SlabCharges - charges pips are filled. Any mana type other than Red is handled as
    /// blue. The side's ability must already be set by Setup.
    /// </summary>
    public void RefreshAbilityCharges(int charges, global::CoreGame.Data.Ability.AbilityManaType abilityManaType)
    {
        switch (abilityManaType)
        {
            case global::CoreGame.Data.Ability.AbilityManaType.Red:
                // Returns every pip to the pool and clears the list before rebuilding, so repeated
                // calls don't stack extra pips.
                _chargesRedPool.DisableAll();
                _redEffectsChargesText.text = charges.ToString();
                _redCharges.Clear();
                break;
            case global::CoreGame.Data.Ability.AbilityManaType.Blue:
            default:
                _chargesBluePool.DisableAll();
                _blueEffectsHChargesText.text = charges.ToString();
                _blueCharges.Clear();
                break;
        }

        int maxCharges = 0;
        switch (abilityManaType)
        {
            case global::CoreGame.Data.Ability.AbilityManaType.Red:
                maxCharges = _redAbility.SlabCharges;
                break;
            case global::CoreGame.Data.Ability.AbilityManaType.Blue:
            default:
                maxCharges = _blueAbility.SlabCharges;
                break;
        }

        switch (abilityManaType)
        {
            case global::CoreGame.Data.Ability.AbilityManaType.Red:
                for (int i = 0; i < maxCharges; i++)
                {
                    var item = _chargesRedPool.GetPooledObject();
                    item.gameObject.SetActive(true);
                    // Example: SlabCharges 3 and charges 1 gives 3 - 1 = 2, so pips 0 and 1 are
                    // filled and pip 2 is empty. If charges is greater than SlabCharges, none are
                    // filled.
                    if (i < maxCharges - charges)
                        item.ShowFill();
                    else
                        item.HideFill();
                    _redCharges.Add(item);
                }
                break;
            case global::CoreGame.Data.Ability.AbilityManaType.Blue:
            default:
                for (int i = 0; i < maxCharges; i++)
                {
                    var item = _chargesBluePool.GetPooledObject();
                    item.gameObject.SetActive(true);
                    if (i < maxCharges - charges)
                        item.ShowFill();
                    else
                        item.HideFill();
                    _blueCharges.Add(item);
                }
                break;
        }
    }

    public void ShowReactionIndicator()
    {
        if (SelectAbility.AbilityManaType == global::CoreGame.Data.Ability.AbilityManaType.Red)
        {
            _redReactionIndicator.gameObject.SetActive(true);
        }
        else
        {
            _blueReactionIndicator.gameObject.SetActive(true);
        }
    }
    
    public void HideReactionIndicator()
    {
        _redReactionIndicator.gameObject.SetActive(false);
        _blueReactionIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Blinks the pip at index SlabCharges - current charges, which is the first empty pip under
    /// RefreshAbilityCharges' layout. Example: max 3, current 2 gives index 1. Returns early when
    /// no single card is selected.
    /// </summary>
    public void StartBlinkPotentialCharges()
    {
        if (_battleData.SelectedCard == null) return;
        var maxCharges = SelectAbility.SlabCharges;
        var currCharges = _battleData.SacrumProfanumData.GetAbilityCHarges(SlabIndexPosition, SelectAbility.AbilityManaType);
        int potentialCharge = maxCharges - currCharges;
        switch (SelectAbility.AbilityManaType)
        {
            case CoreGame.Data.Ability.AbilityManaType.Red:
                if (_redCharges.Count > 0)
                    _redCharges[potentialCharge].StartBlink();
                break;
            case CoreGame.Data.Ability.AbilityManaType.Blue:
            default:
                if (_blueCharges.Count > 0)
                    _blueCharges[potentialCharge].StartBlink();
                break;
        }
    }

    public void StopBlink()
    {
        foreach (var item in _redCharges)
        {
            item.StopBlink();
        }

        foreach (var item in _blueCharges)
        {
            item.StopBlink();
        }
    }

    /// <summary>
    /// Shows the switch effect for the facing side, swaps in newAbility's short text after about
    /// 0.3 s, then hides the effect 0.4 s later. The text goes to whichever side SelectAbility
    /// names when the swap happens.
    /// </summary>
    public IEnumerator SwitchVFx(CoreGame.Data.Ability.Ability newAbility)
    {
        GameObject vfx;
        if (SelectAbility.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Blue)
        {
            vfx = _blueSwitchVFX;
        }
        else
        {
            vfx = _redSwitchVFX;
        }
        vfx.SetActive(true);

        bool finished = false;
        float t = 0;
        // This loop yields once per frame. The text changes once at least 0.3 seconds have passed.
        while (!finished)
        {
            t += Time.deltaTime;
            if (t > 0.3)
            {
                finished = true;
                string description = newAbility.GetBaseInfoShortVersion(_battleData.CurrentEnemy, newAbility.PossibleTarget);

                if (SelectAbility.AbilityManaType == global::CoreGame.Data.Ability.AbilityManaType.Red)
                {
                    _redEffectsText.text = description;
                }
                else
                {
                    _blueEffectsText.text = description;
                }
            }
            yield return null;
        }

        yield return new WaitForSeconds(0.4f);
        vfx.SetActive(false);
        yield break;
    }

    /// <summary>
    /// Subscribes only if the input manager exists. OnDisable removes the same handler, so handlers
    /// don't pile up over repeated enable cycles.
    /// </summary>
    private void OnEnable()
    {
        if (SingletonMonoBehaviour<MapInputManager>.IsInstantiated)
        {
            SingletonMonoBehaviour<MapInputManager>.Instance.OnTooltipModeStateChanged += OnTooltipModeStateChanged;
        }
    }

    private void OnDisable()
    {
        if (SingletonMonoBehaviour<MapInputManager>.IsInstantiated)
        {
            SingletonMonoBehaviour<MapInputManager>.Instance.OnTooltipModeStateChanged -= OnTooltipModeStateChanged;
        }
    }
    
    /// <summary>
    /// Stores the pair and side, turns off all per-side decorations, and starts the coroutine that
    /// turns back on the ones that apply. The chain effect is set right away from the facing
    /// ability.
    /// </summary>
    public void Setup(CoreGame.Data.Ability.Ability redAbility, CoreGame.Data.Ability.Ability blueAbility, bool blueSideOn, BodyPart bodyPart)
    {
        if (SelectAbility != null)
        {
            PreviousAbility = SelectAbility;
        }
        
        RedAbility = redAbility;
        BlueAbility = blueAbility;
        _blueSideOn = blueSideOn;
        
        // SetupRedAbility and SetupBlueAbility each turn on just one arrow. Without this reset,
        // arrows from the previous pair would stay visible.
        _redEnemyArrow.SetActive(false);
        _redPlayerArrow.SetActive(false);
        _blueEnemyArrow.SetActive(false);
        _bluePlayerArrow.SetActive(false);
        _bodyPartImageBlue.gameObject.SetActive(false);
        _bodyPartImageRed.gameObject.SetActive(false);
        _redTooltip.Hide();
        _blueTooltip.Hide();

        // Unity can't start a coroutine on an inactive object, so an inactive slab skips the
        // body-part and text setup here.
        if (gameObject.activeSelf)
        {
            StartCoroutine(SetupCoroutine(bodyPart));
        }

        // Only the first Chain effect counts. Its Slab side chooses the left or right chain
        // animator, and both are hidden when there is none.
        var chainEffect = SelectAbility.Effects.Where(x => x.EffectType == InstantEffectType.Chain).FirstOrDefault();

        if (chainEffect == null)
        {
            _chainVfxLeft.gameObject.SetActive(false);
            _chainVfxRight.gameObject.SetActive(false);
            return;
        }
        if (((ChainCardEffect)chainEffect).Slab == Assets.Scripts.CoreGame.Enumerations.Side.Left)
        {
            _chainVfxLeft.gameObject.SetActive(true);
            _chainVfxRight.gameObject.SetActive(false);
        }
        else
        {
            _chainVfxLeft.gameObject.SetActive(false);
            _chainVfxRight.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fires the "activated" trigger on the chain animator for the side named by the facing
    /// ability's chain effect. Does nothing without one.
    /// </summary>
    public void PlayChainHitAnimation()
    {
        var chainEffect = SelectAbility.Effects.Where(x => x.EffectType == InstantEffectType.Chain).FirstOrDefault();
        if(chainEffect == null)
        {
            return;
        }
        if (((ChainCardEffect)chainEffect).Slab == Assets.Scripts.CoreGame.Enumerations.Side.Left)
        {
            _chainVfxLeft.SetTrigger("activated");
        }
        else
        {
            _chainVfxRight.SetTrigger("activated");
        }
    }

    public void PeekStele()
    {
        _peekIsBlueSide = !_blueSideOn;

        _blueSideOn = !_blueSideOn;
        RotateStele(_blueSideOn);
    }

    public void UnpeekStele()
    {
        _blueSideOn = !_peekIsBlueSide;
        RotateStele(_blueSideOn);
    }

    /// <summary>
    /// Leaving tooltip mode shrinks the slab back to 0.8 and hides both tooltips.
    /// </summary>
    private void OnTooltipModeStateChanged()
    {
        if (!MapInputManager.IsTooltipModeOn)
        {
            UnhighlightStele();
        }
    }

    /// <summary>
    /// A broken body part dissolves the slab once, before the abilities are rebuilt. The slab
    /// reappears when the facing ability matches _blueSideOn. _isBodyPartSlabAnimPlayed
    /// then blocks any repeat.
    /// </summary>
    private IEnumerator SetupCoroutine(BodyPart bodyPart)
    {
        _bodyPart = bodyPart;
        // Both icons show whenever a body part is given, even if no sprite is found below for its
        // icon id.
        _bodyPartImageBlue.gameObject.SetActive(_bodyPart != null);
        _bodyPartImageRed.gameObject.SetActive(_bodyPart != null);

        if (_bodyPart != null)
        {
            var bodyPartSprite = Visuals.Icons.AbilityIconsDatabase.GetIcon(_bodyPart.IconId);

            if (bodyPartSprite != null)
            {
                _bodyPartImageBlue.gameObject.SetActive(true);
                _bodyPartImageRed.gameObject.SetActive(true);
                _bodyPartImageBlue.sprite = bodyPartSprite;
                _bodyPartImageRed.sprite = bodyPartSprite;
            }
            
            if(_bodyPart.IsBroken() && !_isBodyPartSlabAnimPlayed)
            { 
                // Waits for the full dissolve, so abilities, text and rotation are only rebuilt
                // once the slab is hidden.
                yield return HideSlabCoroutine();
            }
        }

        // Plays the "Animation" trigger on an Animator on this object, if one is attached.
        var bodyPartAnimator = GetComponent<Animator>();
        if (bodyPartAnimator != null)
        {
            bodyPartAnimator.SetTrigger("Animation");
        }
        
        SetupRedAbility();
        SetupBlueAbility();

        RotateStele(_blueSideOn);

        // SelectAbility comes from _blueSideOn, so one of the first two clauses holds on either
        // side. The slab comes back whenever the part is broken and the flag is still false, which
        // is the same case that hid it above.
        if ((SelectAbility == _redAbility && !_blueSideOn || SelectAbility == _blueAbility && _blueSideOn) && _bodyPart != null && _bodyPart.IsBroken() && !_isBodyPartSlabAnimPlayed)
        {
            yield return ShowSlabCoroutine();
            _isBodyPartSlabAnimPlayed = true;
        }
    }

    /// <summary>
    /// Possible targets are looked up by ability id, nulls are dropped, and the characters are
    /// passed in so the short text can reflect real targets. The arrow test reads the facing
    /// ability's target first, then this side's.
    /// </summary>
    private void SetupRedAbility()
    {
        var abilityTargets = AbilityHelper.GetPossibleTargets(RedAbility.Id).Where(abilityTarget => abilityTarget != null).Select(abilityTarget => abilityTarget.Character);
        var effectsText = RedAbility.GetBaseInfoShortVersion(_battleData.CurrentEnemy, RedAbility.PossibleTarget, abilityTargets);
        _redEffectsText.text = effectsText;

        if (SelectAbility.PossibleTarget == TargetType.Enemy || RedAbility.PossibleTarget == TargetType.Enemy_group)
        {
            _redPlayerArrow.SetActive(true);
        }
        else
        {
            _redEnemyArrow.SetActive(true);
        }
    }

    private void SetupBlueAbility()
    {
        var abilityTargets = AbilityHelper.GetPossibleTargets(BlueAbility.Id).Where(abilityTarget => abilityTarget != null).Select(abilityTarget => abilityTarget.Character);
        var effectsText = BlueAbility.GetBaseInfoShortVersion(_battleData.CurrentEnemy, BlueAbility.PossibleTarget, abilityTargets);
        _blueEffectsText.text = effectsText;

        if (SelectAbility.PossibleTarget == TargetType.Enemy || BlueAbility.PossibleTarget == TargetType.Enemy_group)
        {
            _bluePlayerArrow.SetActive(true);
        }
        else
        {
            _blueEnemyArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Zero duration, so the turn is instant. yOffset is added on both sides; for example, blue
    /// with yOffset 10 gives 190°.
    /// </summary>
    public void RotateImmidiate(bool rotateToTheBlueSide, float yOffset)
    {
        Vector3 rotation = rotateToTheBlueSide ? new Vector3(0, +180+yOffset, 0) : new Vector3(0, 0+yOffset, 0);
        transform.DORotate(rotation, 0, RotateMode.Fast);
    }

    /// <summary>
    /// RotateMode.Fast lets the tween take the shortest path to the target angle over the panel's
    /// rotation duration.
    /// </summary>
    public void RotateStele(bool rotateToTheBlueSide)
    {
        Vector3 rotation = rotateToTheBlueSide ? new Vector3(0, +180, 0) : new Vector3(0, 0, 0);
        transform.DORotate(rotation, _rotationAnimationDuration, RotateMode.Fast);
    }

    public void GrayoutSlab()
    {
        _slab.GetComponent<Renderer>().material = _grayoutMatInstance;
    }

    /// <summary>
    /// Puts the per-instance base material back and clears the outline alpha.
    /// </summary>
    public void ResetSlabVisuals()
    {
        _slab.GetComponent<Renderer>().material = _baseMatInstance;
        HideOutline();
    }
    
    /// <summary>
    /// Moves "_fade" from 1.5 to 0 over about 1/_dissolveSpeed seconds; for example, speed 2 takes
    /// about 0.5 s. The Images share the dissolve material during the fade, then lose their
    /// material and are turned off along with the slab.
    /// </summary>
    private IEnumerator HideSlabCoroutine()
    {
        float t = 0f;
        _slab.GetComponent<Renderer>().material = _dissolveMatInstance;
        if (_images != null && _images.Length > 0)
        {
            foreach (var image in _images)
                image.material = _dissolveMatInstance;
        }
        while (t < 1)
        {
            // Lerp runs before t is advanced, so the last value written is just above 0, not
            // exactly 0.
            _fade = Mathf.Lerp(1.5f, 0f, t);
            t += Time.deltaTime * _dissolveSpeed;
            _dissolveMatInstance.SetFloat("_fade", _fade);
            yield return null;
        }
        if (_images != null && _images.Length > 0)
        {
            foreach (var image in _images)
            {
                image.material = null;
                image.gameObject.SetActive(false);
            }
        }
        _slab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Mirrors HideSlabCoroutine. It waits 1.0 s, turns the slab and Images back on at "_fade" 0,
    /// and raises it to 1.5. Then the Images' material is cleared so they use the default UI
    /// material again.
    /// </summary>
    private IEnumerator ShowSlabCoroutine()
    {
        yield return new WaitForSeconds(anim10 + anim1 + anim01);
        _slab.gameObject.SetActive(true);
        float t = 0f;
        _slab.GetComponent<Renderer>().material = _dissolveMatInstance;
        _dissolveMatInstance.SetFloat("_fade", 0f);
        if (_images != null && _images.Length > 0)
        {
            foreach (var image in _images)
            {
                image.gameObject.SetActive(true);
                image.material = _dissolveMatInstance;
            }
        }
        while (t < 1)
        {
            _fade = Mathf.Lerp(0f, 1.5f, t);
            t += Time.deltaTime * _dissolveSpeed;
            _dissolveMatInstance.SetFloat("_fade", _fade);
            yield return null;
        }
        if (_images != null && _images.Length > 0)
        {
            foreach (var image in _images)
                image.material = null;
        }
    }

    /// <summary>
    /// Sets the outline to the facing side's color at alpha 0, fades in over 0.13 s, holds for 0.25
    /// s, and fades out over 0.62 s. Stops at once if no Outlinable child exists.
    /// </summary>
    public IEnumerator AnimationCoroutine()
    {
        var outline = gameObject.GetComponentInChildren<EPOOutline.Outlinable>();
        if (outline == null)
            yield break;
        switch (SelectAbility.AbilityManaType)
        {
            case AbilityManaType.Blue:
                outline.OutlineParameters.Color = new Color(_blueOutline.r, _blueOutline.g, _blueOutline.b, 0);
                break;
            default:
            case AbilityManaType.Red:
                outline.OutlineParameters.Color = new Color(_redOutline.r, _redOutline.g, _redOutline.b, 0);
                break;
        }
        yield return FadeTo(1f, anim01);
        yield return new WaitForSeconds(anim1);
        yield return FadeTo(0f, anim10);
    }


    /// <summary>
    /// Moves alpha from its current value toward aValue as t goes up by deltaTime/aTime each frame.
    /// The loop ends before t reaches 1, so the last alpha is close to aValue but not exact.
    /// Example: 0.13 s at 60 fps is about 8 frames.
    /// </summary>
    private IEnumerator FadeTo(float aValue, float aTime)
    {
        var outline = gameObject.GetComponentInChildren<EPOOutline.Outlinable>();
        float alpha = outline.OutlineParameters.Color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(outline.OutlineParameters.Color.r, outline.OutlineParameters.Color.g, outline.OutlineParameters.Color.b, Mathf.Lerp(alpha, aValue, t));
            outline.OutlineParameters.Color = newColor;
            yield return null;
        }
    }

    /// <summary>
    /// Sets the facing side's color, then alpha 1, so the outline ends opaque in that color. Unlike
    /// AnimationCoroutine, this doesn't check whether an Outlinable exists.
    /// </summary>
    public void ShowOutline()
    {
        var outline = gameObject.GetComponentInChildren<EPOOutline.Outlinable>();
        switch (SelectAbility.AbilityManaType)
        {
            case AbilityManaType.Blue:
                outline.OutlineParameters.Color = new Color(_blueOutline.r, _blueOutline.g, _blueOutline.b, 0);
                break;
            default:
            case AbilityManaType.Red:
                outline.OutlineParameters.Color = new Color(_redOutline.r, _redOutline.g, _redOutline.b, 0);
                break;
        }
        Color newColor = new Color(outline.OutlineParameters.Color.r, outline.OutlineParameters.Color.g, outline.OutlineParameters.Color.b, 1);
        outline.OutlineParameters.Color = newColor;
    }

    /// <summary>
    /// Keeps the current RGB and sets alpha to 0, so a later fade starts from the same hue.
    /// </summary>
    public void HideOutline()
    {
        var outline = gameObject.GetComponentInChildren<EPOOutline.Outlinable>();
        Color newColor = new Color(outline.OutlineParameters.Color.r, outline.OutlineParameters.Color.g, outline.OutlineParameters.Color.b, 0);
        outline.OutlineParameters.Color = newColor;
    }

    /// <summary>
    /// Shows only the tooltip for the face now shown, placing card details in that side's card
    /// container.
    /// </summary>
    private void ShowTooltip()
    {
        if (SelectAbility == null)
        {
            return;
        }
        
        if (SelectAbility.AbilityManaType == global::CoreGame.Data.Ability.AbilityManaType.Red)
        {
            _redTooltip.Show(SelectAbility, _redTooltipContainer, _battleData.CurrentEnemy, cardTooltipContainer: _redCardTooltipContainer, targetType: SelectAbility.PossibleTarget);
        }
        else
        {
            _blueTooltip.Show(SelectAbility, _blueTooltipContainer, _battleData.CurrentEnemy, cardTooltipContainer: _blueCardTooltipContainer, targetType: SelectAbility.PossibleTarget);
        }
    }

    private void HideTooltip()
    {
        _redTooltip.Hide();
        _blueTooltip.Hide();
    }
    
    public void Enlarge() {
        transform.DOScale(new Vector3(1,1,1),0.3f);
    }
    
    /// <summary>
    /// 0.8 is the resting size; Enlarge and UnhighlightStele tween between it and 1 over 0.3 s.
    /// </summary>
    public void ReduseSize() {
        transform.DOScale(new Vector3(0.8f,0.8f,0.8f), 0.3f);
    }

    public void UnhighlightStele()
    {
        transform.DOScale(new Vector3(0.8f,0.8f,0.8f), 0.3f);
        HideTooltip();
    }

    /// <summary>
    /// Looks up the selected double card's ability for the facing mana type. If mana is short, it
    /// shows a speech line instead (Profanum for red, Sacrum otherwise) and returns.
    /// </summary>
    public void SelectStele()
    {
        var currentAbility = AbilityDatabase.GetAbilityById(_battleData.SelectedDoubleCard.GetAbility(SelectAbility.AbilityManaType));
        if(!AbilityHelper.HasEnoughManaToBePlayed(currentAbility))
        {
            if (SelectAbility.AbilityManaType == AbilityManaType.Red)
            {
                BattleSpeechHelper.ShowPlayerSpeech(GameSettings.UiSettings.CannotPlayCardNotEnoughProfanum);
            }
            else
            {
                BattleSpeechHelper.ShowPlayerSpeech(GameSettings.UiSettings.CannotPlayCardNotEnoughSacrum);
            }
            return;
        }
        
        // OnClicked is raised only when that ability exists and its mana type matches this face.
        if (_battleData.SelectedDoubleCard != null && currentAbility != null &&
            currentAbility.AbilityManaType == SelectAbility.AbilityManaType)
        {
            OnClicked?.Invoke(this);
        }
    }

    /// <summary>
    /// Hands highlighting back to the panel for the selected double card, stops pip blinks and
    /// shrinks the slab. It then resets the selected card's visuals if no card is active. The
    /// panel's charge display and the arrow's potential-target state are always reset.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        HideTooltip();
        

        if (_battleData.SelectedDoubleCard != null)
        {
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.HighlightPlayableSlabsForDoubleCard(_battleData.SelectedDoubleCard);
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.StopBlink();
            
            ReduseSize();
        }
        if (_battleData.SelectedCard != null && _battleData.ActiveCard == null)
        {
            _battleData.SelectedCard.ResetVisuals();
        }
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.SetupAbilityCharges();
        SingletonMonoBehaviour<CardTargetingArrowBehavior>.Instance.SetArrowPotentialTargetState(false, this);
    }

    /// <summary>
    /// Previews where the selected double card's ability for this face could be placed and what
    /// charges it would cost. Enlarge, outline and card highlight happen only when mana is enough,
    /// and the arrow state follows the same check. OnSelected is always raised.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowTooltip();

        if (_battleData.SelectedDoubleCard != null)
        {
            var currentAbility = AbilityDatabase.GetAbilityById(_battleData.SelectedDoubleCard.GetAbility(SelectAbility.AbilityManaType));

            if (_battleData.SelectedCard != null)
            {
                _battleData.SelectedCard.ResetVisuals();
            }
            
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ShowPlayableSlabsForAbility(currentAbility, SlabIndexPosition);
            SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ShowPotentialAbilityCharges(currentAbility, SlabIndexPosition);

            bool canPotentialCardBePlayed = AbilityHelper.HasEnoughManaToBePlayed(currentAbility);
            if (canPotentialCardBePlayed)
            {
                Enlarge();
                ShowOutline();
                if (_battleData.SelectedCard != null && _battleData.ActiveCard == null)
                {
                    _battleData.SelectedCard.ShowOutlineForSingleAbility(currentAbility);
                }
            }

            SingletonMonoBehaviour<CardTargetingArrowBehavior>.Instance.SetArrowPotentialTargetState(canPotentialCardBePlayed, this);
            
        }
        
        OnSelected?.Invoke(this);
    }

    /// <summary>
    /// Treats gamepad submit as a click. OnSubmitted is raised even when SelectStele returned
    /// without raising OnClicked.
    /// </summary>
    public void OnSubmit(BaseEventData eventData)
    {
        SelectStele();
        OnSubmitted?.Invoke(this);
    }

    /// <summary>
    /// Maps navigation deselect and select to the pointer handlers. Passing null is harmless
    /// because neither handler reads its event data.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        OnPointerExit(null);
    }

    public void OnSelect(BaseEventData eventData)
    {
        OnPointerEnter(null);
    }
}
