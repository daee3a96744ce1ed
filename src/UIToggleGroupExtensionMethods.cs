using UnityEngine.UI;

public static class UIToggleGroupExtensionMethods
{
    /// <summary>
    /// Returns is on toggle
    /// </summary>
    /// <param name="toggleGroup"></param>
    /// <returns>"Active toggle or null if no one toggle is on"</returns>
    public static Toggle GetActive(this ToggleGroup toggleGroup)
    {
        // If several toggles are on, the first in ActiveToggles order is returned.
        foreach (Toggle t in toggleGroup.ActiveToggles())
        {
            if (t.isOn)
            {
                return t;
            }
        }
        
        // Reached when no toggle is on, which a group that allows switch-off permits.
        return null;
    }
}
