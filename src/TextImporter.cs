/*
 * At Start, replaces the attached exSpriteFont's text with the localized string for StringID.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
public class TextImporter : MonoBehaviour
{
    public string StringID;

    private exSpriteFont mExSpriteFont;

    private void Start()
    {
        mExSpriteFont = GetComponent<exSpriteFont>();

        mExSpriteFont.text = GameString.GetString(StringID);
    }
}
