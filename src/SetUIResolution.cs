/*
 * Forces the child named "Camera" to a 640:1136 aspect, about 0.563, in both edit and play mode,
 * and sets it again in Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetUIResolution : MonoBehaviour 
{
    const float WIDTH = 640.0f;
    const float HEIGHT = 1136.0f;

    #region USE_EDITOR
    public Camera mCamera;
    #endregion

    void Awake() 
	{
		#region USE_EDITOR
		mCamera = transform.FindChild("Camera").GetComponent<Camera>();
		mCamera.aspect = WIDTH / HEIGHT;
		#endregion
	}
    
    void Start()
    {
        mCamera.aspect = WIDTH / HEIGHT;
    }
}
