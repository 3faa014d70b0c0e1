/*
 * Moves this object, one frame after it starts, to a corner, an edge or the centre of the view.
 * The local positions of ViewManager's viewportTop and viewportBottom transforms act as opposite
 * corners: viewportTop gives the left x and top y, and viewportBottom gives the right x and bottom
 * y. Corner cases mix these coordinates, Top and Bottom put x at 0, and Center uses the origin.
 * Left and Right have no case, so they leave the position unchanged.
 */
using System.Collections;

using UnityEngine;

[ExecuteInEditMode]
public class CustomAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    }

    public Side side = Side.Center;

    // Only right in running game
    private IEnumerator Start()
    {
        // Waits until the end of the first frame before reading ViewManager, so
        // ViewManager.instance and both markers must exist by then.
        yield return new WaitForEndOfFrame();
        switch (side)
        {
            case Side.TopLeft:
                gameObject.transform.localPosition = ViewManager.instance.viewportTop.localPosition;
                break;

            case Side.TopRight:
                // The right x comes from the bottom marker and the top y from the top marker;
                // BottomLeft below uses the reverse pairing.
                gameObject.transform.localPosition = new Vector3(ViewManager.instance.viewportBottom.localPosition.x, ViewManager.instance.viewportTop.localPosition.y);
                break;

            case Side.BottomRight:
                gameObject.transform.localPosition = ViewManager.instance.viewportBottom.localPosition;
                break;

            case Side.BottomLeft:
                gameObject.transform.localPosition = new Vector3(ViewManager.instance.viewportTop.localPosition.x, ViewManager.instance.viewportBottom.localPosition.y);
                break;

            case Side.Top:
                // x and z are forced to 0, so Top and Bottom only work when the view is centred
                // horizontally on the parent.
                gameObject.transform.localPosition = new Vector3(0, ViewManager.instance.viewportTop.localPosition.y, 0);
                break;

            case Side.Bottom:
                gameObject.transform.localPosition = new Vector3(0, ViewManager.instance.viewportBottom.localPosition.y, 0f);
                break;

            case Side.Center:
                gameObject.transform.localPosition = Vector3.zero;
                break;
        }
    }
}
