/*
 * Winds down a finished battle. It resets the hero's stats, slab visuals, status effects, tempered
 * damneds and temporary cards, then picks a follow-up flow from the outcome. Tutorial battles
 * count the fight, launch the next tutorial encounter or return to the main base, and save the
 * profile. A victory records the kill, grants achievements and opens popups whose close callbacks
 * grant the rewards and then load the map or end the campaign. A defeat shows the game-over popup,
 * whose close ends the campaign as a failure. Non-tutorial battles also send analytics for the
 * result.
 */
using System.Collections.Generic;
using System.Linq;
using Achievements;
using CoreGame.Abilities;
using CoreGame.Characters;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Game.Tactic;
using Tools.Analytics;
using UnityEngine;

public class EndBattleState : GameState
{
    #region Properties

    [SerializeField] private GameOverPopup _gameOverPopup;
    [SerializeField] private RewardsPopup _rewardsPopup;
    [SerializeField] private BossPopup _bossPopup;
    [SerializeField] private GameObject _interactionBlocker;

    /// <summary>
    /// Exposes the achievement settings statically; HandleBattleEndAchievements compares the
    /// current enemy against the enemy ids it holds.
    /// </summary>
    public static AchievementsParameters AchievementsParameters => GameSettings.AchievementsParameters;
    
    /// <summary>
    /// Becomes true once OpenRewardsPanel runs, and nothing in this class sets it back to false.
    /// </summary>
    public bool HasRewardPopupShown => _hasRewardPopupShown;
    
    private BattleData _battleData => GameData.Current.BattleData;

    private bool _hasRewardPopupShown;
    /// <summary>
    /// Soulshards spent during the battle, computed as the count at battle start minus the
    /// campaign's current count. For example, 10 at the start and 7 now gives 3; the value is
    /// reported in the analytics events.
    /// </summary>
    private int _soulshardsUsed;
    /// <summary>
    /// Starts each activation as Draw and becomes Victory or Defeat. GameOverPopupOnClosed reads it
    /// later to choose between continuing the campaign and failing it, and it stays Draw when
    /// neither side is dead.
    /// </summary>
    private BattleResultType _battleResult;

    #endregion

    #region GameState Implementation

