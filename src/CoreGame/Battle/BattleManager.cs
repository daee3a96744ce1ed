using System.Collections;
using CoreGame.Characters;
using CoreGame.Data.Characters;
using Visuals.Characters;
using Tools.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using AbilityHelper = CoreGame.Abilities.AbilityHelper;

namespace CoreGame.Battle
{
    /*
     * This class encapsulates the battle setup functionality.
     */
    public class BattleManager : SingletonMonoBehaviour<BattleManager>
    {
        private CoreGame.Data.Characters.Hero _hero;
        private CoreGame.Data.Characters.Enemy _enemy;
        private CoreGame.Data.Characters.Hero Hero => _hero;
        
        [SerializeField] private CharacterViewManager _characterViewManager;

        // At the start of each battle, the game checks if all needed references and data is initialized. If not - perform it.
        // The IntiailizeBattle returns the IEnumerator, beacuse some of the inizalization methods works in a sequence of frames.
        // If needed, the battle can wait untill all calls will be finished, to start the battle.
        public IEnumerator InitializeBattle()
        {
            // Databases must be ready before battle data is built, because setup looks up enemies
            // and abilities.
            yield return DatabasesInitializer.Initialize();
            SetupBattleData();
            BGManager.Instance.SetupBg();
            yield return _characterViewManager.InstantiateAllCharacters();
            if (GameData.Current.CampaignData != null)
            {
                var currentDungeonNumber = GameData.Current.CampaignData.MapProgressData.CurrentFloor;
                // Campaign duration is sent in whole minutes, assuming it is stored in seconds;
                // the int division drops the rest.
                AnalyticsHelper.SendCustomEvent("Battle started data", new AnalyticsParameter("monster type", GameData.Current.BattleData.BattleType),
                    new AnalyticsParameter("monster name", GameData.Current.BattleData.CurrentEnemy.Id),
                    new AnalyticsParameter("campaign duration minutes", GameData.Current.CampaignData.CampaignDuration / 60),
                    new AnalyticsParameter("floor number", currentDungeonNumber));
                AnalyticsHelper.SendCustomEvent("Battle started", new AnalyticsParameter("battle number", GameData.Current.CampaignData.BattlesFought),
                    new AnalyticsParameter("monster type", GameData.Current.BattleData.BattleType),
                    new AnalyticsParameter("monster name", GameData.Current.BattleData.CurrentEnemy.Id),
                    new AnalyticsParameter("money available", GameData.Current.CampaignData.Obols),
                    new AnalyticsParameter("xp total earned", GameData.Current.CampaignData.TotalXpEarned),
                    new AnalyticsParameter("cards in deck", AbilityHelper.GetHeroDeck().Count),
                    new AnalyticsParameter("health total percentage", Mathf.Round(CharacterStatHelper.GetHeroHealthRatio() * 10000f) * 0.01f));
            }
        }

        // One of the main point in the InitializeBattle method, the battle data is initialized. 
        // If no battle is in progress, a new one is started with the standalone Hero and Enemy.
        private void SetupBattleData()
        {
            if (GameData.Current?.CampaignData == null)
            {
                CampaignHelper.ResetCampaingData();
            }

            // A battle already in progress keeps its data. Only a fresh battle gets the standalone
            // hero and enemy.
            if (!GameData.Current.BattleData.BattleInProgress)
            {
                StandaloneBattleDataInitialize();
                GameData.Current.BattleData.InitializeNewBattle(Hero, _enemy);
            }
            
            // Runs on every setup, including a battle that is resumed, so it is counted each time.
            if (GameData.Current.CampaignData != null)
                GameData.Current.CampaignData.BattlesFought++;
        }

        // It initializes the Hero from the game settings and the Enemy from the character database.
        private void StandaloneBattleDataInitialize()
        {
           _hero = GameSettings.MainGameSettings.DefaultHeroDataHolder.Hero;
           _enemy = CharacterDatabase.GetNewEnemyData("Abaddon");
           CampaignHelper.SetActiveNode(new CampaignMapNodeData { NodeType = CampaignMapNodeType.RegularFight, NodeSinType = SinType.Unspecified, FloorNumber = _enemy.EncounterLevel });
          
        }
    }
}
