/*
 * Defines a Create-menu settings asset that holds a single float chance named ChanceCardBlueBasic.
 */
using UnityEngine;

namespace Assets.Scripts.Data.Settings
{
    [CreateAssetMenu(fileName = "Card drawing settings", menuName = "Settings/CardDrawing", order = 1264)]
    public class CardDrawingSettings : ScriptableObject
    {
        public float ChanceCardBlueBasic;
    }
}