    protected override void OnActivate()
    {
        // The clean-up from here to RemoveAllGhostlyCardFromDeck runs before any branching, so
        // tutorial battles that return early are reset too.
        GameData.Current.BattleData.SelectedDoubleCard = null;
        _interactionBlocker.gameObject.SetActive(false);
        _battleData.Hero.ResetBaseStats();
        SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance.ResetSlabsVisuals();

        var campaign = GameData.Current.CampaignData.MapProgressData;

        _battleResult = BattleResultType.Draw;
        
        var handCardsInteractionManager = FindObjectOfType<HandCardsInteractionManager>();
        var isHeroDead = BattleHelper.IsHeroDead();
        var isEnemyDead = BattleHelper.IsEnemyDead();
        var isBossBattle = campaign.CurrentNodeType == CampaignMapNodeType.BossFight;
        
        _soulshardsUsed = GameData.Current.BattleData.SoulshardsAtTheBeginning - GameData.Current.CampaignData.Soulshards;

        // Any card being dragged is cancelled; the null-conditional call skips this when no
        // HandCardsInteractionManager exists in the scene.
        handCardsInteractionManager?.CancelCurrentDraggedCard();
        RemoveBuffsAndStatusEffects();
        
        DamnedHelper.RemoveTemperedDamneds(GameData.Current.BattleData.Hero);
        GameData.Current.BattleData.Hero.ClearTemperedDamnedsLimit();

        RemoveAllGhostlyCardFromDeck();

        // Tutorial battles skip rewards, achievements and analytics. The counter is raised before
        // LoadNextTutorial, which uses it as the floor number and as the index of the next
        // tutorial hero. For example, after the first tutorial battle it goes from 0 to 1. The
        // profile is saved after either path.
        if (GameData.Current.BattleData.BattleType == BattleType.Tutorial)
        {
            PlayerProfileHelper.TutorialsData.TutorialBattlesFought++;
            LoadNextTutorial();
            if (PlayerProfileHelper.TutorialsData.IsTutorialFinished)
            {
                CampaignHelper.AscendToMainBase(CampaignEndType.EarlyRetreat);
            }
            PlayerProfileData.Instance.SaveToFile();
            
            return;
        }

        // Enemy death is tested first, so a battle where both sides are dead counts as a victory.
        if (isEnemyDead)
        {
            _battleResult = BattleResultType.Victory;
            var enemyData = GameData.Current.BattleData.CurrentEnemy.DataHolder;
            // The kill count is read before AddDefeatedEnemy records this win.
            var enemyKillsCount = PlayerProfileHelper.GetEnemyKillsCount(enemyData.EnemyId);
            // The null-conditional leaves the popup data null when the enemy has no kill-popup
            // holder, and every branch below treats that the same as having no kill popup.
            var enemyKillPopupData = enemyData.EnemyKillPopupDataHolder?.GetEnemyKillPopupDataFromKillsCount(enemyKillsCount);

            PlayerProfileHelper.AddDefeatedEnemy(GameData.Current.BattleData.CurrentEnemy.Id);

            // For a boss, the kill popup is used when one exists and the build is not the
            // prologue, and its callback grants the rewards. Otherwise the rewards are granted
            // here and the boss popup is activated and opened.
            if (isBossBattle)
            {
                if (enemyKillPopupData != null && !GameSettings.VersionSettings.IsProlog)
                {
                    OpenEnemyKillPopup(enemyKillPopupData);
                }
                else
                {
                    HandleBattleWon();
                    _bossPopup.gameObject.SetActive(true);
                    _bossPopup.Open();
                }
            }
            else if (GameData.Current.BattleData.CurrentEnemy.BattleRewardData != null)
            {
                // Non-boss enemies with reward data get the rewards popup first. Their kill popup,
                // if any, is shown only later, from GameOverPopupOnClosed.
                OpenRewardsPanel();
            }
            else if (enemyKillPopupData != null && !GameSettings.VersionSettings.IsProlog)
            {
                OpenEnemyKillPopup(enemyKillPopupData);    
            }
            else
            {
                // With neither reward data nor a usable kill popup, the battle is finished and the
                // map scene is loaded at once.
                Debug.LogWarning("Enemy ID: " + enemyData.EnemyId + " has no reward or kill popups attached");
                HandleBattleWon();
                SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
            }
            // Achievements are granted on every victory branch, right after that branch has opened
            // its popup or requested the scene load.
            HandleBattleEndAchievements();
        }
        else if (isHeroDead)
        {
            // The handler is subscribed before the popup is shown, so its close leads to
            // GameOverPopupOnClosed, which ascends to the main base with a Failure end.
            _battleResult = BattleResultType.Defeat;
            _gameOverPopup.OnClosed += GameOverPopupOnClosed;
            _gameOverPopup.Show(false, AbilityManaType.Blue);
        }
        
        // Analytics run for every non-tutorial outcome, including Draw when neither side is dead;
        // SendBattleEndAnalytics reports Draw in its non-victory branch.
        SendBattleEndAnalytics(_battleResult, isBossBattle);
    }

    private void OpenRewardsPanel()
    {
        // Each popup handler unsubscribes itself inside its own callback, so every close triggers
        // its follow-up only once.
        _hasRewardPopupShown = true;
        _rewardsPopup.OnClosed += RewardPopupClosed;
        _rewardsPopup.Show();
    }

    private void RewardPopupClosed()
    {
        // The rewards popup handler is removed first, and the game-over popup is then chained so
        // that its close continues in GameOverPopupOnClosed.
        _rewardsPopup.OnClosed -= RewardPopupClosed;
        _gameOverPopup.OnClosed += GameOverPopupOnClosed;
        _gameOverPopup.Show(true, AbilityManaType.Blue);
    }

