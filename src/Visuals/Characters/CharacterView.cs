/*
 * Turns a Spine skeleton object into a clickable battle character with an outline, target and
 * aggro markers, and floating result popups. Setup must be called once after the component is
 * added, because every other member reads the fields it fills. Setup attaches the FX container and
 * the target and aggro indicators to named skeleton bones, builds body part views for enemies,
 * adds a click collider and builds a hidden outline child that redraws the skeleton mesh. The
 * Show* coroutines draw BuffPanel popups from a global pool, place them under the damage or revert
 * indicator and deactivate them after their lifetime. Clicks on the body and on enemy body parts
 * are both forwarded through AbilityTargetClicked.
 */
using System;
using System.Collections;
using CoreGame.Abilities;
using CoreGame.BodyParts;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using EventCallbacks;
using I2.Loc;
using Spine.Unity;
using Spine.Unity.Examples;
using Visuals.UI.BattleUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Hero = CoreGame.Data.Characters.Hero;

namespace Visuals.Characters
{
    public class CharacterView : MonoBehaviour
    {
        /// <summary>
        /// Raised with the character itself from OnPointerClick, or with a BodyPart from
        /// OnBodyPartClicked.
        /// </summary>
        public event Action<IAbilityTarget> AbilityTargetClicked;
        /// <summary>
        /// All of these are assigned in Setup and stay null until it runs.
        /// </summary>
        private Character                   _character;
        private SkeletonAnimation           _animation;
        private GameObject                  _fxContainer;

        private MeshRenderer                 _meshRenderer;
        private EnemyAggroIndicator          _enemyAggroIndicator;
        private GameObject                   _abilityTargetIndicator;
        private StatEffectPanel              _statEffectPanel;
        private GameObject                   _aggroIndicator;
        private Material                     _outlineMaterial;
        private GameObject                   _outlineObject;
        private HeroStatusPanel              _heroStatusPanel;
        
        /// <summary>
        /// The default parent for result popups. The caller passes this object in and it is not
        /// created here, so several views can share it.
        /// </summary>
        private GameObject                   damageIndicatorPos;
        /// <summary>
        /// Parent used only by ShowRevertIndicator.
        /// </summary>
        private GameObject                   revertIndicatorPos;

        public Character Character => _character;
        public GameObject FxContainer => _fxContainer;
        public SkeletonAnimation SkeletonAnimation => _animation;
        public MeshRenderer MeshRenderer => _meshRenderer;
        public StatEffectPanel StatEffectPanel => _statEffectPanel;

