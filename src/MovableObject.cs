/*
 * Slides an object with iTween between its local position at Start and targetPosition, taking
 * movingTime seconds and using a bouncing ease when bouncing is set. The position is recorded in
 * Start, so HideObject called earlier would move the object to the zero vector.
 */
using UnityEngine;

public class MovableObject : MonoBehaviour
{
    public Vector3 targetPosition;
    public bool bouncing;
    public float movingTime = 0.3f;
    private Vector3 originalPosition;
    /// <summary>
    /// Set when a move is called, not when its tween ends.
    /// </summary>
    private bool isShowing;


    void Start()
    {
        originalPosition = transform.localPosition;
        Debug.LogError(gameObject.name + " ==> x = " + originalPosition.x + " ; y = " + originalPosition.y);
    }

    public void ShowObject()
    {
        isShowing = true;
        if (bouncing)
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition, "islocal", true, "time", movingTime, "easetype", iTween.EaseType.easeOutBounce));
        }
        else
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition, "islocal", true, "time", movingTime));
        }
    }
    public void HideObject()
    {
        isShowing = false;
        iTween.MoveTo(gameObject, iTween.Hash("position", originalPosition, "islocal", true, "time", movingTime));
    }
    public void HideObjectWithoutEffect()
    {
        isShowing = false;
        transform.localPosition = originalPosition;
    }

    public bool ShowingObject()
    {
        return isShowing;
    }
}
