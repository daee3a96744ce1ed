/// <summary>
/// One effect of a soul: its type plus generic int, string and status parameters whose meaning
/// depends on that type.
/// </summary>
[System.Serializable]
public class SoulsEffect
{
    public Assets.Scripts.CoreGame.Enumerations.SoulEffectType EffectType;
    public int paramInt1;
    public int paramInt2;
    public string paramString;
    public CoreGame.Data.Enumerations.StatusEffectType StatusEffectType;
    public CoreGame.Data.Enumerations.StatusEffectType StatusEffectType2;
}
