/*
 * Slides a menu item 100 local units right, swaps its UI2DSprite at the far point, then slides it
 * back. The steps are chained through iTween oncomplete callbacks by method name.
 */
using UnityEngine;

public class SwitchMenuItem : MonoBehaviour
{
    private Vector3 posStart;

    private void Awake()
    {
        // Captured once, so both moves are measured from the resting position.
        this.posStart = this.transform.localPosition;
    }

    public void Setup(Sprite sprite)
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("x", posStart.x + 100, "time", .5f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "MoveToFinish", "oncompleteparams", sprite));
    }

    private void MoveToFinish(Sprite sprite)
    {
        GetComponent<UI2DSprite>().sprite2D = sprite;
        GetComponent<UI2DSprite>().MakePixelPerfect();
        iTween.MoveTo(this.gameObject, iTween.Hash("x", posStart.x, "time", .5f, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", "Finish"));
    }

    private void Finish()
    {
        // Removes only this component; the GameObject keeps its new sprite.
        Destroy(this);
    }
}
