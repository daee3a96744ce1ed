/*
 * Boots the game from an InitScene component and steps the engine until the main menu is active,
 * then checks that the ability and character tables and the menu music were loaded from the
 * shipped data.
 */
using System.Linq;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void InitSceneReachesMainMenuWithTablesFromShippedData()
        {
            EngineLoop.Reset();
            new GameObject().AddComponent<InitScene>();

            // Stops after 600 steps if the menu never becomes active, which fails the test instead
            // of hanging.
            bool reached = EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == SceneLoader.MainMenu, 600);

            Assert.True(reached);
            Assert.Equal(7, AbilityDatabase.GetAllHeroAbilities().Count);
            Assert.NotNull(AbilityDatabase.GetAbilityById("EnemyStrike"));
            Assert.NotNull(CharacterDatabase.GetHeroDataReference("Hero"));
            Assert.Equal(3, CharacterDatabase.AllEnemiesData.Count());
            Assert.NotNull(CharacterDatabase.GetEnemyDataReference("Abaddon"));
            Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "0_MainTheme");
        }
    }
}
