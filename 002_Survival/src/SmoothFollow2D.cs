/*
 * Eases this object's x and y toward the target's position each frame with Mathf.SmoothDamp,
 * leaving z unchanged; Start must cache the transform before Update runs.
 */
using System;
using UnityEngine;

[Serializable]
public class SmoothFollow2D : MonoBehaviour
{
    public Transform target;

    public float smoothTime = 0.3f;

    private Transform thisTransform;

    /// <summary>
    /// Current speed on each axis, which SmoothDamp reads and rewrites by reference so the easing
    /// carries smoothly across frames.
    /// </summary>
    private Vector2 velocity;

    public virtual void Start()
    {
        this.thisTransform = base.transform;
    }

    public virtual void Update()
    {
        float num = Mathf.SmoothDamp(this.thisTransform.position.x, this.target.position.x, ref this.velocity.x, this.smoothTime);
        Vector3 position = this.thisTransform.position;
        position.x = num;
        this.thisTransform.position = position;
        float num2 = Mathf.SmoothDamp(this.thisTransform.position.y, this.target.position.y, ref this.velocity.y, this.smoothTime);
        position = this.thisTransform.position;
        position.y = num2;
        this.thisTransform.position = position;
    }

    public virtual void Main()
    {
    }
}
