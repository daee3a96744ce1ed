/*
 * Runs three battle tutorials as step-by-step sequences, using the tutorial index (0, 1 or 2) and
 * stage number kept in the shared battle data. Each trigger method first checks that the tutorial
 * index matches and that the stage is exactly the one before its own; only then does it act. When
 * it acts, it switches on its stage object, may open the info box with a main and an extra
 * localization key, and moves the stage forward by one. When the info box closes, every stage
 * object is hidden, and certain stages go straight on to the next trigger. The last part of each
 * tutorial sets the shared finished flag.
 */
using UnityEngine;

public class BattleTutorialManager : SingletonMonoBehaviour<BattleTutorialManager>
{
    /// <summary>
    /// One info box serves all three tutorials; its close event is what moves some stages forward
    /// without outside calls.
    /// </summary>
    [SerializeField] private TutorialInfoBox _tutorialInfoBox;
    /// <summary>
    /// These keys go to TutorialInfoBox.SetText, where each one may be swapped for a
    /// gamepad-specific variant; the "Add" keys fill the box's second text field.
    /// </summary>
    [SerializeField] private string _text1Tut1 = "Tutorial/Battle1_Text1";
    [SerializeField] private string _text1AddTut1 = "Tutorial/Battle1_Text1_Add";
    [SerializeField] private string _text2Tut1 = "Tutorial/Battle1_Text2";
    [SerializeField] private string _text2AddTut1 = "Tutorial/Battle1_Text2_Add";
    [SerializeField] private string _text3Tut1 = "Tutorial/Battle1_Text3";
    [SerializeField] private string _text3AddTut1 = "Tutorial/Battle1_Text3_Add";
    [SerializeField] private string _text4Tut1 = "Tutorial/Battle1_Text4";
    [SerializeField] private string _text4AddTut1 = "Tutorial/Battle1_Text4_Add";
    [SerializeField] private string _text1Tut2 = "Tutorial/Battle2_Text1";
    [SerializeField] private string _text1AddTut2 = "Tutorial/Battle2_Text1_Add";
    [SerializeField] private string _text2Tut2 = "Tutorial/Battle2_Text2";
    [SerializeField] private string _text2AddTut2 = "Tutorial/Battle2_Text2_Add";
    [SerializeField] private string _text3Tut2 = "Tutorial/Battle2_Text3";
    [SerializeField] private string _text3AddTut2 = "Tutorial/Battle2_Text3_Add";
    [SerializeField] private string _text4Tut2 = "Tutorial/Battle2_Text4";
    [SerializeField] private string _text4AddTut2 = "Tutorial/Battle2_Text4_Add";
    [SerializeField] private string _text1Tut3 = "Tutorial/Battle3_Text1";
    [SerializeField] private string _text1AddTut3 = "Tutorial/Battle3_Text1_Add";
    [SerializeField] private string _text2Tut3 = "Tutorial/Battle3_Text2";
    [SerializeField] private string _text2AddTut3 = "Tutorial/Battle3_Text2_Add";
    [SerializeField] private string _text3Tut3 = "Tutorial/Battle3_Text3";
    [SerializeField] private string _text3AddTut3 = "Tutorial/Battle3_Text3_Add";
    
    /// <summary>
    /// Each trigger switches on its own stage object, and HideTutorial switches off all 22 of them
    /// every time it runs, so every one must be assigned in the inspector.
    /// </summary>
    [SerializeField] private GameObject _stage1Tut1;
    [SerializeField] private GameObject _stage2Tut1;
    [SerializeField] private GameObject _stage3Tut1;
    [SerializeField] private GameObject _stage4Tut1;
    [SerializeField] private GameObject _stage5Tut1;
    [SerializeField] private GameObject _stage6Tut1;
    [SerializeField] private GameObject _stage7Tut1;
    [SerializeField] private GameObject _stage8Tut1;

    [SerializeField] private GameObject _stage1Tut2;
    [SerializeField] private GameObject _stage2Tut2;
    [SerializeField] private GameObject _stage3Tut2;
    [SerializeField] private GameObject _stage4Tut2;
    [SerializeField] private GameObject _stage5Tut2;
    [SerializeField] private GameObject _stage6Tut2;
    [SerializeField] private GameObject _stage7Tut2;
    [SerializeField] private GameObject _stage8Tut2;

    [SerializeField] private GameObject _stage1Tut3;
    [SerializeField] private GameObject _stage2Tut3;
    [SerializeField] private GameObject _stage3Tut3;
    [SerializeField] private GameObject _stage4Tut3;
    [SerializeField] private GameObject _stage5Tut3;
    [SerializeField] private GameObject _stage6Tut3;

    /// <summary>
    /// Stays null until TriggerPart5Tut3 creates it; HideTutorial unregisters it but keeps the
    /// reference.
    /// </summary>
    private UiInputContext _onlyRedrawInputContext;
    
