using UnityEngine;

[ExecuteInEditMode()]
public class ScreenCapture : MonoBehaviour
{
	/// <summary>
	/// Setting this in the inspector takes one screenshot and clears itself, also in edit mode.
	/// </summary>
	public bool Capture;
	public string name;
	public string path;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Capture)
		{
			Application.CaptureScreenshot(path+name+".png");
			Capture = false;
		}		
	}
}
