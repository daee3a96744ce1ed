/*
 * Declares inspector attributes that carry data for property drawers: a note shown in place of a
 * field, an enum-flags marker, a condition tying a field's visibility to a named bool, and a fixed
 * or method-supplied list of strings. These classes only hold data, and none of them draws
 * anything.
 */
using System;
using UnityEngine;

public class ChangeIntoNoteAttribute : PropertyAttribute
{
    public readonly string Note;
    public readonly bool UseHelpBox;

    public ChangeIntoNoteAttribute(string note = "", bool useHelpBox = false)
    {
        this.Note = note;
        this.UseHelpBox = useHelpBox;
    }
}

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute() { }
}

public class ShowConditionalAttribute : PropertyAttribute
{
    /// <summary>
    /// Holds the name of the bool field to check, as in "_setCustomAmbientVolume" on
    /// AudioAmbientTrigger.
    /// </summary>
    public readonly string HideBoolean;
    public readonly bool ShowWhenBool;

    public ShowConditionalAttribute(string booleanName, bool showWhenBool = true)
    {
        this.HideBoolean = booleanName;
        this.ShowWhenBool = showWhenBool;
    }
}

public class StringList : PropertyAttribute
{
    public delegate string[] GetStringList();

    public string[] List { get; private set; }

    public StringList(params string[] list)
        => this.List = list;

    public StringList(Type type, string methodName)
    {
        // GetMethod finds only a public method. Invoke with a null target needs that method to be
        // static and parameterless. If the method is missing or its result is not a string[], List
        // stays null.
        var info = type.GetMethod(methodName);
        if (info != null)
            this.List = info.Invoke(null, null) as string[];
        else
            Debug.LogError("NO SUCH METHOD " + methodName + " FOR " + type);
    }
}
