/*
 * Adds a spring-back to the mouse drag. Whenever no drag is in progress, Update moves the object's
 * local position back toward the local position captured in Start. It uses either Lerp or
 * MoveTowards, picked once by draggingType. ReturnToPos runs the same return step from a coroutine
 * for two seconds, and Unity keeps running a disabled behaviour's coroutines, so the return still
 * happens after the component is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnchoredDraggableObject : DraggableObject
{

    public delegate void MethodContainer();

    public enum ReturningType
    {
        Lerp,
        Towards
    }

    Vector3 startPosition;

    MethodContainer returnType;

    public ReturningType draggingType;

    public float returningSpeed = 10f;

    /// <summary>
    /// Difference between the stored start point and the current transform.position;
    /// FishingModeController reads its y to sense a pull on the rod.
    /// </summary>
    public Vector3 GetOffset
    {
        get
        {
            return startPosition - transform.position;
        }
    }

    public void Start()
    {
        // Captured once; the return delegate is also bound here, so changing draggingType later
        // has no effect.
        startPosition = transform.localPosition;
        if (draggingType == ReturningType.Lerp)
        {
            returnType = LerpReturn;
        }
        else
        {
            returnType = TowardReturn;

        }
    }

    public void Update()
    {
        if (!isDragging)
        {
            this.returnType();
        }
    }


    private void LerpReturn()
    {
        // Covers the fraction deltaTime × returningSpeed of the remaining gap each frame, so it
        // slows near the anchor. At 60 fps with speed 10 that is about a sixth of the gap per
        // frame, and a frame longer than 0.1 s snaps straight to the anchor because Lerp clamps
        // its factor to 1.
        transform.localPosition = Vector3.Lerp(transform.localPosition, startPosition, Time.deltaTime * returningSpeed);
    }


    private void TowardReturn()
    {
        // Moves at a constant returningSpeed units per second and stops exactly on the anchor
        // without overshoot.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPosition, Time.deltaTime * returningSpeed);

    }

    public void ReturnToPos()
    {
        StartCoroutine(BackToPos());
    }

    public IEnumerator BackToPos()
    {
        var time = Time.time;
        // Two seconds of return steps, one per frame, run regardless of isDragging.
        while (Time.time - time < 2f)
        {
            returnType();
            yield return null;
        }
        yield return null;
    }
}
