// Stand-in for ex2D's sprite components (exSprite, exSpriteFont, exSpriteBorder, exSoftClip): data only, nothing drawn.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index;
	public Color color = Color.white;
	public float width, height;
	public Vector2 scale = Vector2.one;

	public void SetSprite(exAtlas atlas, int index)
	{
		this.atlas = atlas;
		this.index = index;
	}
}

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
	public Color topColor = Color.white, botColor = Color.white;
	public Vector2 scale = Vector2.one;
}

public class exSpriteBorder : MonoBehaviour
{
	public Color color = Color.white;
	public float width, height;
}

public class exSoftClip : MonoBehaviour
{
	public float width, height;

	/// <summary>
	/// The body is empty, so nothing is clipped, whereas ex2D's soft clip clips the sprites beneath
	/// it.
	/// </summary>
	public void UpdateClipList() { }
}
