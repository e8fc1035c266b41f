/*
 * Picks a device orientation for layout. It uses the sensor reading when that is one of the four
 * portrait or landscape values, and otherwise guesses from the camera's target resolution.
 */
using UnityEngine;

public static class OrientationHelper
{
    static bool m_executeScript = true;
    static DeviceOrientation m_lastKnownDeviceOrientation;
    public static DeviceOrientation GetOrientationFromTk2dCamera(tk2dCamera currentCamera)
    {
        if (m_executeScript == true)
        {
            DeviceOrientation orientationToReturn = DeviceOrientation.Portrait;
            if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight || Input.deviceOrientation == DeviceOrientation.Portrait || Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown)
            {
                orientationToReturn = Input.deviceOrientation;
                m_lastKnownDeviceOrientation = orientationToReturn;
            }
            else if (currentCamera.TargetResolution.y > currentCamera.TargetResolution.x)
            {
                orientationToReturn = DeviceOrientation.Portrait;
            }
            else
            {
                orientationToReturn = DeviceOrientation.LandscapeLeft;
            }

            return orientationToReturn;
        }
        else
        {
            return DeviceOrientation.Portrait;
        }
    }
}
