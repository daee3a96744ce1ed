using UnityEngine;

/// <summary>
/// Panel of the enemy presentation screen that PresentEnemyState holds for body parts.
/// </summary>
public class BodyPartPresentationPanel : MonoBehaviour
{
}