    private void GameOverPopupOnClosed()
    {
        _gameOverPopup.OnClosed -= GameOverPopupOnClosed;

        // On victory the kill-popup lookup is repeated the same way OnActivate does it. When a
        // kill popup exists, the rewards are granted from its callback; otherwise they are granted
        // here before the map loads. Any other result ascends to the main base with a Failure end.
        if (_battleResult == BattleResultType.Victory)
        {
            var enemyData = GameData.Current.BattleData.CurrentEnemy.DataHolder;
            var enemyKillsCount = PlayerProfileHelper.GetEnemyKillsCount(enemyData.EnemyId);
            var enemyKillPopupData = enemyData.EnemyKillPopupDataHolder?.GetEnemyKillPopupDataFromKillsCount(enemyKillsCount);

            if (enemyKillPopupData != null && !GameSettings.VersionSettings.IsProlog)
            {
                OpenEnemyKillPopup(enemyKillPopupData);
            }
            else
            {
                HandleBattleWon();
                SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
            }
        }
        else
        {
            CampaignHelper.AscendToMainBase(CampaignEndType.Failure);
        }
    }

    private void OpenEnemyKillPopup(EnemyKillPopupData enemyKillPopupData)
    {
        // The window is fetched from PopupManager on each call, and EnemyKillPopupCallback
        // receives the player's choice.
        SingletonMonoBehaviour<PopupManager>.Instance.GetWindow<EnemyKillPopup>().Show(enemyKillPopupData, EnemyKillPopupCallback);
    }

    private void EnemyKillPopupCallback(bool shouldContinueCampaign)
    {
        // Rewards are granted whichever choice is made. Continuing after a boss fight reiterates
        // the campaign, loads the map and reports the new run-plus count. Continuing after any
        // other node only loads the map, and declining ascends to the main base with a Success
        // end.
        HandleBattleWon();
        if (shouldContinueCampaign)
        {
            if (GameData.Current.CampaignData.MapProgressData.CurrentNodeType == CampaignMapNodeType.BossFight)
            {
                var campaignData = CampaignHelper.ReiterateCampaign(GameData.Current.CampaignData);
                SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
                AnalyticsHelper.SendCustomEvent("New run plus started",
                new AnalyticsParameter("new run plus count", campaignData.NewRunPlusCount));
            }
            else
            {
                SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
            }
        }
        else
        {
            CampaignHelper.AscendToMainBase(CampaignEndType.Success);
        }
    }

    private void HandleBattleWon()
    {
        // Without reward data the battle is only finished. With reward data, every resource is
        // added first, FinishBattle runs afterwards and a resources log line is written last.
        if (GameData.Current.BattleData.CurrentEnemy.BattleRewardData == null)
        {
            GameData.Current.BattleData.FinishBattle();
            return;
        }

        foreach (var battleReward in GameData.Current.BattleData.CurrentEnemy.BattleRewardData.Resources)
        {
            ResourcesHelper.AddCampaignResource(battleReward, true);

            // Each listed resource type with a positive amount grants its own achievement. Every
            // entry is still added, but an amount of zero or less grants nothing.
            if (battleReward.Type == ResourceType.Filth && battleReward.Amount > 0)
            {
                AchievementsHelper.GiveAchievement(AchievementType.ACH_RESOURCE_FILTH);
            }

            if (battleReward.Type == ResourceType.Skulls && battleReward.Amount > 0)
            {
                AchievementsHelper.GiveAchievement(AchievementType.ACH_RESOURCE_SKULLS);
            }

            if (battleReward.Type == ResourceType.Idols && battleReward.Amount > 0)
            {
                AchievementsHelper.GiveAchievement(AchievementType.ACH_RESOURCE_IDOLS);
            }

            if (battleReward.Type == ResourceType.Desires && battleReward.Amount > 0)
            {
                AchievementsHelper.GiveAchievement(AchievementType.ACH_RESOURCE_DESIRES);
            }

            if (battleReward.Type == ResourceType.Relics && battleReward.Amount > 0)
            {
                AchievementsHelper.GiveAchievement(AchievementType.ACH_RESOURCE_RELICS);
            }
        }

        GameData.Current.BattleData.FinishBattle();
        LogToFile.WriteResourcesLog("ResourcesAfterCollectingReward (available during campaing / available at base):");
    }

