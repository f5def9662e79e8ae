/*
 * Shared helpers for scaling to screen height, computing depth and scale from a y position, and
 * instantiating a prefab under a parent.
 */
using UnityEngine;

public static class Utils
{
    private const float BASE_SCREEN_HEIGHT = 800.0F;

    public static float GetScreenSizeRate()
    {
        // For example, a 1600-pixel-high screen gives 0.5.
        return BASE_SCREEN_HEIGHT / Screen.height;
    }

    public static float CalcZIndex(Vector3 target)
    {
        // Y座標が0：501.0 ～ 600:502.0
        return 501.0F + target.y / 600.0F;
    }
    public static float CalcZIndex(float y)
    {
        // Y座標が0：501.0 ～ 600:502.0
        return 501.0F + y / 600.0F;
    }

    /// <summary>
    /// Y座標からスケールを計算
    /// </summary>
    public static Vector3 CalcLocalScale(float y)
    {
        // y 0 gives scale 1, y 400 gives 0.5, and negative y gives more than 1.
        return Vector3.one * (1.0F - y / BASE_SCREEN_HEIGHT);
    }

    /// <summary>
    /// GameObject 互換用メソッド
    /// </summary>
    public static GameObject CreateObject(GameObject aPrefab,GameObject aParent)
    {
        GameObject go = (GameObject)Object.Instantiate(aPrefab);

        // Setting transform.parent keeps the new object's world position.
        go.transform.parent = aParent.transform;

        return go;
    }
}
