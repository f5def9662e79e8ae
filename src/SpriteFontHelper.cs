/*
 * Hard-wraps an exSpriteFont's text once at Start by inserting a newline after every WrapLength
 * characters. Existing newlines count as characters. For example, WrapLength 3 turns "abcdefg"
 * into "abc\ndef\ng", and "abcdef" ends with a newline.
 */
using UnityEngine;

public class SpriteFontHelper : MonoBehaviour
{
    public bool AutoWrap = true;

    public int   WrapLength;

    private exSpriteFont mExSpriteFont;

    public void Start()
    {
        mExSpriteFont = GetComponent<exSpriteFont>();

        string wrapStr = string.Empty;

        char[] chars = mExSpriteFont.text.ToCharArray();

        for (int i = 1; i < chars.Length + 1; i++)
        {
            wrapStr += chars[i - 1];

            // With AutoWrap off or WrapLength 0 or less, the text is copied unchanged.
            if (AutoWrap && WrapLength > 0 && i % WrapLength == 0 && i != 0)
            {
                wrapStr += "\n";
            }
        }

        mExSpriteFont.text = wrapStr;
    }
}
