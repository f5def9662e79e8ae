/*
 * Drives a minimap. Initialize tiles the map texture by the map size. For square sizes 12, 15, 18
 * and 20 it sets a viewing frame size and a start offset; 8x8 hides the parent and any other size
 * hides this object. MoveTo then slides the frame across the map in proportion to a position
 * within the reference bound.
 */
using UnityEngine;

public class MapController : MonoBehaviour {
	public Transform Root;
	public exSpriteBorder Frame;
	public ChangeUvs ChangeUvs;
	/// <summary>
	/// The map sprite's extent that MoveTo maps positions onto; it is set only for the supported
	/// sizes.
	/// </summary>
	Rect Bound;
	/// <summary>
	/// Time.time of the last MoveTo that ran.
	/// </summary>
	public float StayTime;
	private Rect mReferenceBound;
	private bool mShowScrollBars;
	/// <summary>
	/// The frame's position at the origin; MoveTo adds it back after scaling.
	/// </summary>
	private Vector2 mOffset;
	public Vector2 mFrameSize;
    public bool HasMap = false;
	
    public void Initialize(Rect referenceBound, Vector2 size) {
		HasMap = false;
		
		mReferenceBound = referenceBound;

		Vector2 textureScale = transform.renderer.material.mainTextureScale;
		textureScale.x = size.x;
		textureScale.y = size.y;
		transform.renderer.material.mainTextureScale = textureScale;

		if (size.x == 8 && size.y == 8)
		{
			transform.parent.gameObject.SetActiveRecursively(false);
		}
		else if (size.x == 12 && size.y == 12)
		{
            HasMap = true;
            mOffset = new Vector3(-13, 14, -1);
            mFrameSize = new Vector2(82, 82);
			Frame.height = 82;
			Frame.width = 82;
			// The 12x12 map takes 2 units off the sprite width.
			Bound = new Rect(0, 0, GetComponent<exSprite>().width - 2, GetComponent<exSprite>().height);
			gameObject.SetActiveRecursively(true);
			ChangeUvs.Initialize(size);
		}
		else if (size.x == 15 && size.y == 15)
		{
            HasMap = true;
            mOffset = new Vector3(-21.5f, 22, -1);
			mFrameSize = new Vector2(66, 66);
			Frame.height = 66;
			Frame.width = 66;
            Bound = new Rect(0, 0, GetComponent<exSprite>().width, GetComponent<exSprite>().height);
			gameObject.SetActiveRecursively(true);
			ChangeUvs.Initialize(size);
		}
		else if (size.x == 18 && size.y == 18)
		{
            HasMap = true;
            mOffset = new Vector3(-27.5f, 27, -1);
			mFrameSize = new Vector2(55, 55);
			Frame.height = 55;
			Frame.width = 55;
            Bound = new Rect(0, 0, GetComponent<exSprite>().width, GetComponent<exSprite>().height);
			gameObject.SetActiveRecursively(true);
			ChangeUvs.Initialize(size);
		}
		else if (size.x == 20 && size.y == 20)
		{
            HasMap = true;
            mOffset = new Vector3(-30, 30, -1);
			mFrameSize = new Vector2(50, 50);
			Frame.height = 50;
			Frame.width = 50;
            Bound = new Rect(0, 0, GetComponent<exSprite>().width, GetComponent<exSprite>().height);
			gameObject.SetActiveRecursively(true);
			ChangeUvs.Initialize(size);
		}
        else
        {
            gameObject.SetActiveRecursively(false);
        }
        // Runs for every size, so a hidden map keeps the previous or default offset.
        Frame.transform.localPosition = new Vector3(mOffset.x, mOffset.y, -1);
	}

	public void MoveTo(Vector3 position) {
		if(this.gameObject.active){
             // Does nothing while inactive or when no supported map is loaded.
             if( !HasMap ) {
                return; 
            }
            
			if (!mShowScrollBars) {
			}
            StayTime = Time.time;
			mShowScrollBars = true;
			
			// Divides by the absolute width-minus-x and height-minus-y of the reference bound, so
			// a position equal to that span maps to 1.
			float x = position.x / Mathf.Abs(mReferenceBound.width - mReferenceBound.x);
			float y = position.y / Mathf.Abs(mReferenceBound.height - mReferenceBound.y);
			
			// Moves the frame across the bound minus the frame size, shifted by mOffset. For
			// example, a 15x15 map with Bound.width 100 and x 0.5 gives -(34 × 0.5 + 21.5) =
			// -38.5.
			Frame.transform.localPosition = new Vector3(
				-((Bound.width - Bound.x - mFrameSize.x) * x - mOffset.x), 
				-((Bound.height - Bound.y - mFrameSize.y) * y - mOffset.y),
				Frame.transform.localPosition.z);
		}
	}
}
