namespace Assets.Scripts.CoreGame.Data.Souls
{
    /// <summary>
    /// Named points on the scale of SoulDataHolder.Value.
    /// </summary>
    public static class SoulValue
    {
        /// <summary>
        /// The lowest value a damned soul can have.
        /// </summary>
        public const int Pure = 0;
    }
}
