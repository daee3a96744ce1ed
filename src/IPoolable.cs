/*
 * Pooled object contract: an active flag, plus disable and reset operations.
 */
using UnityEngine;

public interface IPoolable
{
    bool IsActive { get; }

    void Disable();

    void Reset();
}
