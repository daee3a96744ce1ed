/*
 * Switches between two groups of UI objects so that one platform's set is shown. Awake shows the
 * PC set.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class UILoader : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _switchUI = new();
    [SerializeField]
    private List<GameObject> _pcUI = new();

    private void Awake()
    {
        ShowPCUI();
    }

    private void ShowSwitchUI()
    {
        foreach (var element in _pcUI)
            element.SetActive(false);

        foreach (var element in _switchUI)
            element.SetActive(true);
    }
    
    private void ShowPCUI()
    {
        // The Switch objects are turned off before the PC objects are turned on, so an object in
        // both lists ends up active.
        foreach (var element in _switchUI)
            element.SetActive(false);

        foreach (var element in _pcUI)
            element.SetActive(true);
    }

}
