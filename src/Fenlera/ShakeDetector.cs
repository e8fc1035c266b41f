/*
 * Polls the accelerometer ten times a second, starting after a two-second delay, and calls the
 * stored callback when the acceleration magnitude reaches the threshold. It then cancels and
 * restarts polling, so the same two-second delay acts as a cooldown between shakes.
 */
using System;
using UnityEngine;

namespace Fenlera
{
    public class ShakeDetector : Singleton<ShakeDetector>
    {
        [SerializeField, Tooltip("Minumum level of device 'shake' required to trigger callback")]
        private float accelerometerShakeThreshold = 3.2f;

        private Action _onShake;

        public void StartPollingForShake(Action shakeCallback, float? threshold = null)
        {
            _onShake = shakeCallback;
            if (threshold != null)
            {
                accelerometerShakeThreshold = threshold.Value;
            }
            
            PollShake();
        }

        private void PollShake()
        {
            // Invoked by method name, so renaming DetectShake silently stops detection.
            InvokeRepeating("DetectShake", 2.0f, 0.1f);
        }

        private void DetectShake()
        {
            var acceleration = Input.acceleration;
            double accelerationSqr = acceleration.x * acceleration.x + acceleration.y * acceleration.y +
                                     acceleration.z * acceleration.z;

            // Input.acceleration is measured in g, so a device at rest reads about 1 and the
            // default of 3.2 needs a hard jolt.
            var magnitude = Mathf.Sqrt((float)accelerationSqr);
            
            if (magnitude >= accelerometerShakeThreshold)
            {
                if (_onShake != null)
                {
                    _onShake();
                }
                CancelInvoke("DetectShake");
                PollShake();
            }
        }

        protected override void DoOnDestroy()
        {
            CancelInvoke("DetectShake");
        }
    }
}
