/*
 * Ball item drawn 80 units to the right of its anchor; stopping it destroys the object.
 */
using UnityEngine;

public class ItemBall : ItemBase {
    public override void PlayStart()
    {
    }
    public override Vector3 Offset
    {
        get
        {
            return Vector3.right * 80f;
        }
    }
    public void PlayStartBall(float dir)
    {
        // Plays the animation's default clip.
        Animation.PlayDefault();
    }
    public void ToDestroy()
    {
        Animation.Stop();
    }
    /// <summary>
    /// Overrides the base stop, which only stops the animation, to remove the ball completely.
    /// </summary>
    public override void ItemStop()
    {
        Destroy(gameObject);
    }
}
