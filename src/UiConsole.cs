/*
 * Drives the developer console and debug hotkeys by polling keys every frame. Console keys work
 * only in the editor or when the console command-line argument is given. They toggle or close
 * UiConsolePanel, submit the typed command to ConsoleController and print the reply, browse sent
 * commands and list matching commands. When the panel opens, the input field is focused after a
 * short delay, and when it closes the text is cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiConsole : MonoBehaviour
{
    public InputField InputField;
    public Text OldMessageRef;
    public UiConsolePanel Panel;
    public bool Debug;

    /// <summary>
    /// Seconds between the panel's enable event and focusing the input field.
    /// </summary>
    const float DelayDelta = 0.3f;

    ConsoleController _controller = new ConsoleController();
    List<string> _commandsUsed = new List<string>();
    /// <summary>
    /// History cursor: -1 before any command, then Count right after a submit, so the next Up lands
    /// on the newest command.
    /// </summary>
    int _lastArrowIndex = -1;

    void Start()
    {
        Panel.OnPanelEnabled += delegate(){ Invoke(nameof(DelayedCall),DelayDelta); };
        Panel.OnPanelDisabled += delegate { InputField.text = string.Empty; };
        if (CommandLineArgs.HasArg(CommandLineArgs.Console))
        {
            UnityEngine.Debug.Log("Command console enabled.");
        }
    }

    void DelayedCall()
    {
        InputField.ActivateInputField();
    }

    void Update()
    {
        if(Application.isEditor || CommandLineArgs.HasArg(CommandLineArgs.Console))         
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.BackQuote) || UnityEngine.Input.GetKeyUp(KeyCode.F10))
            {
                Panel.ChangeState();
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                Panel.SetState(false);
            }

            // The text is stored in history and sent before the field is cleared and refocused,
            // since both steps read it.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Return) && Panel.IsActive && !InputField.text.Equals(string.Empty))
            {
                AddCommandToLastUsed();
                ProcessAndPrintText();
                InputField.text = string.Empty;
                InputField.ActivateInputField();
            }


            // Up moves back one entry and wraps to the newest: with three commands and the cursor
            // at 3 after a submit, Up shows index 2, and from 0 it wraps to 2.
            if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow) && Panel.IsActive)
            {
                if (_commandsUsed.Count > 0)
                {
                    if (_lastArrowIndex - 1 >= 0)
                    {
                        _lastArrowIndex--;
                    }
                    else
                    {
                        _lastArrowIndex = _commandsUsed.Count - 1;
                    }

                    ShowLastCommand();
                }
            }

            // Down moves forward and wraps to the oldest: with three commands and the cursor at 3
            // after a submit, Down shows index 0.
            if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow) && Panel.IsActive)
            {
                if (_commandsUsed.Count > 0)
                {
                    if (_lastArrowIndex + 1 >= _commandsUsed.Count)
                    {
                        _lastArrowIndex = 0;
                    }
                    else
                    {
                        _lastArrowIndex++;
                    }

                    ShowLastCommand();
                }
            }

            if (UnityEngine.Input.GetKeyDown(KeyCode.Tab) && Panel.IsActive)
            {
                OldMessageRef.text += string.Format("{0}\n", _controller.GetAvailableCommands(InputField.text));
            }
        }
        
        // In the editor the hotkeys need EnableKeyboardDebugs on; in a build with the console
        // argument they need it off. Each fires only while the panel's GameObject is inactive.
        if ((_controller.EnableKeyboardDebugs && Application.isEditor) ||
            (CommandLineArgs.HasArg(CommandLineArgs.Console) && !_controller.EnableKeyboardDebugs))
        {
            //hack teleport move player character 
            if (UnityEngine.Input.GetKeyDown(KeyCode.K) && !Panel.gameObject.activeSelf)
            {
                _controller.ForwardCommand("c_tp");
            }

            //hack invincibility for player
            if (UnityEngine.Input.GetKeyDown(KeyCode.G) && !Panel.gameObject.activeSelf)
            {
                _controller.ForwardCommand("c_god true");
            }


            if (UnityEngine.Input.GetKeyDown(KeyCode.C) && !Panel.gameObject.activeSelf)
            {
                _controller.ForwardCommand("ch_stat");
            }

            //hack to turn off all patrols
            if (UnityEngine.Input.GetKeyDown(KeyCode.F) && !Panel.gameObject.activeSelf)
            {
                _controller.ForwardCommand("debugai");
            }

            //hack to turn off  pathfinding

            if (UnityEngine.Input.GetKeyDown(KeyCode.B) && !Panel.gameObject.activeSelf)
            {
                _controller.ForwardCommand("debugnavmesh");
            }
        }
    }
    
    public void TryResetDebugEnemyAi()
    {
    }

    /// <summary>
    /// With Debug set, an IMGUI button also toggles the panel.
    /// </summary>
    private void OnGUI()
    {
        if (Debug)
        {
            if (GUILayout.Button("Open console"))
            {
                Panel.ChangeState();
            }
        }
    }


    void ShowLastCommand()
    {
        string show = _commandsUsed[_lastArrowIndex];
        InputField.text = show;
        InputField.caretPosition = show.Length;
    }

    void AddCommandToLastUsed()
    {
        if (!InputField.text.Equals(string.Empty))
        {
            _commandsUsed.Add(InputField.text);
            _lastArrowIndex = _commandsUsed.Count;
        }
    }

    /// <summary>
    /// An empty or null reply is printed as "success." after the echoed command.
    /// </summary>
    void ProcessAndPrintText()
    {
        string response = _controller.ForwardCommand(InputField.text);

        OldMessageRef.text += string.Format("{0} : {1}\n",
            InputField.text, string.IsNullOrEmpty(response) ? "success." : response);
    }
}
