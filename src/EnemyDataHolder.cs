/*
 * ScriptableObject asset holding an enemy's data with its attack and hit audio, battle rewards,
 * damned sets and kill popup. Callers get copies rather than the stored Enemy: CreateEnemyData
 * copies it through a BinaryFormatter serialize and deserialize round trip, and TemporaryEnemyData
 * creates one such copy on first access and keeps it. Equality between holders compares their
 * enemy ids.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CompoundAudio;
using CoreGame.Data.Characters;
using Tools;
using UnityEngine;

/// <summary>
/// Enemy data serialized from Json configureation, created in designers panel.
/// To be assigned in Encounter table, used as simple data holder for Enemy object.
/// </summary>
[CreateAssetMenu]
public class EnemyDataHolder : ScriptableObject
{
    [SerializeField] private Enemy _enemy;
    [SerializeField] private BaseAudioEvent _attackAudioEvent;
    [SerializeField] private BaseAudioEvent _hitAudioEvent;
    [SerializeField] private BattleRewardData _battleRewardData;
    [SerializeField] private EnemyDamnedSet[] _damnedSets;
    [SerializeField] private EnemyKillPopupDataHolder _killPopupDataHolder;

    private Enemy _temporaryEnemyData;

    /// <summary>
    /// Created once and then reused, so every caller of TemporaryEnemyData shares the same copy,
    /// while CreateEnemyData returns a new one on each call.
    /// </summary>
    public Enemy TemporaryEnemyData => _temporaryEnemyData ?? (_temporaryEnemyData = CreateEnemyData());

    public string EnemyId => _enemy.Id;
    public BaseAudioEvent AttackAudioEvent => _attackAudioEvent;
    public BaseAudioEvent HitAudioEvent => _hitAudioEvent;
    public BattleRewardData BattleRewardData => _battleRewardData;
    public EnemyKillPopupDataHolder EnemyKillPopupDataHolder => _killPopupDataHolder;
    public EnemyDamnedSet[] EnemyDamnedSets => _damnedSets;

    public Enemy CreateEnemyData()
    {
        Enemy cloned;
        using (var ms = new MemoryStream())
        {
            var surrogateSelector = new SurrogateSelector();
            // The selector, passed by ref, is filled by ApplicationPlatform.AddSurrogates and then
            // given to the formatter for this round trip.
            ApplicationPlatform.AddSurrogates(ref surrogateSelector);

            var formatter = new BinaryFormatter
            {
                SurrogateSelector = surrogateSelector
            };

            formatter.Serialize(ms, _enemy);
            // Rewinds the stream so Deserialize reads the bytes just written instead of starting
            // at the end.
            ms.Position = 0;
            cloned = (Enemy)formatter.Deserialize(ms);
        }
        return cloned;
    }

    #region Overriden operators

    public static bool operator ==(EnemyDataHolder dataHolder1, EnemyDataHolder dataHolder2)
    {
        // Casting to object avoids recursing into this operator; a null left side equals only a
        // null right side.
        if ((object)dataHolder1 != null)
        {
            return dataHolder1.Equals(dataHolder2);
        }
        return (object)dataHolder2 == null;
    }

    public static bool operator !=(EnemyDataHolder dataHolder1, EnemyDataHolder dataHolder2)
    {
        return !(dataHolder1 == dataHolder2);
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        var dataHolder = obj as EnemyDataHolder;

        return dataHolder != null && Equals(dataHolder);
    }

    public bool Equals(EnemyDataHolder dataHolder)
    {
        if ((object)dataHolder == null)
        {
            return false;
        }

        // Two different holder assets with the same enemy id compare equal.
        return EnemyId.Equals(dataHolder.EnemyId);
    }

    public override int GetHashCode()
    {
        return (base.GetHashCode());
    }
    #endregion

    [ContextMenu("Import")]
    public void ImportFromJson() { }

    [ContextMenu("Import and rename")]
    public void ImportFromJsonAndRename() { }
}
