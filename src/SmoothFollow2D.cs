/*
 * Each frame, eases this object's x toward five units left of the target's x over about smoothTime
 * seconds, leaving y and z unchanged.
 */
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour {
    public Transform target;
    public float smoothTime = 0.3f;
 
    private Transform thisTransform;
    private Vector3 velocity;
 
    void Start() {
        thisTransform = transform;
    }
 
    void Update() {	
		float newX = Mathf.SmoothDamp(thisTransform.position.x, target.position.x-5, ref velocity.x, smoothTime);
		
		Vector3 position = thisTransform.position;
		position.x = newX;
        thisTransform.position = position;
    }
}
