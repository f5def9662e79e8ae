/*
 * Declares an empty internal class that has no fields or methods.
 */
using ExtraCoroutine;
using UnityEngine;

internal class BlankHelper
{
}
