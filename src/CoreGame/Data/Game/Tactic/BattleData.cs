/*
 * Holds the state of one battle: the hero and current enemy, the hero's card piles, the enemy AI
 * queue, turn and soulshard flags, and values captured at the start. InitializeNewBattle calls
 * Clear and then sets the participants, timing and starting values. Clear leaves the three piles
 * null, so InitPiles must run before any pile method. Cards move from the pool to the discard pile
 * and from the discard pile back to the draw pile. Fields marked NonSerialized are left out when
 * the object is serialized.
 */
using System.Collections.Generic;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using UnityEngine;
using System.Linq;
using Assets.Scripts.CoreGame.Data.Game;
using Map;

namespace CoreGame.Data.Game.Tactic
{
    [System.Serializable]
    public class BattleData
    {
        public DamageInfo DamageInfo;
        
        private Character _activeFighter;

        private bool _battleInProgress = false;
        private bool _battleFinished = false;

        public int Turn;

        public bool IsEnemyRedrawTurn = false;
        public bool IsEnemyStartAbilityTurn = false;

        public Queue<Slab> EnemyTurnActionQueue;
        public Enemy CurrentEnemy;
        public Hero Hero;
        public Character AbilityOwner;

        public int AbilityPoolSize;

        public Slab SelectedSlab;
        public SoulData SoulData = null;

        public List<AbilityData> HeroesDrawPile = null;
        public RedrawResult RedrawResult = null;
        public SoulshardTurnData SoulshardTurnData = null;

        public List<AbilityData> HeroesAbilityPool = null;
        public List<AbilityData> HeroesDiscardPile = null;
        public List<string> BlockedDamneds = null;

        public BattleType BattleType;
        public Point BattleNodeMapPoint = null; // точка, в которой был запущен данный бой

        public TurnData TurnData = null;
        public List<BanishDamnedPairs> BanishDamnedPairs = null;

        public int SpentSoulshards = 0;


        [System.NonSerialized] public string SelectedDoubleCard = null;
        public BattleTutorialData TutorialData = null;
        public Faction CurrentFaction = Faction.Player;

        [System.NonSerialized] public IAbilityTarget AbilityTarget = null;

        [System.NonSerialized]
        public List<IAbilityTarget> PotentialAbilityTargets = new List<IAbilityTarget>();

        public AIActionQueueItem CurrentAiAction;
        public EnemyBattleSpeechData EnemyBattleSpeechData = new EnemyBattleSpeechData();
        public float BattleStartTime;
        public int HeroHealthAtTheBeginning = 0;
        public int SoulshardsAtTheBeginning = 0;
        public int CardsPlayed = 0;

        [System.NonSerialized] public string LastPlayingAbility = null;
        [System.NonSerialized] public string LastPlayingDoubleCard = null;
        [System.NonSerialized] public AbilityResult LastPlayingHeroCardAbilityResult = null;
        [System.NonSerialized] public AbilityResult LastPlayingEnemyCardAbilityResult = null;

        public AbilityResult EnemyStarterAbilityResult = null;
        public CardLI SelectedCard;
        public CardLI ActiveCard;

        public SlabsData SacrumProfanumData = null;

        public List<AIActionQueueItem> AIQueue = null;
        
        /// <summary>
        /// Counts per character read by GetCharacterUsedAttackCardsCount; this class only reads and
        /// clears it, and a character never recorded gives 0.
        /// </summary>
        private Dictionary<Character, int> _characterAttackMap = new Dictionary<Character, int>();

        public bool IsHeroUsedStealthAbility = false;

        public bool BattleInProgress => _battleInProgress;
        public bool BattleFinished => _battleFinished;

        /// <summary>
        /// Seconds since InitializeNewBattle stored BattleStartTime, both taken from
        /// Time.timeSinceLevelLoad.
        /// </summary>
        public float BattleElapsedTime => Time.timeSinceLevelLoad - BattleStartTime;

        /// <summary>
        /// Static, so listeners hear changes from any BattleData instance; it also fires with null
        /// when Clear resets the fighter.
        /// </summary>
        public static event System.Action<Character> ActiveFighterChanged; 

        public void RefreshHandSize()
        {
            // Base size from settings plus the damned bonus, e.g. a HandSize of 5 and a bonus of 1
            // give 6.
            AbilityPoolSize = GetBaseHandSize() + DamnedEffectHelper.GetHandSizeBonus();
        }

        public int GetBaseHandSize() => GameSettings.MainGameSettings.HandSize;

