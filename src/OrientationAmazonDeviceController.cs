/*
 * On a fixed list of device models, keeps this component active and each frame sets the screen
 * orientation to the landscape side opposite the one the device reports; elsewhere it disables
 * itself.
 */
using UnityEngine;

public class OrientationAmazonDeviceController : MonoBehaviour
{
	void Start ()
	{
		if(SystemInfo.deviceModel == "Amazon KFAPWA" ||
		   SystemInfo.deviceModel == "Amazon KFAPWI" ||
		   SystemInfo.deviceModel == "Amazon KFTHWA" ||
		   SystemInfo.deviceModel == "Amazon KFTHWI" ||
		   SystemInfo.deviceModel == "Amazon KFSOWI")
		    enabled = true;
		else
			enabled = false;

	}
	
	void Update ()
	{
		// Portrait, face-up and other orientations leave the screen orientation as it is.
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}
}
