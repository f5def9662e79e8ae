/*
 * Fills one header of the collection list: a background frame alternating by row number, a
 * numbered localized title squeezed when long, a placeholder name and a completion mask.
 */
using UnityEngine;

public class CatGroup : MonoBehaviour
{
	public exSpriteAnimation Background;
	public exSprite UnCompleteMask;
	public exSpriteFont Title;

	public void SetIndex(int aIndex, int aNo)
	{
		exSpriteAnimClip.FrameInfo aInfo = Background.defaultAnimation.frameInfos[aNo % 2];
		Background.GetComponent<exSprite>().SetSprite(aInfo.atlas, aInfo.index);
		// The key uses aIndex + 1 in two digits, so aIndex 0 reads CAT_GROUP_01.
		Title.text = aNo + " . " + GameString.GetString(string.Format("CAT_GROUP_{0:00}", aIndex + 1));
		// Over 15 characters gets x scale 0.53, 13 to 15 gets 0.57, shorter keeps its scale.
		if (Title.text.Length > 15)
		{
			Title.scale = new Vector2(0.53f, Title.scale.y);
		}
		else if (Title.text.Length > 12)
		{
			Title.scale = new Vector2(0.57f, Title.scale.y);
		}
	}

	public void HideGroupName()
	{
		Title.text = "? ? ?";
	}

	public void SetComplete()
	{
		UnCompleteMask.gameObject.active = false;
	}
}