        /// <summary>
        /// Moves the first pool entry with the given id to the discard pile; nothing happens if
        /// none matches.
        /// </summary>
        public void RemovAbilityFromAbilityPool(string abilityId, Character owner)
        {
            foreach (var abilityData in HeroesAbilityPool)
            {
                if (abilityData.Id == abilityId)
                {
                    HeroesAbilityPool.Remove(abilityData);
                    HeroesDiscardPile.Add(abilityData);
                    // Returning at once ends the foreach before it advances over the list it just
                    // changed, which would throw.
                    return;
                }
            }
        }

        /// <summary>
        /// Builds a fresh SlabsData from the current AIQueue; ResetChargesData only re-runs Setup
        /// on the existing object, so it needs this to have run since the last Clear, which sets
        /// SacrumProfanumData to null.
        /// </summary>
        public void SetupSacrumProfanumData()
        {
            SacrumProfanumData = new SlabsData();
            SacrumProfanumData.Setup(AIQueue);
        }
        
        public void ResetChargesData()
        {
            SacrumProfanumData.Setup(AIQueue);
        }

        public void InitTurnData()
        {
            TurnData = new TurnData();
            TurnData.ProfanumBonusAttackUsed = false;
        }

        public void InitTutorialData()
        {
            TutorialData = new BattleTutorialData();
            TutorialData.CurrentTutorial = PlayerProfileHelper.TutorialsData.TutorialBattlesFought;
            TutorialData.CurrentTutorialStage = 0;

            // The count of tutorial battles fought is also the tutorial index; once it reaches the
            // number of configured holders, e.g. 3 fought with 3 holders, the tutorial counts as
            // finished.
            if (PlayerProfileHelper.TutorialsData.TutorialBattlesFought >=
                GameSettings.TutorialsSettings.ConsecutiveTutorialHeroesDataHolders.Length)
            {
                TutorialData.IsTutorialFinished = true;
            }
        }

        public Character ActiveFighter
        {
            get => _activeFighter;
            set
            {
                _activeFighter = value;
                ActiveFighterChanged?.Invoke(_activeFighter);
            }
        }

        public void InitPiles()
        {
            HeroesDrawPile = new List<AbilityData>();
            HeroesAbilityPool = new List<AbilityData>();
            HeroesDiscardPile = new List<AbilityData>();
        }

        public void ClearRedrawResult()
        {
            RedrawResult = new RedrawResult();
        }

        /// <summary>
        /// Resets per-battle state: lists and helper objects are recreated, but the three card
        /// piles, SacrumProfanumData and SoulshardTurnData are set to null and must be rebuilt
        /// before use.
        /// </summary>
        public void Clear()
        {
            Hero = null;
            CurrentEnemy = null;
            // Assigning through the property raises ActiveFighterChanged with null.
            ActiveFighter = null;

            BlockedDamneds = new List<string>();
            CurrentFaction = Faction.Player;

            PotentialAbilityTargets.Clear();

            AbilityTarget = null;
            SelectedDoubleCard = null;
            _battleInProgress = false;
            _battleFinished = false;
            HeroesDrawPile = null;
            HeroesAbilityPool = null;
            HeroesDiscardPile = null;
            BattleNodeMapPoint = null;

            EnemyBattleSpeechData.Clear();

            _characterAttackMap.Clear();

            LastPlayingAbility = null;

            Turn = 0;
            CardsPlayed = 0;
            SpentSoulshards = 0;

            SoulData = new SoulData();

            BanishDamnedPairs = new List<BanishDamnedPairs>();

            AIQueue = new List<AIActionQueueItem>();

            ClearRedrawResult();

            EnemyStarterAbilityResult = null;
            SoulshardTurnData = null;

            SacrumProfanumData = null;

            EnemyTurnActionQueue = new Queue<Slab>();
            
            DamageInfo = new DamageInfo();
        }

