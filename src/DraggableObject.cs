/*
 * Lets the mouse drag an object across a plane parallel to the screen, at the depth the object had
 * when pressed. OnMouseDown records that depth and the grab offset, and OnMouseDrag re-projects
 * the cursor every frame and reports each move through onObjectDrag. OnMouseUp clears isDragging
 * for subclasses.
 */
using UnityEngine;
public class DraggableObject : MonoBehaviour
{
    private Vector3 screenPoint;
    private Vector3 offset;

    public OnDragMethod onObjectDrag;

    protected bool isDragging;

    public delegate void OnDragMethod(Vector3 delta);

    protected virtual void OnMouseDown()
    {
        // Disabling the component blocks new drags and drag moves; OnMouseUp has no such check, so
        // isDragging is still cleared.
        if (!enabled)
            return;
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        isDragging = true;
        // The offset keeps the grabbed point under the cursor, so the object does not jump to
        // centre itself on it.
        offset = gameObject.transform.position -
            Camera.main.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x,
                Input.mousePosition.y,
                screenPoint.z));
    }

    protected virtual void OnMouseUp()
    {
        isDragging = false;
    }

    protected virtual void OnMouseDrag()
    {
        if (!enabled)
            return;
        Vector3 curScreenPoint = new Vector3(
        Input.mousePosition.x,
        Input.mousePosition.y,
        screenPoint.z);

        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;

        if (onObjectDrag != null)
        {
            // Passes old minus new position, which is the opposite of the movement.
            onObjectDrag(transform.position - curPosition);
        }

        transform.position = curPosition;
    }
}
