/*
 * Builds an OptionsMenuManager in code and drives its buttons, asserting on the texts it shows,
 * ConfigData.Instance, the saved config file, Screen and the AudioManager's sources. The
 * constructor deletes the config file and clears ConfigData's private static instance through
 * reflection so no earlier test's values are reused, reads the music and effects sources from
 * AudioManager after one step, and moves the panel's children into its main container or language
 * panel before activating it. Each test opens the panel with ShowPanel, clicks, and ends with
 * Apply, Back or Escape; Dispose sets English back and resets the loop.
 */
using System;
using System.IO;
using System.Reflection;
using GameConfig;
using I2.Loc;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The options panel as the main and pause menus open it: each volume button steps 10%, and is
    /// heard at once; resolution and screen mode step through the monitor's list; Apply writes
    /// all to the config file and the screen, Back and Escape drop what was not applied. The
    /// stand-in monitor offers 1280x720, 1600x900 and 1920x1080 (its desktop).
    /// </summary>
    public class OptionsTests : IDisposable
    {
        private readonly OptionsMenuManager _options;
        private readonly AudioSource _music;
        private readonly AudioSource _effects;

        private static ConfigData Config => ConfigData.Instance;

        public OptionsTests()
        {
            EngineLoop.Reset();
            EngineLoop.ThrowExceptions = true;
            UiInputListener.ClearContexts();
            File.Delete(GameFilesPaths.ConfigFilePath);
            // Clears the cached instance, so the next ConfigData.Instance access does not return
            // the previous test's object.
            typeof(ConfigData).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            var audio = AudioManager.Instance;
            EngineLoop.Step();
            _music = TestScene.Field<AudioSource>(audio, "_musicAS");
            _effects = TestScene.Field<AudioSource>(audio, "_sfxAS");

            _options = TestScene.Make<OptionsMenuManager>();
            // Only these two controls are given as the panel's entries.
            TestScene.Set(_options, "_optionsEntries", new Selectable[] { Button("_louderMasterVolButton"), Button("_nextResolutionButton") });
            // The controls sit in the panel's container, the language ones in its own panel.
            Transform container = TestScene.Field<GameObject>(_options, "_mainContainer").transform;
            Transform languagePanel = TestScene.Field<GameObject>(_options, "_languagePanel").transform;
            // Runs from the last child down because SetParent removes the child from
            // _options.transform, which shifts later indices; going backwards keeps the indices
            // still to visit valid.
            for (int i = _options.transform.childCount - 1; i >= 0; i--)
            {
                Transform child = _options.transform.GetChild(i);
                if (child != container)
                {
                    // Children whose name contains "Lang" go to the language panel (never the
                    // panel itself), all others to the main container; false keeps each local
                    // transform.
                    child.SetParent(child.name.Contains("Lang") && child != languagePanel ? languagePanel : container, false);
                }
            }
            _options.gameObject.SetActive(true);
        }

        public void Dispose()
        {
            LocalizationManager.CurrentLanguage = "English";
            EngineLoop.ThrowExceptions = false;
            EngineLoop.Reset();
        }

        private Button Button(string field) => TestScene.Field<Button>(_options, field);

        private string Text(string field) => TestScene.Field<TextMeshProUGUI>(_options, field).text;

        /// <summary>Clicks as the pointer does: a disabled button ignores it.</summary>
        private void Click(string field, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                // Each of the `times` clicks is a separate pointer click, so clicks on a button
                // that has become disabled are ignored.
                Button(field).OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }

        private (string, string, string) VolumeTexts => (Text("_MasterVolText"), Text("_MusicVolText"), Text("_EffectsVolText"));

        [Fact]
        public void ApplyingSavesTheChosenVolumesAndScreenAndTheSoundFollows()
        {
            _options.ShowPanel();
            Assert.Equal(("100", "100", "100"), VolumeTexts);
            Assert.Equal(("1920x1080", "Full Screen Window"), (Text("_resolutionText"), Text("_screenModeText")));

            // Steps of 10% from 100: five give master 0.5, two give music 0.8, four give effects
            // 0.6.
            Click("_quieterMasterVolButton", 5);
            Click("_quieterMusicVolButton", 2);
            Click("_quieterEffectsVolButton", 4);
            Click("_nextResolutionButton");
            Click("_nextScreenModeButton");
            // Next from the desktop's 1920x1080 wraps to 1280x720, and next from Full Screen
            // Window gives Full Screen.
            Assert.Equal(("1280x720", "Full Screen"), (Text("_resolutionText"), Text("_screenModeText")));
            Click("_applyChangesBtn");

            // Apply closes the panel.
            Assert.False(_options.IsActive);
            Assert.Equal((0.5, 0.8, 0.6), (Math.Round(Config.MasterVolume, 3), Math.Round(Config.MusicVolume, 3), Math.Round(Config.SoundsVolume, 3)));
            // The "Full Screen" label maps to ExclusiveFullScreen.
            Assert.Equal((1280, 720, FullScreenMode.ExclusiveFullScreen), (Screen.width, Screen.height, Screen.fullScreenMode));
            ConfigData saved = ConfigDataFilesManager.LoadConfigFile();
            Assert.Equal((Config.MasterVolume, Config.MusicVolume, Config.SoundsVolume), (saved.MasterVolume, saved.MusicVolume, saved.SoundsVolume));
            // Music plays at master x music (x 0.85, kept below the ambient), effects at master x effects.
            Assert.Equal(0.34, _music.volume, 3);
            Assert.Equal(0.3, _effects.volume, 3);

            _options.ShowPanel();
            // Reopening shows the applied values, not the defaults.
            Assert.Equal(("50", "80", "60"), VolumeTexts);
            Assert.Equal(("1280x720", "Full Screen"), (Text("_resolutionText"), Text("_screenModeText")));
        }

        [Fact]
        public void VolumeChangesAreHeardAtOnceAndBackOrEscapeDiscardsThem()
        {
            _options.ShowPanel();
            Click("_quieterMasterVolButton", 2);
            Click("_quieterEffectsVolButton");
            Click("_previosResolutionButton");
            Click("_previousScreenModeButton");

            // Heard before Apply: master 0.8 gives music 0.8 x 1 x 0.85 = 0.68 and effects 0.8 x
            // 0.9 = 0.72.
            Assert.Equal(0.68, _music.volume, 3);
            Assert.Equal(0.72, _effects.volume, 3);
            // Previous from 1920x1080 gives 1600x900.
            Assert.Equal("1600x900", Text("_resolutionText"));

            Click("_backBtn");

            Assert.False(_options.IsActive);
            // Back leaves the config at 1 and the file as it was, and puts the sources back to
            // 0.85 and 1.
            Assert.Equal((1f, 1f, 1f), (Config.MasterVolume, Config.MusicVolume, Config.SoundsVolume));
            Assert.Equal(1f, ConfigDataFilesManager.LoadConfigFile().MasterVolume);
            Assert.Equal((1920, FullScreenMode.FullScreenWindow), (Screen.width, Screen.fullScreenMode));
            Assert.Equal((0.85f, 1f), (_music.volume, _effects.volume));
            _options.ShowPanel();
            Assert.Equal(("100", "100", "100"), VolumeTexts);
            Assert.Equal(("1920x1080", "Full Screen Window"), (Text("_resolutionText"), Text("_screenModeText")));

            // The controller's Escape backs out the same way, once the panel has the input.
            Click("_quieterMusicVolButton");
            Assert.True(EngineLoop.RunUntil(() => !UiInputListener.ContextChanged, 10));
            Player player = ReInput.players.GetPlayer(0);
            // The Escape action of player 0, held for one step, closes the panel like Back.
            player.SetButton(RewiredConsts.Action.Escape, true);
            EngineLoop.Step();
            player.SetButton(RewiredConsts.Action.Escape, false);

            Assert.False(_options.IsActive);
            // Music goes back to 1 in the config and 0.85 on the source.
            Assert.Equal((1f, 0.85f), (Config.MusicVolume, _music.volume));
        }

        [Fact]
        public void VolumeStopsAtSilenceAndFullAndApplyWaitsForAChange()
        {
            _options.ShowPanel();
            // Louder at 100 stays at 100, and Apply with no change leaves the panel open.
            Click("_louderMasterVolButton");
            Click("_applyChangesBtn");
            Assert.Equal("100", Text("_MasterVolText"));
            Assert.True(_options.IsActive);

            // Ten clicks reach 0; the last two fall on the button, now disabled, and change
            // nothing.
            Click("_quieterMusicVolButton", 12);

            Assert.Equal(0f, float.Parse(Text("_MusicVolText")));
            Assert.False(Button("_quieterMusicVolButton").interactable);
            Assert.Equal(0f, _music.volume, 3);
            Click("_louderMusicVolButton");
            Click("_applyChangesBtn");
            Assert.Equal(0.1, Config.MusicVolume, 3);
            // Music 0.1 plays at 0.1 x 0.85 = 0.085.
            Assert.Equal(0.085, _music.volume, 3);
        }

        [Fact]
        public void ResetStagesFullVolumeAndTheMonitorsModeUntilApplied()
        {
            // The panel opens on a 1280x720 window with master 0.3 and effects 0.5.
            Screen.SetResolution(1280, 720, FullScreenMode.Windowed);
            Config.MasterVolume = 0.3f;
            Config.SoundsVolume = 0.5f;
            _options.ShowPanel();
            Assert.Equal(("1280x720", "30", "50"), (Text("_resolutionText"), Text("_MasterVolText"), Text("_EffectsVolText")));

            Click("_resetToDefault");

            Assert.Equal(("100", "100", "100"), VolumeTexts);
            Assert.Equal(("1920x1080", "Full Screen Window"), (Text("_resolutionText"), Text("_screenModeText")));
            Assert.Equal((0.85f, 1f), (_music.volume, _effects.volume));
            // Reset changes what is shown and heard at once, while the config and the screen keep
            // their values until Apply.
            Assert.Equal((0.3f, 1280), (Config.MasterVolume, Screen.width));

            Click("_applyChangesBtn");

            Assert.Equal((1f, 1f, 1f), (Config.MasterVolume, Config.MusicVolume, Config.SoundsVolume));
            Assert.Equal(1f, ConfigDataFilesManager.LoadConfigFile().SoundsVolume);
            // Apply after Reset takes the monitor's desktop size in Full Screen Window.
            Assert.Equal((1920, 1080, FullScreenMode.FullScreenWindow), (Screen.width, Screen.height, Screen.fullScreenMode));
        }

        [Fact]
        public void AWindowsOwnSizeIsTheOneTheResolutionStepsFromAndKeeps()
        {
            // A 1600x900 window; changing only a volume makes Apply available and keeps the
            // window's size.
            Screen.SetResolution(1600, 900, FullScreenMode.Windowed);
            _options.ShowPanel();
            Click("_quieterMasterVolButton");
            Click("_applyChangesBtn");
            Assert.Equal((1600, 900), (Screen.width, Screen.height));

            _options.ShowPanel();
            Click("_nextResolutionButton");
            // Next steps from the window's own 1600x900 to 1920x1080.
            Assert.Equal("1920x1080", Text("_resolutionText"));
        }

        [Fact]
        public void AnAmbientTriggerPlaysItsAmbientAtMasterTimesMusicVolume()
        {
            AudioSource ambient = TestScene.Field<AudioSource>(AudioManager.Instance, "_ambientAudioSource");
            // The trigger plays its clip on enable and takes the global ambient volume.
            var trigger = TestScene.Make<AudioAmbientTrigger>(null, ("_audioClip", Resources.Load<AudioClip>("Ambients/WindofChange")),
                ("_setGlobalNormalAmbientVolume", true), ("_triggerType", AudioEventTriggerType.OnEnable));
            trigger.gameObject.SetActive(true);

            // Waits up to 120 steps for the ambient to reach 1, master 1 x music 1.
            Assert.True(EngineLoop.RunUntil(() => ambient.volume == 1f, 120));
            Assert.True(ambient.isPlaying);
            Assert.Equal("WindofChange", ambient.clip.name);
            _options.ShowPanel();
            Click("_quieterMusicVolButton", 2);
            Click("_applyChangesBtn");
            // Music 0.8 puts the ambient at 0.8, without the 0.85 the music source gets.
            Assert.Equal(0.8, ambient.volume, 3);
        }

        [Fact]
        public void SwitchingToTheSecondShippedLanguageTranslatesTheShownLabels()
        {
            // The first start finds no stored language and keeps the system's; a stored language
            // the source lacks gives way to the first one.
            new GameObject().AddComponent<LocaManager>();
            EngineLoop.Step();
            Assert.Equal("English", ConfigDataFilesManager.LoadConfigFile().CurrentLanguage);
            // A stored language the source lacks makes the next LocaManager fall back to English.
            Config.CurrentLanguage = "French";
            new GameObject().AddComponent<LocaManager>();
            EngineLoop.Step();
            Assert.Equal("English", LocalizationManager.CurrentLanguage);

            // A label of the menu, translated by its term.
            var label = new GameObject().AddComponent<TextMeshProUGUI>();
            // A label whose text comes from the term through Localize.
            label.gameObject.AddComponent<Localize>().Term = "UI/UI_Options";
            // Turns on the language controls for this panel.
            TestScene.Set(_options, "_showLanguagePanel", true);
            _options.ShowPanel();
            Assert.Equal(("English", "Options"), (Text("_currentLangText"), label.text));
            Click("_nextLangButton");
            Assert.Equal("Polish", Text("_currentLangText"));
            Click("_applyChangesBtn");

            Assert.Equal(("Polish", "Polish"), (LocalizationManager.CurrentLanguage, ConfigDataFilesManager.LoadConfigFile().CurrentLanguage));
            // After Apply the language text, the screen-mode text and the label all show their
            // Polish terms.
            Assert.Equal(("Polski", "Okno pełnoekranowe", "Opcje"), (Text("_currentLangText"), Text("_screenModeText"), label.text));
        }
    }
}
