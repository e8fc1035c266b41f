/*
 * Initializes the Facebook SDK on Start and calls ActivateApp once initialization completes.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookTelemetry : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    FB.Init(OnInitialized);
	}

    void OnInitialized()
    {
        FB.ActivateApp();
    }
}
