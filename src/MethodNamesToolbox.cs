using System;
using System.Linq.Expressions;

/// <summary>
/// Helper class for IL2CPP obfuscation situations, allows us to get names of methods and variables without use of
/// a string with the function/instance name, which disappears when the game is build with IL2CPP backend.
/// </summary>
public static class MethodNamesToolbox
{
    /// <summary>
    /// Returns the method name specified as lamba, for example GetFormattedMethodName(() -> DoStuff))
    /// </summary>
    public static string GetFormattedMethodName<T>(Expression<Func<T>> propertyAccessor)
    {
        // The name comes from the expression tree rather than a string literal, then gets spaces
        // before capitals, so for instance "DoStuff" becomes "Do Stuff".
        return Tools.TextToolbox.AddSpacesBeforeCapitalLetters(NameofExtensions.@nameof(propertyAccessor), true);
    }
    
    /// <summary>
    /// Returns the instance name specified as lambda, for example GetFormattedMethodName(a -> a.DoStuff()). First parameter is type of a, second the return value of DoStuff
    /// </summary>
    public static string GetFormattedMethodName<T, TT>(Expression<Func<T, TT>> propertyAccessor)
    {
        // This is the same as the overload above, but the lambda takes a parameter of type T.
        return Tools.TextToolbox.AddSpacesBeforeCapitalLetters(NameofExtensions.@nameof(propertyAccessor), true);
    }
}
