/*
 * ScriptableObject asset wrapping a Hero with its attack and hit audio events. Reading Hero or
 * calling CreateHeroData returns the result of DeepClone on the stored hero, or null when none is
 * assigned; equality between holders compares hero ids.
 */
using CompoundAudio;
using CoreGame.Data.Characters;
using UnityEngine;
using UnityEngine.Serialization;
using Extensions;

[CreateAssetMenu]
public class HeroDataHolder : ScriptableObject
{
    /// <summary>
    /// FormerlySerializedAs lets data saved under the field name Hero load into _hero.
    /// </summary>
    [FormerlySerializedAs("Hero")]
    [SerializeField]private Hero _hero;
    [SerializeField] private BaseAudioEvent _attackAudioEvent;
    [SerializeField] private BaseAudioEvent _hitAudioEvent;

    /// <summary>
    /// Not cached: each access calls CreateHeroData and builds a new clone.
    /// </summary>
    public Hero Hero => CreateHeroData();

    public string HeroId => _hero.Id;
    public BaseAudioEvent AttackAudioEvent => _attackAudioEvent;
    public BaseAudioEvent HitAudioEvent => _hitAudioEvent;

    public Hero CreateHeroData()
    {
        // The null check means an unassigned hero yields null rather than calling DeepClone.
        return _hero == null ? null : _hero.DeepClone();
    }

    #region Overriden operators

    public static bool operator ==(HeroDataHolder dataHolder1, HeroDataHolder dataHolder2)
    {
        if ((object)dataHolder1 != null)
        {
            return dataHolder1.Equals(dataHolder2);
        }
        return (object)dataHolder2 == null;
    }

    public static bool operator !=(HeroDataHolder dataHolder1, HeroDataHolder dataHolder2)
    {
        return !(dataHolder1 == dataHolder2);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        var dataHolder = obj as HeroDataHolder;

        return dataHolder != null && Equals(dataHolder);
    }

    public bool Equals(HeroDataHolder dataHolder)
    {
        if ((object)dataHolder == null)
        {
            return false;
        }

        // Both holders need a hero assigned, since HeroId reads _hero.Id.
        return HeroId.Equals(dataHolder.HeroId);
    }

    public override int GetHashCode()
    {
        return (base.GetHashCode());
    }
    #endregion

    [ContextMenu("Export")]
    public void ExportToJson() { }
}