        public void InitializeNewBattle(Hero hero, Enemy enemyData)
        {
            // Reported before Clear runs; enemyData must be non-null, since its Id is read here.
            GameData.Current.CampaignData.MapProgressData.OnFightStarted(enemyData.Id);

            Clear();

            this.Hero = hero;
            CurrentEnemy = enemyData;

            CurrentFaction = Faction.Player;
            // Raises ActiveFighterChanged again, now with the hero, after Clear raised it with
            // null.
            ActiveFighter = Hero;

            _battleInProgress = true;
            BattleType = enemyData.BattleType;
            _battleFinished = false;

            BattleStartTime = Time.timeSinceLevelLoad;

            // Snapshot of hp and soulshards at the start; nothing in this class changes them
            // afterwards.
            HeroHealthAtTheBeginning = this.Hero.CurrentHp;
            SoulshardsAtTheBeginning = GameData.Current.CampaignData.Soulshards;

            SoulshardTurnData = new SoulshardTurnData()
            {
                IsBlueAbilityApplyed = false,
                IsRedAbilityApplyed = false,
                IsSoulshardTurn = false
            };

            InitTutorialData();
        }

        
        /// <summary>
        /// Resets flags and chosen abilities in place, so SoulshardTurnData must exist:
        /// InitializeNewBattle creates it and Clear sets it to null.
        /// </summary>
        public void ClearSoulshardTurnData()
        {
            SoulshardTurnData.IsBlueAbilityApplyed = false;
            SoulshardTurnData.IsRedAbilityApplyed = false;
            SoulshardTurnData.IsSoulshardTurn = false;
            SoulshardTurnData.BlueAbility = null;
            SoulshardTurnData.RedAbility = null;
            SoulshardTurnData.DoubleCardId = null;
        }

        public void FinishBattle() => _battleFinished = true;
        /// <summary>
        /// Moves every discarded card to the end of the draw pile and empties the discard pile; no
        /// shuffling happens here.
        /// </summary>
        public void ClearDiscardPile()
        {
            HeroesDrawPile.AddRange(HeroesDiscardPile);
            HeroesDiscardPile.Clear();
        }
        
        /// <summary>
        /// Looks only in the discard pile and removes the first card matching both id and owner; if
        /// none matches, nothing changes.
        /// </summary>
        public void RemoveCardFromPlayablePile(AbilityData abilityData)
        {
            AbilityData abilityDataToRemove = null;
            abilityDataToRemove = HeroesDiscardPile
                .Where((x) => x.Id == abilityData.Id && x.Owner == abilityData.Owner)
                .FirstOrDefault();

            if (abilityDataToRemove != null)
            {
                HeroesDiscardPile.Remove(abilityDataToRemove);
            }
        }
        
        /// <summary>
        /// Sends the whole pool to the discard pile; a null pool is skipped, but otherwise the
        /// discard pile must exist.
        /// </summary>
        public void ClearAbilityPool()
        {
            if (HeroesAbilityPool != null)
            {
                HeroesDiscardPile.AddRange(HeroesAbilityPool);
                HeroesAbilityPool.Clear();
            }
        }

        /// <summary>
        /// Checks the enemy first, then the hero, and returns null when neither id matches; both
        /// must be set, or reading their Id throws.
        /// </summary>
        public Character GetCharacterById(string id)
        {
            if (CurrentEnemy.Id == id)
            {
                return CurrentEnemy;
            }

            if (Hero.Id == id)
            {
                return Hero;
            }

            return null;
        }

        /// <summary>
        /// Counts pool cards whose ability, looked up by id, uses Blue mana; a null pool gives 0
        /// and null entries or unknown ids are skipped, so a pool of 5 with 2 Blue cards gives 2.
        /// </summary>
        public int GetBlueDrawnAbilityCount()
        {
            var count = 0;

            if (HeroesAbilityPool == null)
            {
                return count;
            }

            foreach (var abilityData in HeroesAbilityPool)
            {
                if (abilityData != null)
                {
                    var ability = AbilityDatabase.GetAbilityById(abilityData.Id);
                    if (ability != null)
                    {
                        if (ability != null)
                        {
                            if (ability.AbilityManaType == AbilityManaType.Blue)
                            {
                                count++;
                            }
                        }
                    }
                }
            }

            return count;
        }

        public int GetCharacterUsedAttackCardsCount(Character character)
        {
            if (_characterAttackMap.ContainsKey(character))
                return _characterAttackMap[character];

            return 0;
        }

        public void BlockDamned(string damnedId)
        {
            BlockedDamneds.Add(damnedId);
        }

        public void UnlockAllDamned()
        {
            BlockedDamneds.Clear();
        }

        public void AddBanishDamnedPair(BanishDamnedPairs pair)
        {
            BanishDamnedPairs.Add(pair);
        }

        /// <summary>
        /// Replaces AIQueue with the items of a freshly generated AIHelper queue, then rebuilds
        /// SacrumProfanumData from it so both match.
        /// </summary>
        public void RefreshEnemyQueue()
        {
            AIQueue.Clear();
            AIHelper.GenerateAbilityQueue();
            AIQueue.AddRange(AIHelper.ActionsQueue);

            SetupSacrumProfanumData();
        }
    }
}
