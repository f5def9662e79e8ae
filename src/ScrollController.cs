/*
 * Shows horizontal and vertical scroll bars that fade in when MoveTo reports a scroll position and
 * fade out after one idle second. Initialize must be called first: it sets enable, stores the
 * reference bounds that positions are scaled against, and places the bars hidden at their start
 * positions. Each bar's info Rect uses x and y as the two ends of its travel.
 */
using UnityEngine;

public class ScrollController : MonoBehaviour
{
    public exSprite HorizontalBar;

    public exSprite VercitalBar;

    public Rect HorizontalBarInfo;

    public Rect VercitalBarInfo;

    public float StayTime = 0;

    private Rect mReferenceBound;

    private bool mShowScrollBars = false;

    public bool enable;

    /// <summary>
    /// Both bars get alpha 0 and are placed at their start position (the info x), on their own
    /// axes.
    /// </summary>
    public void Initialize(Rect referenceBound)
    {
        this.enable = true;
        this.mReferenceBound = referenceBound;

        HorizontalBar.color = new Color(1, 1, 1, 0);
        VercitalBar.color = new Color(1, 1, 1, 0);

        HorizontalBar.transform.localPosition = new Vector3(this.HorizontalBarInfo.x, HorizontalBar.transform.localPosition.y, HorizontalBar.transform.localPosition.z);
        VercitalBar.transform.localPosition = new Vector3(VercitalBar.transform.localPosition.x, this.VercitalBarInfo.x, VercitalBar.transform.localPosition.z);
    }

    public void MoveTo(Vector3 position)
    {
        if (!this.enable) return;

        // Fades in only when the bars are hidden, so repeated calls do not restart the fade.
        if (!mShowScrollBars)
        {
            iTween.FadeTo(this.HorizontalBar.gameObject, iTween.Hash("time", 0.5F, "alpha", 1));
            iTween.FadeTo(this.VercitalBar.gameObject, iTween.Hash("time", 0.5F, "alpha", 1));
        }

        StayTime = Time.time;

        mShowScrollBars = true;

        // Turns the position into a fraction of the bound's span. For example, width 1000 and x
        // 200 give 800, so position.x 400 gives 0.5, and with HorizontalBarInfo x 100 and y -100
        // the bar sits at (100 - -100) * 0.5 + 100 = 200.
        float horizontalPosition = position.x / Mathf.Abs(this.mReferenceBound.width - this.mReferenceBound.x);

        float vercitalPosition = position.y / Mathf.Abs(this.mReferenceBound.height - this.mReferenceBound.y);

        this.HorizontalBar.transform.localPosition = new Vector3((this.HorizontalBarInfo.x - this.HorizontalBarInfo.y) * horizontalPosition + HorizontalBarInfo.x, this.HorizontalBar.transform.localPosition.y, this.HorizontalBar.transform.localPosition.z);

        // The vertical bar uses (y - x) where the horizontal bar uses (x - y), so the two move in
        // opposite senses for positive fractions.
        this.VercitalBar.transform.localPosition = new Vector3(this.VercitalBar.transform.localPosition.x, (this.VercitalBarInfo.y - this.VercitalBarInfo.x) * vercitalPosition + VercitalBarInfo.x, this.VercitalBar.transform.localPosition.z);
    }

    void LateUpdate()
    {
        if (!this.enable) return;

        // 一秒経過したら消す
        if (mShowScrollBars && (Time.time - StayTime) > 1)
        {
            iTween.FadeTo(this.HorizontalBar.gameObject, iTween.Hash("time", 0.5F, "alpha", 0));
            iTween.FadeTo(this.VercitalBar.gameObject, iTween.Hash("time", 0.5F, "alpha", 0));
            mShowScrollBars = false;
        }
    }
}
