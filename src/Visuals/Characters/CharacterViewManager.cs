/*
 * Spawns the battle's characters as Spine skeletons under configured spawn points and attaches a
 * CharacterView to each, handing it the scene's prefabs and indicator objects through Setup.
 * Spawning is written as coroutines because each skin is loaded and waited for before its skeleton
 * is built. Each new character is recorded in a dictionary and gets its View set. The refresh and
 * indicator methods then reach the views through the current BattleData's Hero and CurrentEnemy.
 * Every view's AbilityTargetClicked is relayed through this singleton's own event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using CoreGame.Data.Game.Tactic;
using CoreGame.Data.Skin;
using I2.Loc;
using Spine.Unity;
using Visuals.UI.BattleUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Visuals.Characters
{
    public class CharacterViewManager : SingletonMonoBehaviour<CharacterViewManager>
    {
        #region Inspector Variables

        /// <summary>
        /// Only index 0 of each spawn point list and of the hero widget array is used when
        /// spawning.
        /// </summary>
        [SerializeField]
        private List<Transform>   _heroSpawnPoints;

        [SerializeField] 
        private HeroWidget[] _heroWidgets;
        
        [SerializeField]
        private List<Transform>   _enemySpawnPoints;

        [SerializeField] 
        private EnemyAggroIndicator _enemyAggroIndicator;

        [SerializeField] 
        private BodyPartView _bodyPartViewPref;

        /// <summary>
        /// Instantiated per character as a hidden target marker.
        /// </summary>
        [SerializeField] 
        private GameObject _abilityTargetIndicator;

        [SerializeField] 
        private HeroStatusPanel _heroStatusPanel;

        /// <summary>
        /// Instantiated per character by CreateCharacterAggroIndicator.
        /// </summary>
        [SerializeField] 
        private GameObject _characterAggroIndicator;

        [SerializeField] 
        private Transform _heroStatusPanelsContainer;

        /// <summary>
        /// Both damage indicators are passed to views as they are, not instantiated, so every hero
        /// shares one popup anchor and every enemy shares the other.
        /// </summary>
        [SerializeField] 
        private GameObject _heroDmgIndicator;

        [SerializeField] 
        private GameObject _enemyDmgIndicator;

        [SerializeField]
        private GameObject _revertIndicator;
        #endregion
        
        /// <summary>
        /// The dictionary and the list are filled together, only the first time a character is
        /// spawned.
        /// </summary>
        private Dictionary<Character, CharacterView> _characterViewDictionary = new Dictionary<Character, CharacterView>();
        private List<Character> _characters = new List<Character>();
        public event Action<IAbilityTarget> AbilityTargetClicked;
        
        /// <summary>
        /// Read anew on every access, so it always follows GameData.Current.
        /// </summary>
        private BattleData _data => GameData.Current.BattleData;

        #region Functions

        /// <summary>
        /// Returns early only when both spawn lists are empty. The hero is spawned first, and the
        /// enemy waits until the hero's skin has loaded.
        /// </summary>
        public IEnumerator InstantiateAllCharacters()
        {
            BattleData data = GameData.Current.BattleData;
            if (_heroSpawnPoints.Count == 0 && _enemySpawnPoints.Count == 0)
                yield break;

            yield return SpawnHero(data.Hero, _heroSpawnPoints[0], _heroWidgets[0]);
            yield return SpawnCharacter(data.CurrentEnemy, _enemySpawnPoints[0]);
        } 
        
        /// <summary>
        /// The widget gets its data before the skin is loaded.
        /// </summary>
        public IEnumerator SpawnHero(Hero hero, Transform parent, HeroWidget widget)
        {
            widget.SetData(hero);
            yield return SpawnCharacter(hero, parent);
        }

        public IEnumerator SpawnEnemy(Character character)
        {
            yield return SpawnCharacter(character, _enemySpawnPoints[0]);
        }

        /// <summary>
        /// parents[0] is skipped and soul i goes under parents[i + 1], so there must be at least
        /// souls.Count + 1 parents. For example, 2 souls need 3 parents and use parents[1] and
        /// parents[2]. If this condition fails, nothing is spawned.
        /// </summary>
        private IEnumerator SpawnSouls(List<String> souls, List<Transform> parents, Character character)
        {
            if (souls != null && 
                souls.Count > 0 &&
                parents !=null && 
                parents.Count >= souls.Count + 1)
            {
                int i = 0;
                while (i < souls.Count)
                {
                    string id = SoulsDatabase.GetDamnedDataHolderById(souls[i]).Skin;
                    Transform parent = parents[i + 1];
                    yield return SkinDatabase.GetSkinById(id).LoadSkin();
                    SkeletonAnimation skeletonAnimation =
                        SkeletonAnimation.NewSkeletonAnimationGameObject(SkinDatabase.GetSkinById(id).GetSkeleton, false);
                    skeletonAnimation.Initialize(false, false);
                    skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);

                    skeletonAnimation.gameObject.transform.SetParent(parent, false);

                    skeletonAnimation.gameObject.AddComponent<SoulsView>().Init(souls[i]);
                    i++;
                }
            }
        }
        
        /// <summary>
        /// The skin is loaded before the skeleton is built. The new skeleton starts a looping idle
        /// animation, and enemies also get a CameraBillboard.
        /// </summary>
        private IEnumerator SpawnCharacter(Character character, Transform parent)
        {
            yield return SkinDatabase.GetSkinById(character.SkinId).LoadSkin();
            SkeletonAnimation skeletonAnimation =
                SkeletonAnimation.NewSkeletonAnimationGameObject(SkinDatabase.GetSkinById(character.SkinId).GetSkeleton, false);
            skeletonAnimation.Initialize(false, false);
            skeletonAnimation.AnimationState.SetAnimation(0, "idle", true);

            if (character is Enemy enemy)
            {
                skeletonAnimation.gameObject.AddComponent<CameraBillboard>();
            }
            
            CharacterView cView = skeletonAnimation.gameObject.AddComponent<CharacterView>();
            
            GameObject fxContainer = new GameObject();
            fxContainer.transform.SetParent(cView.transform);
            fxContainer.name = "fxContainer";

            cView.AbilityTargetClicked += OnAbilityTargetClicked;
            
            // worldPositionStays is false, so the character sits at the spawn point's origin.
            skeletonAnimation.gameObject.transform.SetParent(parent, false);
            skeletonAnimation.gameObject.name = "Character - skin:" + character.SkinId;

            // Always passed to Setup as null.
            EnemyAggroIndicator _aggroIndicator = null;

            GameObject _abilityTarget = CreateIndicator(cView.transform, _abilityTargetIndicator);
            _abilityTarget.SetActive(false);

            // If the character is already registered, the dictionary and Character.View keep the
            // earlier view.
            if (!_characterViewDictionary.ContainsKey(character))
            {
                _characters.Add(character);
                _characterViewDictionary.Add(character, cView);
                character.View = cView;
            }
            
            GameObject _aggroInd = CreateCharacterAggroIndicator(cView.transform);

            // An Enemy gets the action panel's HeroStatusPalnel and any other character gets its
            // EnemyStatusPalnel. The panel is filled with this character before Setup reads its
            // StatEffectPanel.
            HeroStatusPanel heroStatusPanel;
            if (character is Enemy)
                heroStatusPanel = SacrumProfanumActionPanel.Instance.HeroStatusPalnel;
            else
                heroStatusPanel = SacrumProfanumActionPanel.Instance.EnemyStatusPalnel;
            
            heroStatusPanel.SetData(character);

            GameObject damageIndicator = _heroDmgIndicator;
            if (character is Enemy)
                damageIndicator = _enemyDmgIndicator;

            // Setup runs after parenting and the spawn point is activated last, so the character
            // only appears once it is fully set up.
            cView.Setup(character, fxContainer, _bodyPartViewPref, _abilityTarget, heroStatusPanel, _aggroInd, damageIndicator, _revertIndicator, _aggroIndicator);
            parent.gameObject.SetActive(true);
        }

        private void OnAbilityTargetClicked(IAbilityTarget obj)
        {
            AbilityTargetClicked?.Invoke(obj);
        }

        /// <summary>
        /// Returns a hidden, initialized copy of the enemy aggro prefab under parent.
        /// </summary>
        private EnemyAggroIndicator CreateEnemyAggroIndicator(Transform parent)
        {
            EnemyAggroIndicator indicator =
                Instantiate(_enemyAggroIndicator, parent, false);
            indicator.gameObject.SetActive(false);
            indicator.Init();
            return indicator;
        }

        private GameObject CreateIndicator(Transform parent, GameObject prefab)
        {
            GameObject indicator = Instantiate(prefab, parent, false);
            indicator.SetActive(false);
            return indicator;
        }
        
        private GameObject CreateCharacterAggroIndicator(Transform parent)
        {
            GameObject indicator = Instantiate(_characterAggroIndicator, parent, false);
            indicator.SetActive(false);
            return indicator;
        }

        /// <summary>
        /// Needs both the hero and the current enemy to have been spawned so their View is set.
        /// </summary>
        public void RefreshStatBuffPanels()
        {
            _data.Hero.View.RefreshStatEffectsPanel();
            _data.CurrentEnemy.View.RefreshStatEffectsPanel();
        }

        /// <summary>
        /// Clears the target markers first. A group-targeting action marks only the hero. Otherwise
        /// the picked target is marked, if there is one.
        /// </summary>
        public void ShowAggroIndicatorsForCurrentAiAction()
        {
            HideAbilityTargetiIndicator();
            
            AIActionQueueItem item = _data.CurrentAiAction;
            if (item.PickedAbility.PossibleTarget == TargetType.Enemy_group)
            {
                _data.Hero.View.ShowCharacterAggroIndicator();
                return;
            }

            if (item.PickedTarget != null)
            {
                item.PickedTarget.View.ShowCharacterAggroIndicator();
            }
        }

        public void HideAbilityTargetiIndicator()
        {
            _data.Hero.View.HideAbilitytargetIndicator();
            _data.CurrentEnemy.View.HideAbilitytargetIndicator();
        }
        
        public void HideAllAggroIndicators()
        {
            _data.Hero.View.HideCharacterAggroIndicator();
            _data.CurrentEnemy.View.HideCharacterAggroIndicator();
        }
        #endregion
    }
}
