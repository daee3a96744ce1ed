/*
 * Base for pooled components: active means the GameObject is self-active, Disable hides it and
 * Reset shows it again.
 */
using UnityEngine;

public abstract class PoolableMonoBehaviour : MonoBehaviour, IPoolable
{
    public virtual bool IsActive => gameObject.activeSelf;

    public virtual void Disable()
    {
        gameObject.SetActive(false);
    }

    public virtual void Reset()
    {
        gameObject.SetActive(true);
    }
}
