/*
 * Deactivates its GameObject once DisableTime seconds have passed since it was last enabled, and
 * re-enabling restarts the countdown.
 */
using UnityEngine;

public class DisableByTime : MonoBehaviour
{
    public float DisableTime;

    private float _timeLeft;

    private void OnEnable()
    {
        _timeLeft = DisableTime;
    }

    private void Update()
    {
        // Checked before subtracting, so a DisableTime of zero deactivates on the first Update.
        if (_timeLeft <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            _timeLeft -= Time.deltaTime;
        }
    }
}
