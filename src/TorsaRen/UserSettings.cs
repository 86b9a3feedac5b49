/*
 * Keeps audio, language and keyboard layout preferences in PlayerPrefs and pushes them into
 * MasterAudio, I2 Localization and the input bindings. Each getter writes the default when its key
 * is missing, so the first read creates the key; each setter stores the value and applies it at
 * once. Init applies all three settings a single time, and only once MasterAudio.SafeInstance is
 * non-null, so an early call leaves initialized false and a later call tries again.
 */
namespace TorsaRen
{
    using DarkTonic.MasterAudio;
    using I2.Loc;
    using UnityEngine;

    public static class UserSettings
    {
        private const float DefaultVolume = 1f;
        private const string DefaultLanguage = "English";
        /// <summary>
        /// Default layout, written as its Str() text on first read.
        /// </summary>
        private static readonly KeyboardLayoutType DefaultKeyboardLayout = KeyboardLayoutType.QWERTY;
        private const string MasterVolumeID = "Master Volume";
        private const string MusicVolumeID = "Music Volume";
        private const string SoundsVolumeID = "Sounds Volume";
        private const string LanguageID = "I2 Language";
        private const string KeyboardLayoutID = "Keyboard Layout";
        private static bool initialized = false;

        public static float MasterVolume
        {
            get
            {
                if (!PlayerPrefs.HasKey("Master Volume"))
                {
                    PlayerPrefs.SetFloat("Master Volume", 1f);
                }
                return PlayerPrefs.GetFloat("Master Volume");
            }
            set
            {
                // Setters don't check initialized, so a change applies even before Init.
                PlayerPrefs.SetFloat("Master Volume", value);
                ApplyVolume();
            }
        }

        public static float MusicVolume
        {
            get
            {
                if (!PlayerPrefs.HasKey("Music Volume"))
                {
                    PlayerPrefs.SetFloat("Music Volume", 1f);
                }
                return PlayerPrefs.GetFloat("Music Volume");
            }
            set
            {
                PlayerPrefs.SetFloat("Music Volume", value);
                ApplyVolume();
            }
        }

        public static float SoundsVolume
        {
            get
            {
                if (!PlayerPrefs.HasKey("Sounds Volume"))
                {
                    PlayerPrefs.SetFloat("Sounds Volume", 1f);
                }
                return PlayerPrefs.GetFloat("Sounds Volume");
            }
            set
            {
                PlayerPrefs.SetFloat("Sounds Volume", value);
                ApplyVolume();
            }
        }

        public static string Language
        {
            get
            {
                if (!PlayerPrefs.HasKey("I2 Language"))
                {
                    PlayerPrefs.SetString("I2 Language", "English");
                }
                return PlayerPrefs.GetString("I2 Language");
            }
            set
            {
                PlayerPrefs.SetString("I2 Language", value);
                ApplyLanguage();
            }
        }

        public static KeyboardLayoutType KeyboardLayout
        {
            get
            {
                if (!PlayerPrefs.HasKey("Keyboard Layout"))
                {
                    PlayerPrefs.SetString("Keyboard Layout", DefaultKeyboardLayout.Str());
                }
                // Stored as text and parsed back with ToEnum.
                return PlayerPrefs.GetString("Keyboard Layout").ToEnum<KeyboardLayoutType>();
            }
            set
            {
                PlayerPrefs.SetString("Keyboard Layout", value.Str());
                ApplyKeyboardLayout();
            }
        }

        public static void Init()
        {
            // The flag is set only after MasterAudio exists, so repeated calls apply the settings
            // just once.
            if (!initialized && MasterAudio.SafeInstance != null)
            {
                initialized = true;
                ApplyLanguage();
                ApplyVolume();
                ApplyKeyboardLayout();
            }
        }

        public static void ApplyKeyboardLayout()
        {
            InputIds.SetBindings(KeyboardLayout);
        }

        public static void ApplyLanguage()
        {
            // Reads Language, which stores English on first use if no language is saved.
            LocalizationManager.CurrentLanguage = Language;
        }

        public static void ApplyVolume()
        {
            // Volumes multiply: sounds 0.5 and master 0.8 give MasterAudio a master level of 0.4,
            // so its master level carries the sound-effects volume while the playlist level
            // carries music.
            MasterAudio.MasterVolumeLevel = SoundsVolume * MasterVolume;
            MasterAudio.PlaylistMasterVolume = MusicVolume * MasterVolume;
        }

        public enum KeyboardLayoutType
        {
            QWERTY,
            AZERTY
        }
    }
}
