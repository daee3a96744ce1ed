/*
 * Shows the campaign introduction once and lets the player skip it by holding the left mouse
 * button. Awake hides the canvas if the introduction was already shown. Otherwise it marks it
 * shown at once, fills the texts for a first or later run and registers a mouse-down callback with
 * InputManager. Each press restarts a coroutine that fills a skip indicator while the button is
 * held. Reaching _skipDelay deactivates the canvas, and OnDisable removes the callback.
 */
using System.Collections;
using DG.Tweening;
using Extensions;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class IntroductionCanvasManager : MonoBehaviour
{
    /// <summary>
    /// Seconds the button must be held to skip.
    /// </summary>
    [SerializeField]
    private float _skipDelay = 0.5f;

    [SerializeField]
    private TextMeshProUGUI _mainText;

    [SerializeField]
    private TextMeshProUGUI _part1Text;

    [SerializeField]
    private TextMeshProUGUI _part2Text;

    [SerializeField]
    private TextMeshProUGUI _part3Text;
    
    [SerializeField]
    private CanvasGroup _skipIndicatorCanvasGroup;

    [SerializeField]
    private Image _skipIndicatorFill;

    private IEnumerator _skipIndicatorCoroutine;

    private static IntroductionsSettings IntroductionsSettings => GameSettings.IntroductionsSettings;


    private void Awake()
    {
        if (!ShouldShowIntroduction())
        {
            gameObject.SetActive(false);
            return;
        }

        // The flag is set as soon as the introduction appears, so it counts as shown even if it is
        // never skipped.
        GameData.Current.CampaignData.MapProgressData.IntroductionShown = true;
        _skipIndicatorCanvasGroup.alpha = 0.0f;

        SetupTextFields();

        InputManager.Instance.RegisterKeyDownCallback(BeginSkipCoroutine, KeyCode.Mouse0);
    }

    private void BeginSkipCoroutine()
    {
        // A new press stops any coroutine still running, so only one hold is timed at a time.
        if (_skipIndicatorCoroutine != null)
        {
            StopCoroutine(_skipIndicatorCoroutine);
        }

        _skipIndicatorCoroutine = SkipIndicatorCoroutine();
        StartCoroutine(_skipIndicatorCoroutine);
    }

    private IEnumerator SkipIndicatorCoroutine()
    {
        float skipTime = 0.0f;

        _skipIndicatorCanvasGroup.DOFade(1.0f, 0.1f);
        
        // The loop ends on release or once the hold reaches _skipDelay. With 0.5, releasing after
        // 0.3 seconds fades the indicator out, while holding for 0.5 seconds skips.
        while (Input.GetKey(KeyCode.Mouse0) && skipTime < _skipDelay)
        {
            float skipProgress = Mathf.Clamp01(skipTime / _skipDelay);
            _skipIndicatorFill.fillAmount = skipProgress;
            skipTime += Time.deltaTime;

            yield return null;
        }

        // A time below the delay means the button was released early, so the indicator fades out
        // and no skip happens.
        if (skipTime < _skipDelay)
        {
            _skipIndicatorCoroutine = null;

            _skipIndicatorCanvasGroup.DOFade(0.0f, 0.1f);

            yield break;
        }

        Skip();
        _skipIndicatorCoroutine = null;
    }

    private void Skip()
    {
        // To be sure we won't broke the game force this flag to be true
        GameData.Current.CampaignData.MapProgressData.IntroductionShown = true;
        gameObject.SetActive(false);
    }

    private void SetupTextFields()
    {
        // A count of 1 or less picks the first-run text, so a count of 0 gets it too.
        if (PlayerProfileData.Instance.PlayerMetaProgressionData.CampaignsStarted <= 1)
        {
            PopulateTextFields(IntroductionsSettings.FirstRunIntroduction);
        }
        else
        {
            PopulateTextFields(IntroductionsSettings.AnotherRunIntroduction);
        }
    }

    private void PopulateTextFields(IntroductionDataHolder introductionData)
    {
        _mainText.text = introductionData.MainText.TranslateNonEmpty();
        _part1Text.text = introductionData.Part1Text.TranslateNonEmpty();
        _part2Text.text = introductionData.Part2Text.TranslateNonEmpty();
        _part3Text.text = introductionData.Part3Text.TranslateNonEmpty();
    }

    private bool ShouldShowIntroduction()
    {
        return !GameData.Current.CampaignData.MapProgressData.IntroductionShown;
    }

    private void OnDisable()
    {
        // The IsInstantiated check keeps this from reaching for InputManager.Instance when no
        // instance exists.
        if (InputManager.IsInstantiated)
        {
            InputManager.Instance.UnregisterKeyDownCallback(BeginSkipCoroutine, KeyCode.Mouse0);
        }
    }
}