        /// <summary>
        /// The GameObject must already carry a SkeletonAnimation, and heroStatusPanel must be
        /// non-null because its StatEffectPanel is read directly. The fields are stored first
        /// because the BoneFollowers below need _animation.
        /// </summary>
        public void Setup(Character character, GameObject fxContainer, BodyPartView bodyPartPrefab, 
            GameObject abilitytTargetIndicator, HeroStatusPanel heroStatusPanel, 
            GameObject characterAggroIndicator, GameObject dmgIndicator, GameObject revertIndicator, EnemyAggroIndicator enemyAggroIndicator = null)
        {
            damageIndicatorPos = dmgIndicator;
            revertIndicatorPos = revertIndicator;
            _character              = character;
            _animation              = gameObject.GetComponent<SkeletonAnimation>();
            _fxContainer            = fxContainer;
            _abilityTargetIndicator = abilitytTargetIndicator;
            _statEffectPanel        = heroStatusPanel.StatEffectPanel;
            _heroStatusPanel        = heroStatusPanel;
            _aggroIndicator         = characterAggroIndicator;

            // Each BoneFollower moves its object with the named bone every frame, so the skeleton
            // must define FX_container, TargetContainer and AggroContainer.
            BoneFollower fxBone = fxContainer.AddComponent<BoneFollower>();
            fxBone.skeletonRenderer = _animation;
            fxBone.SetBone("FX_container");
            
            BoneFollower targetBone = _abilityTargetIndicator.AddComponent<BoneFollower>();
            targetBone.skeletonRenderer = _animation;
            targetBone.SetBone("TargetContainer");
            
            BoneFollower aggroBone = _aggroIndicator.AddComponent<BoneFollower>();
            aggroBone.skeletonRenderer = _animation;
            aggroBone.SetBone("AggroContainer");
            
            // Only enemies get body part views and keep enemyAggroIndicator. For heroes
            // _enemyAggroIndicator stays null.
            if (character is Enemy enemy)
            {
                CreateBodyParts(character as Enemy, bodyPartPrefab);
                _enemyAggroIndicator = enemyAggroIndicator;
            }

            // The collider is in local units. An offset of (0, 8) with a size of 30×20 covers x
            // from −15 to 15 and y from −2 to 18.
            BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();
            col.offset = new Vector2(0, 8);
            col.size   = new Vector2(30, 20);

            // worldPositionStays is false, so the outline starts at the parent's origin. It is
            // then moved 0.5 along its own z axis so it draws at a different depth from the
            // skeleton.
            _outlineObject = new GameObject("Outline");
            _outlineObject.transform.SetParent(transform, false);
            _outlineObject.transform.Translate(new Vector3(0, 0, 0.5f));
            _outlineObject.AddComponent<MeshFilter>();
            var renderer = _outlineObject.AddComponent<MeshRenderer>();
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            // Initialize runs before the loop below reads replacementMaterials.
            var renderExistingMesh = _outlineObject.AddComponent<RenderExistingMesh>();
            renderExistingMesh.Initialize();

            // Each slot gets its own new outline-only material in the configured outline color.
            // _outlineMaterial ends up holding the last one, or stays null when there are no
            // slots.
            for (int i = 0; i < renderExistingMesh.replacementMaterials.Length; i++)
            {
                _outlineMaterial = new Material(Shader.Find("Universal Render Pipeline/Spine/Outline/Skeleton-OutlineOnly"));
                _outlineMaterial.SetColor("_OutlineColor", GameSettings.UiSettings.CharacterOutlineColor);
                renderExistingMesh.replacementMaterials[i].replacementMaterial = _outlineMaterial;
            }

            // These run only after every slot has its replacement, so the lookup and the renderer
            // use the outline materials.
            renderExistingMesh.InitializeDict();
            renderExistingMesh.UpdateMaterials();
            
            // The outline stays off until ShowAbilityTargetIndiicator turns it on.
            _outlineObject.gameObject.SetActive(false);
            _meshRenderer = GetComponent<MeshRenderer>();
        }

        /// <summary>
        /// A null or empty BodyParts array creates nothing. Otherwise one prefab instance is made
        /// per part.
        /// </summary>
        private void CreateBodyParts(Enemy enemy, BodyPartView bodyPartPrefab)
        {
            if (enemy.BodyParts == null || enemy.BodyParts.Length == 0)
                return;
            
            foreach (var bodyPart in enemy.BodyParts)
                CreateBodyPart(bodyPart, bodyPartPrefab);
        }

        /// <summary>
        /// Each instance is given this view and the part, and its click is routed to
        /// OnBodyPartClicked.
        /// </summary>
        private void CreateBodyPart(BodyPart bodyPart, BodyPartView bodyPartPrefab)
        {
            BodyPartView view = Instantiate(bodyPartPrefab);
            view.Initialize(bodyPart, this);
            view.BodyPartClicked += OnBodyPartClicked;
        }

        /// <summary>
        /// Body part clicks are dropped unless the player's faction is acting. OnPointerClick does
        /// not apply this check to the character itself.
        /// </summary>
        private void OnBodyPartClicked(BodyPart bodyPart)
        {
            if (GameData.Current.BattleData.CurrentFaction is Faction.Player)
                AbilityTargetClicked?.Invoke(bodyPart);
        }

        /// <summary>
        /// The name must exist in the skeleton data, because the animation that FindAnimation
        /// returns is dereferenced without a check.
        /// </summary>
        public float GetAnimationDuration(string animation)
        {
            return SkeletonAnimation.skeleton.Data.FindAnimation(animation).Duration;
        }

