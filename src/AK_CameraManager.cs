/*
 * Wraps one Unity camera so callers can move, reparent, rotate or zoom it, or have it turn toward
 * a target every frame. Start binds it to the scene's main camera.
 */
using UnityEngine;

public class AK_CameraManager : MonoBehaviour {

	public Camera mainCamera;
	public Camera currCamera;

	protected Transform cameraTarget;
	protected bool isFollowing;

	// Use this for initialization
	public virtual void Start () {
		// Every setter acts on currCamera, so calling one before Start needs currCamera assigned
		// some other way.
		currCamera = mainCamera = Camera.main;
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		// Following only turns the camera; it never moves it.
		if( isFollowing ) {
			currCamera.transform.LookAt( cameraTarget );
		}
	}

	public virtual void SetCameraTarget( Transform newTarget ) {
		this.cameraTarget = newTarget;
	}

	public virtual void SetCameraParent( Transform newParent ) {
		currCamera.transform.parent = newParent;
	}

	public virtual void SetCameraPosition( Vector3 position ) {
		currCamera.transform.position = position;
	}

	public virtual void SetCameraRotation( Vector3 rotation ) {
		// Takes Euler angles in degrees.
		currCamera.transform.rotation = Quaternion.Euler (rotation);
	}

	public virtual void SetFollowing(bool isFollow) {
		this.isFollowing = isFollow;
	}

	public virtual void SetFOV(float fov) {
		currCamera.fieldOfView = fov;
	}
}
