/*
 * Declares an empty component with no fields or behaviour.
 */
using CoreGame;
using CoreGame.Data;
using UnityEngine;
using Tools;

public class SoulshardStele : MonoBehaviour
{
}