    /// <summary>
    /// Read fresh on every access, so the stage progress lives in GameData.Current and not in this
    /// component.
    /// </summary>
    private Assets.Scripts.CoreGame.Data.Game.BattleTutorialData TutorialData => GameData.Current.BattleData.TutorialData;
    
    /// <summary>
    /// Paired with OnDisable, so a disabled manager ignores the box closing.
    /// </summary>
    private void OnEnable()
    {
        _tutorialInfoBox.InfoBoxClosed += InfoBoxClosed;
    }
    
    private void OnDisable()
    {
        _tutorialInfoBox.InfoBoxClosed -= InfoBoxClosed;
    }

    /// <summary>
    /// Decides the next step when the box closes. Example for tutorial 0: part 1 sets stage 1, and
    /// closing its box calls TriggerPart2Tut1, which reopens the box at stage 2. Closing that calls
    /// TriggerPart3Tut1 (stage 3), which opens no box, so parts 4 and 5 must be triggered from
    /// elsewhere. Closing part 5's box at stage 5 leads on to part 6.
    /// </summary>
    private void InfoBoxClosed()
    {
        // Hiding has to come first, because the next trigger switches on its own stage object and
        // hiding afterwards would switch it straight off again.
        HideTutorial();
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 1)
        {
            TriggerPart2Tut1();
        }
        else if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 2)
        {
            TriggerPart3Tut1();
        }
        else if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 5)
        {
            TriggerPart6Tut1();
        }
        
        else if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 1)
        {
            TriggerPart2Tut2();
        }
        else if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 2)
        {
            TriggerPart3Tut2();
        }
        else if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 5)
        {
            TriggerPart6Tut2();
        }
        
        else if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 1)
        {
            TriggerPart2Tut3();
        }
        else if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 4)
        {
            TriggerPart5Tut3();
        }
    }
    
    public bool IsTutorialFinished() => TutorialData.IsTutorialFinished;

    #region Tut1
    /// <summary>
    /// Entry point of tutorial 0. It only acts at stage 0, so later calls do nothing once it has
    /// run.
    /// </summary>
    public void TriggerPart1Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 0)
        {
            // Show comes before SetText, so the container is active before its texts are filled
            // in.
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text1Tut1, _text1AddTut1);
            TutorialData.CurrentTutorialStage = 1;
            _stage1Tut1.gameObject.SetActive(true);
        }
    }
    
    public void TriggerPart2Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 1)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text2Tut1, _text2AddTut1);
            TutorialData.CurrentTutorialStage = 2;
            _stage2Tut1.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Reached only from InfoBoxClosed at stage 2. It opens no box, so no close event follows it.
    /// </summary>
    public void TriggerPart3Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 2)
        {
            _stage3Tut1.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 3;
        }
    }
    
    /// <summary>
    /// Not reached from InfoBoxClosed; code elsewhere must call it once stage 3 is set.
    /// </summary>
    public void TriggerPart4Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 3)
        {
            _stage4Tut1.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 4;
        }
    }
    
    public void TriggerPart5Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 4)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text3Tut1, _text3AddTut1);
            TutorialData.CurrentTutorialStage = 5;
            _stage5Tut1.gameObject.SetActive(true);
        }
    }
    
    public void TriggerPart6Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 5)
        {
            _stage6Tut1.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 6;
        }
    }
    
    /// <summary>
    /// Also triggered from elsewhere: stage 6 has no chaining entry in InfoBoxClosed.
    /// </summary>
    public void TriggerPart7Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 6)
        {
            _stage7Tut1.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 7;
        }
    }
    
    /// <summary>
    /// The finished flag is set as soon as the last box opens, not when it closes. Stage 8 has no
    /// entry in InfoBoxClosed, so closing this box only hides the objects.
    /// </summary>
    public void TriggerPart8Tut1()
    {
        if (TutorialData.CurrentTutorial == 0 && TutorialData.CurrentTutorialStage == 7)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text4Tut1, _text4AddTut1);
            TutorialData.IsTutorialFinished = true;
            TutorialData.CurrentTutorialStage = 8;
            _stage8Tut1.gameObject.SetActive(true);
        }
    }
    #endregion
    
    #region Tut2
    /// <summary>
    /// Tutorial 1 copies tutorial 0 step for step with the Battle2 keys, and InfoBoxClosed chains
    /// it at the same stages 1, 2 and 5.
    /// </summary>
    public void TriggerPart1Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 0)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text1Tut2, _text1AddTut2);
            TutorialData.CurrentTutorialStage = 1;
            _stage1Tut2.gameObject.SetActive(true);
        }
    }
    
    public void TriggerPart2Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 1)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text2Tut2, _text2AddTut2);
            TutorialData.CurrentTutorialStage = 2;
            _stage2Tut2.gameObject.SetActive(true);
        }
    }
    
    public void TriggerPart3Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 2)
        {
            _stage3Tut2.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 3;
        }
    }
    
    public void TriggerPart4Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 3)
        {
            _stage4Tut2.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 4;
        }
    }
    
    public void TriggerPart5Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 4)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text3Tut2, _text3AddTut2);
            TutorialData.CurrentTutorialStage = 5;
            _stage5Tut2.gameObject.SetActive(true);
        }
    }
    
    public void TriggerPart6Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 5)
        {
            _stage6Tut2.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 6;
        }
    }
    
    public void TriggerPart7Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 6)
        {
            _stage7Tut2.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 7;
        }
    }
    
    public void TriggerPart8Tut2()
    {
        if (TutorialData.CurrentTutorial == 1 && TutorialData.CurrentTutorialStage == 7)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text4Tut2, _text4AddTut2);
            TutorialData.IsTutorialFinished = true;
            TutorialData.CurrentTutorialStage = 8;
            _stage8Tut2.gameObject.SetActive(true);
        }
    }
    #endregion
    
    #region Tut3
    public void TriggerPart1Tut3()
    {
        if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 0)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text1Tut3, _text1AddTut3);
            TutorialData.CurrentTutorialStage = 1;
            _stage1Tut3.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// In tutorial 2 only the second part is reached by closing the first box; it switches on its
    /// stage object without a box.
    /// </summary>
    public void TriggerPart2Tut3()
    {
        if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 1)
        {
            _stage2Tut3.gameObject.SetActive(true);
            TutorialData.CurrentTutorialStage = 2;
        }
    }
    
    public void TriggerPart3Tut3()
    {
        if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 2)
        {
            TutorialData.CurrentTutorialStage = 3;
            _stage3Tut3.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Opens the box with the second text pair. Closing it at stage 4 runs TriggerPart5Tut3 through
    /// InfoBoxClosed.
    /// </summary>
    public void TriggerPart4Tut3()
    {
        if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 3)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text2Tut3, _text2AddTut3);
            TutorialData.CurrentTutorialStage = 4;
            _stage4Tut3.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Besides its stage object, this part registers an input context whose only registered action
    /// is BattleRedraw. It stays registered until the next HideTutorial, which runs when the box
    /// opened by TriggerPart6Tut3 closes.
    /// </summary>
    public void TriggerPart5Tut3()
    {
        if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 4)
        {
            TutorialData.CurrentTutorialStage = 5;
            _stage5Tut3.gameObject.SetActive(true);
            
            // The stage check means a new context is built only once per pass through stage 4.
            _onlyRedrawInputContext = new UiInputContext(true, null);
            _onlyRedrawInputContext.RegisterInputAction(InputActions.BattleRedraw, null);
            UiInputListener.RegisterContext(_onlyRedrawInputContext);
        }
    }
    
    /// <summary>
    /// Last part of tutorial 2: it opens the final box and sets the shared finished flag. Stage 6
    /// has no entry in InfoBoxClosed.
    /// </summary>
    public void TriggerPart6Tut3()
    {
        if (TutorialData.CurrentTutorial == 2 && TutorialData.CurrentTutorialStage == 5)
        {
            _tutorialInfoBox.Show();
            _tutorialInfoBox.SetText(_text3Tut3, _text3AddTut3);
            TutorialData.IsTutorialFinished = true;
            TutorialData.CurrentTutorialStage = 6;
            _stage6Tut3.gameObject.SetActive(true);
        }
    }
    #endregion
    
    /// <summary>
    /// Public, and also the first step of InfoBoxClosed. It switches off the stage objects of all
    /// three tutorials, whichever one is running.
    /// </summary>
    public void HideTutorial()
    {
        if (_onlyRedrawInputContext != null)
        {
            UiInputListener.UnregisterContext(_onlyRedrawInputContext);
        }

        #region Tut1
        _stage1Tut1.gameObject.SetActive(false);
        _stage2Tut1.gameObject.SetActive(false);
        _stage3Tut1.gameObject.SetActive(false);
        _stage4Tut1.gameObject.SetActive(false);
        _stage5Tut1.gameObject.SetActive(false);
        _stage6Tut1.gameObject.SetActive(false);
        _stage7Tut1.gameObject.SetActive(false);
        _stage8Tut1.gameObject.SetActive(false);
        #endregion

        #region Tut2
        _stage1Tut2.gameObject.SetActive(false);
        _stage2Tut2.gameObject.SetActive(false);
        _stage3Tut2.gameObject.SetActive(false);
        _stage4Tut2.gameObject.SetActive(false);
        _stage5Tut2.gameObject.SetActive(false);
        _stage6Tut2.gameObject.SetActive(false);
        _stage7Tut2.gameObject.SetActive(false);
        _stage8Tut2.gameObject.SetActive(false);
        #endregion
        
        #region Tut3
        _stage1Tut3.gameObject.SetActive(false);
        _stage2Tut3.gameObject.SetActive(false);
        _stage3Tut3.gameObject.SetActive(false);
        _stage4Tut3.gameObject.SetActive(false);
        _stage5Tut3.gameObject.SetActive(false);
        _stage6Tut3.gameObject.SetActive(false);
        #endregion
    }
}
