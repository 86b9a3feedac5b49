/*
 * Options screen that loads the stored keyboard layout, language and three volume levels into its
 * button groups and sliders. It writes every slider change straight back to UserSettings. The
 * sliders are found by name in Start, where the listeners are also attached, and the listeners are
 * removed in OnDestroy.
 */
using UnityEngine;
using TorsaRen.UI;
using TorsaRen;
using UnityEngine.UI;

namespace system
{
    /// <summary>
    /// Screen displayed when options button is pressed and manages options like input type, sound setting, etc
    /// </summary>
    public class ScreenOptions : SGUIElement
    {
        [SerializeField]
        private SGButtonGroup btnGroupLanguage;
        [SerializeField]
        private SGButtonGroup btnGroupKeyboard;

        private Slider sliderMaster;
        private Slider sliderMusic;
        private Slider sliderEffects;

        // Functions \\
        protected override void Start()
        {
            base.Start();
            // The sliders must be named "SliderMaster", "SliderMusic" and "SliderEffects".
            sliderMaster = gameObject.GetComponentNamed<Slider>("SliderMaster");
            sliderMusic = gameObject.GetComponentNamed<Slider>("SliderMusic");
            sliderEffects = gameObject.GetComponentNamed<Slider>("SliderEffects");

            // Selects the button whose name matches the stored layout. The language group is
            // optional.
            btnGroupKeyboard.SelectByName(UserSettings.KeyboardLayout.Str());
            if(btnGroupLanguage != null)
            {
                btnGroupLanguage.SelectByName(UserSettings.Language);
            }
            sliderMaster.normalizedValue = UserSettings.MasterVolume;
            sliderMusic.normalizedValue = UserSettings.MusicVolume;
            sliderEffects.normalizedValue = UserSettings.SoundsVolume;
            // Filling in the percentage labels once here is needed because setting normalizedValue
            // does not go through the listeners, which are added below.
            setVolume();

            // Events
            btnGroupKeyboard.OnSelect += onKeyboardChange;
            // Each slider change calls setVolume, which reads and saves all three sliders
            // together.
            sliderMaster.onValueChanged.AddListener((float a) => setVolume());
            sliderMusic.onValueChanged.AddListener((float a) => setVolume());
            sliderEffects.onValueChanged.AddListener((float a) => setVolume());
        }

        protected override void OnDestroy()
        {
            // Null checks are needed because Start may not have run before the object is
            // destroyed.
            if(btnGroupKeyboard != null)
            {
                btnGroupKeyboard.OnSelect -= onKeyboardChange;
            }
            if(sliderMaster != null)
            {
                sliderMaster.onValueChanged.RemoveAllListeners();
            }
            if(sliderMusic != null)
            {
                sliderMusic.onValueChanged.RemoveAllListeners();
            }
            if(sliderEffects != null)
            {
                sliderEffects.onValueChanged.RemoveAllListeners();
            }
        }


        private void onKeyboardChange(SGButton b)
        {
            // Button names are parsed as KeyboardLayoutType members, so each keyboard button must
            // be named after one.
            UserSettings.KeyboardLayout = b.name.ToEnum<UserSettings.KeyboardLayoutType>();
        }

        private void setVolume()
        {
            float masterVol = sliderMaster.normalizedValue;
            float musicVol = sliderMusic.normalizedValue;
            float effectsVol = sliderEffects.normalizedValue;

            // Labels show whole percentages rounded down, so 0.756 displays as 75. Each slider
            // needs a child Text named "Value".
            sliderMaster.gameObject.GetComponentNamed<Text>("Value").text = Mathf.Floor(masterVol * 100f).Str();
            sliderMusic.gameObject.GetComponentNamed<Text>("Value").text = Mathf.Floor(musicVol * 100f).Str();
            sliderEffects.gameObject.GetComponentNamed<Text>("Value").text = Mathf.Floor(effectsVol * 100f).Str();

            UserSettings.MasterVolume = masterVol;
            UserSettings.MusicVolume = musicVol;
            UserSettings.SoundsVolume = effectsVol;
        }
    }
}
