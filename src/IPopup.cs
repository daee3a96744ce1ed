/*
 * Popup contract: open, close, expose its transform and a background flag.
 */
using UnityEngine;

public interface IPopup
{
    void Open();

    void Close();

    Transform GetTransform();

    bool ShowBackground { get; }
}
