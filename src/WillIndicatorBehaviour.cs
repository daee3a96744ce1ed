/*
 * Shows the unused indicator only while the state is not used.
 */
using UnityEngine;

public class WillIndicatorBehaviour : MonoBehaviour
{
    [SerializeField] private GameObject _unusedIndicator;

    public void SetUsedState(bool used)
    {
        _unusedIndicator.SetActive(!used);
    }
}
