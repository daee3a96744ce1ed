/*
 * Debug mode is on inside the Unity editor, or in a build whose command line contains the debug
 * console argument. The command line is checked once, when the type is initialized.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public static class DebugConsoleManager
{
    public const string DebugConsoleArgument = "-debugConsole";
    
    private static bool _isInDebugMode;

    public static bool IsInDebugMode => Application.isEditor || _isInDebugMode;

    static DebugConsoleManager()
    {
        _isInDebugMode = Environment.CommandLine.Contains(DebugConsoleArgument);
    }
}
