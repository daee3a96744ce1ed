/*
 * Holds the game's user settings (volume levels, language, last save file, screen width, autosave
 * slot count and unlocked codes) as one serializable object. Code reaches it through a static
 * Instance that is loaded on first use. The volume setters raise the static VolumeChanged event
 * only when a value actually changes. Changes are written to disk only when SaveToFile hands the
 * object to ConfigDataFilesManager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Tools;
using UnityEngine;

namespace GameConfig
{
    [Serializable]
    public class ConfigData
    {
        [SerializeField] private float _masterVolume = 1f;
        [SerializeField] private float _musicVolume = 1f;
        [SerializeField] private float _soundVolume = 1f;

        /// <summary>
        /// The optional marker lets data written before this field existed still deserialize with
        /// serializers that honor the attribute.
        /// </summary>
        [SerializeField][OptionalField]
        private float _voiceVolume = 1f;

        [SerializeField] private string _currentLanguage;
        [SerializeField] private string _lastSaveFile;
        [SerializeField] private int _screenResWidth = 1920;

        public string LastUsedPlayerProfileFileFirstName;
        [SerializeField] private int _slotsCount = 3;

        [SerializeField][OptionalField]
        private List<string> _unlockedCodes = new List<string>();

        [NonSerialized] private static ConfigData _instance;
        public static event Action<ConfigData> VolumeChanged;

        /// <summary>
        /// The first read loads the file, or creates and saves defaults, and caches the result;
        /// every later read returns that same object.
        /// </summary>
        public static ConfigData Instance =>
            _instance ?? (_instance = ConfigDataFilesManager.LoadConfigFile());

        public float ScreenResolutionWidth
        {
            get { return _screenResWidth; }
            set
            {
                // The field is an int, so fractional input is truncated toward zero: 1280.7
                // compares unequal to 1280, and 1280 is stored.
                if (value != _screenResWidth) _screenResWidth = (int)value;
            }
        }

        public float MasterVolume
        {
            get { return _masterVolume; }
            set
            {
                // Skipping equal values keeps VolumeChanged listeners from reacting to writes that
                // change nothing.
                if (value != _masterVolume)
                {
                    _masterVolume = value;
                    RaiseVolumeChangedEvent();
                }
            }
        }

        public float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                if (value != _musicVolume)
                {
                    _musicVolume = value;
                    RaiseVolumeChangedEvent();
                }
            }
        }

        public float MusicVolumeRaw
        {
            get { return _musicVolume; }
        }

        public float SoundsVolume
        {
            get { return _soundVolume; }
            set
            {
                if (value != _soundVolume)
                {
                    _soundVolume = value;
                    RaiseVolumeChangedEvent();
                }
            }
        }

        public float VoiceVolume
        {
            // Returns the stored level scaled by the master volume: a voice level of 0.5 with
            // master 0.8 reads as 0.4. VoiceVolumeRaw gives the unscaled 0.5, and the setter
            // compares and stores the unscaled value.
            get { return _voiceVolume * MasterVolume; }
            set
            {
                if (value != _voiceVolume)
                {
                    _voiceVolume = value;
                    RaiseVolumeChangedEvent();
                }
            }
        }


        public string CurrentLanguage
        {
            get { return _currentLanguage; }
            set { _currentLanguage = value; }
        }

        public float VoiceVolumeRaw
        {
            get { return _voiceVolume; }
        }


        public string LastSaveFile
        {
            get { return _lastSaveFile; }
            set { _lastSaveFile = value; }
        }

        public float SoundsVolumeRaw
        {
            get { return _soundVolume; }
        }

        public int AutosaveSlotsStrategy
        {
            get { return _slotsCount; }
            set { _slotsCount = value; }
        }

        public void SaveToFile()
        {
            ConfigDataFilesManager.SaveConfigFile(this);
        }

        private void RaiseVolumeChangedEvent()
        {
            VolumeChanged?.Invoke(this);
        }


        public void UnlockCode(string code)
        {
            // Duplicates are ignored, so each code appears at most once; both this check and
            // HasUnlockCode scan the list linearly.
            if (!_unlockedCodes.Contains(code)) _unlockedCodes.Add(code);
        }

        public bool HasUnlockCode(string code)
        {
            return _unlockedCodes.Contains(code);
        }
        
        /// <summary>
        /// This runs before field values are restored from the stream, so any checks here see the
        /// state before deserialization.
        /// </summary>
        [OnDeserializing]
        void AssertDataAfterDeserialization(StreamingContext streamingContext)
        {
            AssertData();
        }
        
        public void AssertData()
        {
        }
    }
}
