/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class ShopButton : MonoBehaviour
{
}
