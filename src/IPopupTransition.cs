/*
 * Popup transition contract whose in-animation reports completion through a callback.
 */
using System;

public interface IPopupTransition
{
    void AnimateIn(Action onComplete);
}
