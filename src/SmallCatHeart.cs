/*
 * Animates a heart with a random colour and a random scale between 0.25 and 1.5, then removes it.
 * With IsMoveToRoom set, the heart moves to a random spot, pulses, flies to the collection menu
 * button and is destroyed. Otherwise it drifts upward by a random amount and is destroyed. Each
 * stage starts the next through iTween callbacks named by string.
 */
using UnityEngine;

public class SmallCatHeart : MonoBehaviour
{
    public Color[] HeartColors;

    public bool IsMoveToRoom = true;

	void Start ()
    {
        // HeartColors must not be empty. The int overload of Random.Range can pick any index.
        GetComponent<exSprite>().color = HeartColors[Random.Range(0, HeartColors.Length)];

        transform.localScale = Vector3.one * Random.Range(0.250F, 1.50F);

        if (IsMoveToRoom)
        {
            // The int overloads give x and y in -200..199, and y is then raised by 100.
            Vector3 pos = Vector3.right * Random.Range(-200, 200) + Vector3.up * Random.Range(-200, 200) + Vector3.up * 100;


            iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", Random.Range(0.5F, 1.0F), "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "ToSuspend"));

        }
        else
        {
            // Only upward or level drift happens, since y is 0..299.
            Vector3 move = Vector3.right * Random.Range(-200, 200) + Vector3.up * Random.Range(0, 300);

            iTween.MoveBy(gameObject, iTween.Hash("amount", move, "time", Random.Range(1.0F, 3.0F), "easetype", iTween.EaseType.easeInCubic,"oncomplete", "ToDestroy"));
        }
	}

    void ToSuspend()
    {
        iTween.PunchScale(gameObject, iTween.Hash("amount",Vector3.one * 3.0F,"time",1.0F,"easetype",iTween.EaseType.easeInOutQuad,"oncomplete","OnMovedSmallHeartMoveToRoom"));
    }

    void OnMovedSmallHeartMoveToRoom()
    {
        Vector3 pos = CatGenerator.GetCollectionMenuButton().transform.position;

        iTween.MoveTo(gameObject, iTween.Hash("position", pos, "time", Random.Range(0.5F, 1.0F), "easetype", iTween.EaseType.easeInOutQuad,"oncomplete","ToDestroy") );
    }


    void ToDestroy()
    {
        Destroy(gameObject);
    }
}