        /// <summary>
        /// Uses track 0, so the new animation replaces the current one. On a looping animation
        /// Spine raises Complete at the end of every loop, so the callback runs each time.
        /// </summary>
        public void PlayAnimation(string animId, bool loop, Action callback = null)
        {
            if (_animation != null && !string.IsNullOrEmpty(animId))
            {
                Spine.TrackEntry entry = _animation.AnimationState.SetAnimation(0, animId, loop);
                if (callback != null)
                    entry.Complete += (trackEntry) => { callback.Invoke(); };   
            }

            // This check is outside the null check above, so the death sound plays even without a
            // skeleton or with an empty id.
            if (string.Equals(animId, "death"))
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx(Character.DeathSfx);
            }
        }

        /// <summary>
        /// The popup text is prefixed with a minus. For example, dmg 12 shows "-12" for one second,
        /// and the duration argument does not change that.
        /// </summary>
        public IEnumerator ShowPoisonDmgEffect(int dmg, float duration)
        {
            yield return ShowAbilityResultItem($"-{dmg}", GameSettings.UiSettings.StatusEffect_Poison, 1f);
        }
        
        public IEnumerator ShowBleedingDmgEffect(int dmg, float duration)
        {
            yield return ShowAbilityResultItem($"-{dmg}", GameSettings.UiSettings.StatusEffect_Bleeding, 1f);
        }
        
        public IEnumerator ShowDmgEffect(int dmg, float duration)
        {
            yield return ShowAbilityResultItem($"-{dmg}", GameSettings.UiSettings.DamagePanel, 1f);
        }
        
        /// <summary>
        /// Heal and decay numbers show without a sign, so hp 5 shows "5".
        /// </summary>
        public IEnumerator ShowHealEffect(int hp, float duration)
        {
            yield return ShowAbilityResultItem($"{hp}", GameSettings.UiSettings.DamagePanel, 1f);
        }
        
        public IEnumerator ShowDecayDmgEffect(int dmg, float duration)
        {
            yield return ShowAbilityResultItem($"{dmg}", GameSettings.UiSettings.StatusEffect_Decay, 1f);
        }
        
        public IEnumerator ShowArmorEffect(int dmg, float duration)
        {
            yield return ShowAbilityResultItem($"-{dmg}", GameSettings.UiSettings.ArmorPanel, 1f);
        }
        
        public IEnumerator ShowArmorRegenEffect(int dmg, float duration)
        {
            yield return ShowAbilityResultItem($"{dmg}", GameSettings.UiSettings.ArmorPanel, 1f);
        }
        
