using Assets.Scripts.CoreGame.Enumerations;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(fileName = "Damned Description", menuName = "Settings/DamnedDescription", order = 1201)]
public class DamnedDescription : ScriptableObject
{
    [SerializeField] private List<DamnedDescriptionData> _damnedDescriptionDatas = new List<DamnedDescriptionData>();

    /// <summary>
    /// The main method to unify the logic across the mechanic of getting a description for damned in case we have different settings for it
    /// </summary>
    public string GetDescription(SoulEffectType soulEffectType)
    {
        // Picks the first entry for the type; later duplicates are ignored.
        var damnedDescriptionDataInstance =
            _damnedDescriptionDatas.Where(x => x.EffectType == soulEffectType).FirstOrDefault();
        if (damnedDescriptionDataInstance == null)
            return null;

        // Both a missing entry and an empty key give null rather than an empty string.
        if (string.IsNullOrEmpty(damnedDescriptionDataInstance.Description))
            return null;

        // The key is passed to I2 Localization as is.
        return LocalizationManager.GetTranslation(damnedDescriptionDataInstance.Description);
    }
}