    protected override void OnActiveUpdate() { }
    protected override void OnDeactivate() { }

    #endregion
    
    #region Members

    private void RemoveBuffsAndStatusEffects()
    {
        // Either branch leaves the hero with an empty, non-null status-effect list before the
        // ability-used map is cleared.
        if (GameData.Current.BattleData.Hero.StatusEffects == null)
        {
            GameData.Current.BattleData.Hero.StatusEffects = new List<StatusEffect>();
        }
        else
        {
            GameData.Current.BattleData.Hero.StatusEffects.Clear();
        }
        AbilityHelper.ClearAbilityUsedMap();
    }

    private void HandleBattleEndAchievements()
    {
        // The any-enemy achievement is skipped when the current node is a tutorial fight.
        if ((GameData.CurrentNodeType != CampaignMapNodeType.TutorialFight))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_ANY);
        }

        // Each configured enemy id is compared with the current enemy's id, and a match grants
        // that enemy's own achievement. Several checks could match only if two settings share an
        // id.
        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.GunneryDeamonEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_GUNNERY_DEMON);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.BelzebubEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BOSS_BELZEBUB);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.CerberusBossEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_CERBERUS);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.FeasterOfAfarEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_FEASTER);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.FuryEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_FURY);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.LilithEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_LILITH);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.MinosEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_MINOS);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.IndulgenceCardinalinosEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_CARDINAL);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.KoscheiEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_KOSCHEI);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.ChernobogEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_CHERNOBOG);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.YellowEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_KING);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.MolochEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BOSS_MOLOCH);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.AbaddonEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BOSS_ABADDON);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.AsmodeusEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BOSS_ASMODEUS);
        }

        if (GameData.Current.BattleData.CurrentEnemy.Id.Equals(AchievementsParameters.LuciferEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BOSS_LUCIFER);
        }

        // The group achievements need every listed enemy among the profile's DefeatedEnemies keys.
        // They are checked on any victory, not only the last of the group, so they are granted on
        // whichever win completes the set.
        if (IsEnemyDefited(AchievementsParameters.BelzebubEnemyId) &&
            IsEnemyDefited(AchievementsParameters.MolochEnemyId) &&
            IsEnemyDefited(AchievementsParameters.AbaddonEnemyId) &&
            IsEnemyDefited(AchievementsParameters.AsmodeusEnemyId) &&
            IsEnemyDefited(AchievementsParameters.LuciferEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_BOSS_ALL);
        }

        if (IsEnemyDefited(AchievementsParameters.FeasterOfAfarEnemyId) &&
            IsEnemyDefited(AchievementsParameters.CerberusBossEnemyId) &&
            IsEnemyDefited(AchievementsParameters.GunneryDeamonEnemyId) &&
            IsEnemyDefited(AchievementsParameters.FuryEnemyId) &&
            IsEnemyDefited(AchievementsParameters.IndulgenceCardinalinosEnemyId) &&
            IsEnemyDefited(AchievementsParameters.KoscheiEnemyId) &&
            IsEnemyDefited(AchievementsParameters.MinosEnemyId) &&
            IsEnemyDefited(AchievementsParameters.ChernobogEnemyId) &&
            IsEnemyDefited(AchievementsParameters.YellowEnemyId))
        {
            AchievementsHelper.GiveAchievement(AchievementType.ACH_ENEMY_ALL);
        }
    }

    /// <summary>
    /// Returns true when any DefeatedEnemies key equals the id; FirstOrDefault yields null when
    /// none match.
    /// </summary>
    private bool IsEnemyDefited(string enemyId)
    {
        return PlayerProfileHelper.PlayerMetaProgressionData.DefeatedEnemies.Keys.Where(id => id == enemyId)
                                  .FirstOrDefault() != null;
    }

    private void SendBattleEndAnalytics(BattleResultType battleResult, bool isBossBattle)
    {
        var battleData = GameData.Current.BattleData;
        // Health lost is the hero's health at battle start minus current HP. For example, 80 at
        // the start and 55 now gives 25.
        var heroHealthPointsLost = battleData.HeroHealthAtTheBeginning - battleData.Hero.CurrentHp;

        // Battle time divided by 60f gives fractional minutes, so 150 seconds is reported as 2.5.
        AnalyticsHelper.SendCustomEvent("Battle finished data",
           new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
           new AnalyticsParameter("monster type", battleData.BattleType),
           new AnalyticsParameter("monster name", battleData.CurrentEnemy.Id),
           new AnalyticsParameter("campaign duration minutes", GameData.Current.CampaignData.CampaignDuration / 60),
           new AnalyticsParameter("soulshards used", _soulshardsUsed),
           new AnalyticsParameter("battle result", battleResult));

        // The health percentage is rounded to two decimals. For example, a ratio of 0.73456 times
        // 10000 is 7345.6, which rounds to 7346, and times 0.01 gives 73.46.
        AnalyticsHelper.SendCustomEvent("Battle finished",
           new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
           new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
           new AnalyticsParameter("monster type", battleData.BattleType),
           new AnalyticsParameter("monster name", battleData.CurrentEnemy.Id),
           new AnalyticsParameter("money available", GameData.Current.CampaignData.Obols),
           new AnalyticsParameter("xp total earned", GameData.Current.CampaignData.TotalXpEarned),
           new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
           new AnalyticsParameter("battle result", battleResult),
           new AnalyticsParameter("health total percentage", Mathf.Round(CharacterStatHelper.GetHeroHealthRatio() * 10000) * 0.01f),
           new AnalyticsParameter("health lost", heroHealthPointsLost));
           
        // Enemy-scoped events are sent under the current enemy's id and leave out the monster name
        // field.
        AnalyticsHelper.SendEnemyCustomEvent(battleData.CurrentEnemy.Id, "Battle finished",
           new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
           new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
           new AnalyticsParameter("monster type", battleData.BattleType),
           new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
           new AnalyticsParameter("battle result", battleResult),
           new AnalyticsParameter("health lost", heroHealthPointsLost),
           new AnalyticsParameter("soulshards used", _soulshardsUsed),
           new AnalyticsParameter("battle turns elapsed", battleData.Turn),
           new AnalyticsParameter("cards played", battleData.CardsPlayed));

        // Every result other than Victory, including Draw, is reported through the defeat events.
        if (battleResult == BattleResultType.Victory)
        {
            AnalyticsHelper.SendCustomEvent("Battle victory",
               new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
               new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
               new AnalyticsParameter("monster type", battleData.BattleType),
               new AnalyticsParameter("monster name", battleData.CurrentEnemy.Id),
               new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
               new AnalyticsParameter("beginning health points", battleData.HeroHealthAtTheBeginning),
               new AnalyticsParameter("health lost", heroHealthPointsLost),
               new AnalyticsParameter("soulshards used", _soulshardsUsed),
               new AnalyticsParameter("battle turns elapsed", battleData.Turn));

            AnalyticsHelper.SendEnemyCustomEvent(battleData.CurrentEnemy.Id, "Battle victory", 
               new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
               new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
               new AnalyticsParameter("monster type", battleData.BattleType),
               new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
               new AnalyticsParameter("beginning health points", battleData.HeroHealthAtTheBeginning),
               new AnalyticsParameter("health lost", heroHealthPointsLost),
               new AnalyticsParameter("soulshards used", _soulshardsUsed),
               new AnalyticsParameter("battle turns elapsed", battleData.Turn));
        }
        else
        {
            AnalyticsHelper.SendCustomEvent("Battle defeat",
               new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
               new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
               new AnalyticsParameter("monster type", battleData.BattleType),
               new AnalyticsParameter("monster name", battleData.CurrentEnemy.Id),
               new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
               new AnalyticsParameter("beginning health points", battleData.HeroHealthAtTheBeginning),
               new AnalyticsParameter("health lost", heroHealthPointsLost),
               new AnalyticsParameter("battle turns elapsed", battleData.Turn));

            AnalyticsHelper.SendEnemyCustomEvent(battleData.CurrentEnemy.Id, "Battle defeat",
               new AnalyticsParameter("battle duration minutes", battleData.BattleElapsedTime / 60f),
               new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
               new AnalyticsParameter("monster type", battleData.BattleType),
               new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
               new AnalyticsParameter("beginning health points", battleData.HeroHealthAtTheBeginning),
               new AnalyticsParameter("health lost", heroHealthPointsLost),
               new AnalyticsParameter("soulshards used", _soulshardsUsed),
               new AnalyticsParameter("battle turns elapsed", battleData.Turn));
        }

        // The non-short-circuit & gives the same result here because both operands are plain
        // bools, so the act event is sent only for a boss victory.
        if (battleResult == BattleResultType.Victory & isBossBattle)
        {
            AnalyticsHelper.SendCustomEvent("Act finished",
               new AnalyticsParameter("campaign duration minutes", GameData.Current.CampaignData.CampaignDuration / 60),
               new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
               new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
               new AnalyticsParameter("soulshards", GameData.Current.CampaignData.Soulshards),
               new AnalyticsParameter("money available", GameData.Current.CampaignData.Obols),
               new AnalyticsParameter("health points", GameData.Current.CampaignData.Hero.CurrentHp),
               new AnalyticsParameter("health total percentage", Mathf.Round(CharacterStatHelper.GetHeroHealthRatio() * 10000) * 0.01f));
        }
    }

    private void LoadNextTutorial()
    {
        // Nothing is launched once the tutorial is finished; OnActivate then ascends to the main
        // base.
        if (PlayerProfileHelper.TutorialsData.IsTutorialFinished)
        {
            return;
        }
        
        var campaign = GameData.Current.CampaignData;
        // The floor number of the new tutorial node is the count of tutorial battles fought, which
        // was already raised for the battle just ended.
        var nextTutorialNode = new CampaignMapNodeData
        {
            NodeType = CampaignMapNodeType.TutorialFight,
            NodeSinType = SinType.Unspecified,
            FloorNumber = PlayerProfileHelper.TutorialsData.TutorialBattlesFought,
        };
        // The hero comes from the tutorial hero list at the battle-count index, so the list needs
        // an entry there. The default hero is used when that entry's Hero is null.
        var hero = GameSettings.TutorialsSettings.ConsecutiveTutorialHeroesDataHolders[PlayerProfileHelper.TutorialsData.TutorialBattlesFought].Hero ?? GameSettings.MainGameSettings.DefaultHeroDataHolder.Hero;

        // The hero is set on the campaign before LaunchEncounter starts the new node.
        campaign.SetHero(hero);

        CampaignHelper.LaunchEncounter(nextTutorialNode);
    }

    private void RemoveAllGhostlyCardFromDeck()
    {
        // Matching ids are collected first and removed in a second loop, so the hero's card
        // collection is not changed while it is being enumerated.
        var keys = new List<string>();
        var heroDecks = _battleData.Hero.DoubeCards;
        foreach (var value in heroDecks)
        {
            if (AbilityHelper.IsDobleCardContainsTemporaryAbility(value))
            {
                keys.Add(value);
            }
        }

        foreach (var id in keys)
        {
            _battleData.Hero.RemoveAbilityCardId(id);
        }
    }

    #endregion
}
