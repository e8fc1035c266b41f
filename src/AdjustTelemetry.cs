/*
 * Component whose Start and OnInitialized methods contain no statements.
 */
using UnityEngine;
using Facebook.Unity;

public class AdjustTelemetry : MonoBehaviour
{
	void Start ()
	{
	}

    void OnInitialized()
    {
       
    }
}
