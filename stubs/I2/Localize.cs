// Stand-in for the I2 Localization plug-in (package not here).
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace I2.Loc
{
    /// <summary>Puts the translation of its term into the text component on its object when enabled and when the language changes.</summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;

        /// <summary>The term used at the last localization.</summary>
        public string FinalTerm;

        /// <summary>Invoked after each localization, once the text was set.</summary>
        public UnityEvent LocalizeEvent = new UnityEvent();

        private string _lastLocalizedLanguage;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        private void OnEnable()
        {
            LocalizationManager.Register(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.Unregister(this);
        }

        private void OnDestroy()
        {
            LocalizationManager.Unregister(this);
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        /// <summary>A term with no translation leaves the text as it is.</summary>
        public void OnLocalize(bool Force = false)
        {
            string language = LocalizationManager.CurrentLanguage;
            if (!Force && _lastLocalizedLanguage == language)
            {
                return;
            }

            _lastLocalizedLanguage = language;
            FinalTerm = mTerm;
            if (string.IsNullOrEmpty(FinalTerm))
            {
                return;
            }

            if (LocalizationManager.TryGetTranslation(FinalTerm, out string translation))
            {
                SetText(translation);
            }

            LocalizeEvent?.Invoke();
        }

        private void SetText(string translation)
        {
            var textMeshPro = GetComponent<TMP_Text>();
            if (textMeshPro != null)
            {
                textMeshPro.text = translation;
                return;
            }

            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }
    }
}