        /// <summary>
        /// Shows the revert panel with no text, under revertIndicatorPos for the caller's lifetime.
        /// </summary>
        public IEnumerator ShowRevertIndicator(float lifeTime)
        {
            yield return ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Revert, lifeTime, revertIndicatorPos.transform);
        }
        
        /// <summary>
        /// If the translation is missing, the text falls back to an empty string, and an empty
        /// string leaves the panel's content unset.
        /// </summary>
        public IEnumerator ShowBlockEffect(int dmg, float duration)
        {
            yield return StartCoroutine(ShowAbilityResultItem(LocalizationManager.GetTranslation("Keyword/Keyword_Blocked") ?? "", 
                GameSettings.UiSettings.BlockedDamagePanel, 1f));
        }
        
        /// <summary>
        /// UsedArmor must be non-null because its Count is read, while damages may be null. Each
        /// popup is started without waiting for it to finish, and the next one is staggered by
        /// spawnTime. For example, armor [blocked, 0, 4] and damages [crit 10, miss] show Blocked
        /// at 0, "-4" at s, the crit "-10" at 2s and Miss at 3s, and the loop ends at 4s.
        /// </summary>
        public IEnumerator ShowDmgCoroutine(System.Collections.Generic.List<DamageData> damages, System.Collections.Generic.List<DamageData> UsedArmor,  float lifeTime, float spawnTime)
        {
            if (UsedArmor.Count > 0)
            {
                foreach (var armorDmg in UsedArmor)
                {
                    if (armorDmg.IsBlocked)
                    {
                        StartCoroutine(ShowAbilityResultItem(LocalizationManager.GetTranslation("Keyword/Keyword_Blocked") ?? "", 
                            GameSettings.UiSettings.BlockedDamagePanel, lifeTime));
                        yield return new WaitForSeconds(spawnTime);
                        continue;    
                    }
                    
                    // A zero armor entry that isn't blocked shows nothing and adds no delay.
                    if (armorDmg.Damage == 0)
                        continue;

                    StartCoroutine(ShowAbilityResultItem($"-{armorDmg.Damage}", GameSettings.UiSettings.ArmorPanel, lifeTime));
                    yield return new WaitForSeconds(spawnTime);
                }
            }

            if (damages != null)
            {
                foreach (var dmgData in damages)
                {
                    if (dmgData.Missed)
                    {
                        StartCoroutine(ShowMissResult(lifeTime));
                    }
                    else if (dmgData.IsBlocked)
                    {
                        StartCoroutine(ShowAbilityResultItem(LocalizationManager.GetTranslation("Keyword/Keyword_Blocked") ?? "", 
                            GameSettings.UiSettings.BlockedDamagePanel, lifeTime));
                    }
                    else if (dmgData.Damage > 0)
                    {
                        if (dmgData.IsCrit)
                            StartCoroutine(ShowAbilityResultItem($"-{dmgData.Damage}", GameSettings.UiSettings.CriticalDamagePanel, lifeTime));
                        else
                            StartCoroutine(ShowAbilityResultItem($"-{dmgData.Damage}", GameSettings.UiSettings.DamagePanel, lifeTime));
                    }

                    // Every damage entry waits, even one that showed nothing because its damage
                    // was 0.
                    yield return new WaitForSeconds(spawnTime);
                }
            }
        }

        /// <summary>
        /// The damage sequence runs in parallel while this method waits spawnTime × (1 +
        /// DamageDatas.Count). For example, 3 entries with spawnTime 0.3 give a 1.2 s wait.
        /// UsedArmorPoints entries are not counted in that wait.
        /// </summary>
        public IEnumerator ShowAbilityResultInfo(CharacterAbilityResult result, float lifeTime, float spawnTime)
        {
            if (result.DamageDatas.Count > 0 || result.UsedArmorPoints.Count > 0)
            {
                StartCoroutine(ShowDmgCoroutine(result.DamageDatas, result.UsedArmorPoints, lifeTime, spawnTime));
                yield return new WaitForSeconds(spawnTime + (spawnTime * result.DamageDatas.Count));
            }

            // Healing and armor gain exclude each other here: if both are positive, only the
            // healing popup appears.
            if (result.AddedHpPoints > 0)
            {
                StartCoroutine(ShowAbilityResultItem($"+{result.AddedHpPoints}", GameSettings.UiSettings.DamagePanel, lifeTime));
                yield return new WaitForSeconds(spawnTime);
            } else if (result.AddedArmorPoints > 0)
            {
                StartCoroutine(ShowAbilityResultItem($"+{result.AddedArmorPoints}", GameSettings.UiSettings.ArmorPanel, lifeTime));
                yield return new WaitForSeconds(spawnTime);
            }
            

            // Each status effect gets one icon popup with no text, spaced by spawnTime. A type not
            // listed below shows nothing but still adds the spawnTime gap.
            foreach (var statusEffect in result.StatusEffects)
            {
                switch (statusEffect.Type)
                {
                    case StatusEffectType.Counter:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Counter, lifeTime));
                        break;
                    case StatusEffectType.Break:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Break, lifeTime));
                        break;
                    case StatusEffectType.Shielded:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Shielded, lifeTime));
                        break;
                    case StatusEffectType.Bleeding:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Bleeding, lifeTime));
                        break;
                    case StatusEffectType.Poison:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Poison, lifeTime));
                        break;
                    case StatusEffectType.Weak:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Weak, lifeTime));
                        break;
                    case StatusEffectType.Rage:
                        // Rage is the only case that waits for its popup's full lifetime before
                        // the spawnTime gap.
                        yield return StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Rage, lifeTime));
                        break;
                    case StatusEffectType.Precise:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Precise, lifeTime));
                        break;
                    case StatusEffectType.Blur:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Blure, lifeTime));
                        break;
                    case StatusEffectType.Taunt:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Taunt, lifeTime));
                        break;
                    case StatusEffectType.Survivalist:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Survivalist, lifeTime));
                        break;
                    case StatusEffectType.Martyr:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Martyr, lifeTime));
                        break;
                    case StatusEffectType.Desecrate:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Desacrate, lifeTime));
                        break;
                    case StatusEffectType.Profanity:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Profanity, lifeTime));
                        break;
                    case StatusEffectType.Rust:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Rust, lifeTime));
                        break;
                    case StatusEffectType.Protection:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Protection, lifeTime));
                        break;
                    case StatusEffectType.Brutality:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Fanatic, lifeTime));
                        break;
                    case StatusEffectType.Panic:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Panic, lifeTime));
                        break;
                    case StatusEffectType.Intimidation:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Intimidation, lifeTime));
                        break;
                    case StatusEffectType.Encircle:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Encircle, lifeTime));
                        break;
                    case StatusEffectType.Decay:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Decay, lifeTime));
                        break;
                    case StatusEffectType.Corossion:
                        StartCoroutine(ShowAbilityResultItem(null, GameSettings.UiSettings.StatusEffect_Corrosion, lifeTime));
                        break;
                }
                
                yield return new WaitForSeconds(spawnTime);
            }
        }

        public IEnumerator ShowMissResult(float lifeTime)
        {
            yield return ShowAbilityResultItem(LocalizationManager.GetTranslation("Keyword/Keyword_Miss") ?? "",
                GameSettings.UiSettings.MissAttackPanel, lifeTime);
        }
        
        /// <summary>
        /// A null prefab shows nothing. A null or empty item leaves the panel's content untouched,
        /// which is how the status icons show without text.
        /// </summary>
        private IEnumerator ShowAbilityResultItem(string item, BuffPanel panelPrefab, float lifeTime, Transform parent = null)
        {
            if (panelPrefab == null)
                yield break;
            
            BuffPanel panelInstance = GlobalObjectPool.GetPooledObject(panelPrefab);
            if (!string.IsNullOrEmpty(item))
                panelInstance.SetContent(item);

            if (parent == null)
                parent = damageIndicatorPos.transform;

            // SetParent keeps the world position by default, so localPosition is zeroed afterwards
            // to put the popup exactly on the anchor.
            panelInstance.transform.SetParent(parent);
            panelInstance.transform.localPosition = new Vector3(0,0,0);
            panelInstance.gameObject.SetActive(true);
            
            yield return new WaitForSeconds(lifeTime);
            // The panel is deactivated after its lifetime, not destroyed.
            panelInstance.gameObject.SetActive(false);
            
            yield return null;
        }

        /// <summary>
        /// Refreshes both the stat effect panel and the status panel that Setup received.
        /// </summary>
        public void RefreshStatEffectsPanel()
        {
            _statEffectPanel.RefreshPanel();
            _heroStatusPanel.UpdateStats();
        }

        public void HideStatEffectPanel()
        {
            _statEffectPanel.gameObject.SetActive(false);
            TooltipManager.HideTooltip();
        }

        /// <summary>
        /// The target marker and the outline are always switched together, here and in
        /// HideAbilitytargetIndicator.
        /// </summary>
        public void ShowAbilityTargetIndiicator()
        {
            _abilityTargetIndicator.SetActive(true);
            _outlineObject.SetActive(true);
        }

        /// <summary>
        /// For enemies this also turns off the target indicator on every body part.
        /// </summary>
        public void HideAbilitytargetIndicator()
        {
            _abilityTargetIndicator.SetActive(false);
            _outlineObject.SetActive(false);

            if (_character is Enemy enemy)
            {
                foreach (BodyPart bodyPart in enemy.BodyParts)
                {
                    bodyPart.SetTargetIndicatorActive(false);
                }
            }
        }

        public void ShowCharacterAggroIndicator()
        {
            _aggroIndicator.SetActive(true);
        }

        public void HideCharacterAggroIndicator()
        {
            _aggroIndicator.SetActive(false);
        }

        /// <summary>
        /// Only left clicks count. During the player's turn a click on a hero with hp above 0 also
        /// raises a global CharacterClickedEventInfo. AbilityTargetClicked fires on every left
        /// click, whatever the faction.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            
            if (GameData.Current.BattleData.CurrentFaction == Faction.Player)
            {
                if (_character is Hero && Character.CurrentHp > 0)
                {
                    EventCallbacks.EventSystem.RaiseEvent(new CharacterClickedEventInfo() { ClickedCharacter = this.Character });
                }
            }

            AbilityTargetClicked?.Invoke(_character);
        }
    }
}
