/*
 * Reads the process command line on every call: a flag can be tested for presence, or the token
 * after it read as its value.
 */
using System;

public static class CommandLineArgs
{
    /// <summary>
    /// Used the -debugConsole argument to enable the debug console on a build. 
    /// </summary>
    public static readonly string Console = "-debugConsole";

    /// <summary>
    /// Returns the token after the first exact, case-sensitive match of name. Returns null when
    /// name is absent or is the last token.
    /// </summary>
    public static string GetArg(string name)
    {
        var args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == name && args.Length > i + 1)
            {
                return args[i + 1];
            }
        }

        return null;
    }
    /// <summary>
    /// The first pass counts the matches to size the array, and the second pass fills it. For "-a 1
    /// -a 2" this gives {"1", "2"}.
    /// </summary>
    public static string[] GetArgs(string name)
    {
        var args = Environment.GetCommandLineArgs();
        int counter = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == name && args.Length > i + 1)
            {
                counter++;
            }
        }

        string[] values = new string[counter];

        counter = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == name && args.Length > i + 1)
            {
                values[counter++] = args[i + 1];
            }
        }

        return values;
    }
    public static bool HasArg(string name)
    {
        var args = Environment.GetCommandLineArgs();
        foreach (string arg in args)
        {
            if (arg == name)
            {
                return true;
            }
        }

        return false;
    }
}
