/*
 * Abstract base for room items. It holds the sprite animation, a name key and playing/destroying
 * flags. Subclasses supply PlayStart and may override Offset, ItemLost and ItemStop.
 */
using UnityEngine;

public abstract class ItemBase : MonoBehaviour
{
    public exSpriteAnimation Animation;
    public string NameKey;
    public bool IsPlaying = false;
    public bool IsDestorying = false;
    /// <summary>
    /// Placement offset from the item's anchor; zero unless a subclass overrides it.
    /// </summary>
    public virtual Vector3 Offset
    {
        get
        {
            return Vector3.zero;
        }
    }

    public abstract void PlayStart();

    public virtual void ItemLost()
    {
        Animation.Play("ItemLost");
    }

    public virtual void ItemStop()
    {
        Animation.Stop();
    }

    /// <summary>
    /// Not virtual, so it always just stops the animation, even when a subclass's ItemStop destroys
    /// the object.
    /// </summary>
    public void ItemOnlyStopAnimation()
    {
        Animation.Stop();
    }
}
