/*
 * Each frame turns gyroscope and accelerometer readings into values that other scripts poll
 * through the getters. These are a down direction flattened into the screen plane, its
 * perpendicular, a sprung glint position kept between 0.01 and 0.99, and bump flags that last only
 * one frame.
 */
using UnityEngine;
using Utilities.SingletonPattern;

public class SetLiquidAngle : SingletonBehaviour
{
    private Vector3 m_downDir;
    private Vector3 m_normDir;
    private Vector3 m_acceleration;
    [SerializeField]
    private float m_bumpThresholdValue;
    [SerializeField]
    private float m_glintDirectionNormalised = 0.5f;
    [SerializeField]
    private float m_glintDamping = 1f;
    [SerializeField]
    private float m_glintResponse = 10.0f;
    [SerializeField]
    private float m_glintVelocityMax = 4.0f;
    [SerializeField]
    private float m_glintThreshold = 1.2f;
    private float m_glintVelocity;
    /// <summary>
    /// Reset to 0 on reaching 128, so it stays within 0 to 127.
    /// </summary>
    private int m_frameCount;
    
    private bool m_wasVerticalBump;
    private bool m_wasHorizontalBump;

    // Use this for initialization
    private void Start () 
    {
        m_downDir = Vector3.down;
        Input.gyro.enabled = true;
    }

    public int GetFrameCount()
    {
        return m_frameCount;
    }

    public void Update()
    {
        m_wasVerticalBump = false;
        m_wasHorizontalBump = false;
        
        // increment frame counter... keep it reasonably small.
        m_frameCount++;
        if (m_frameCount % 128 == 0)
        {
            m_frameCount = 0;
        }
        
        m_acceleration = Input.acceleration;
        var gyroRates = Input.gyro.rotationRateUnbiased;
        
        m_downDir = Input.gyro.gravity.normalized;
        // A zero gravity reading gives no direction, so screen-down is used.
        if (m_downDir.magnitude == 0f)
        {
            m_downDir = Vector3.down;
        }

        // When more than 0.8 of gravity lies along z, the phone lies nearly flat and the in-plane
        // part is too small to rely on, so screen-down is used.
        if (Mathf.Abs(m_downDir.z) > 0.8f)
        {
            m_downDir = Vector3.down;
        }

        // Dropping z keeps the direction in the screen plane, e.g. (0.6, -0.6, 0.53) becomes about
        // (0.71, -0.71, 0).
        m_downDir.z = 0;
        m_downDir.Normalize();
        
        // This is the pull toward the middle: at position 0.2 it is 0.3, and a velocity of 1 drags
        // it to 0.1; the clamp keeps it from changing sign.
        var targetNormalisedDirection = 0.5f - m_glintDirectionNormalised;
        if (targetNormalisedDirection > 0)
        {
            targetNormalisedDirection = Mathf.Clamp(targetNormalisedDirection - m_glintVelocity * 0.2f, 0, targetNormalisedDirection);
        }
        else
        {
            targetNormalisedDirection = Mathf.Clamp(targetNormalisedDirection - m_glintVelocity * 0.2f, targetNormalisedDirection, 0);
        }

        if (Mathf.Abs(gyroRates.y) > m_glintThreshold)
        {
            // Spin about y beyond the threshold adds an impulse; the last factor is 1 within 0.25
            // of the middle and about 0.52 at 0.99, so swings weaken near the edges.
            m_glintVelocity += ((Mathf.Abs(gyroRates.y) - m_glintThreshold) * Mathf.Sign(gyroRates.y) * m_glintResponse) * Mathf.Clamp01(1.5f - Mathf.Abs((m_glintDirectionNormalised-0.5f)*2f));
        }

        m_glintVelocity += targetNormalisedDirection;

        m_glintVelocity -= m_glintVelocity * m_glintDamping * Time.deltaTime;

        m_glintVelocity = Mathf.Clamp(m_glintVelocity, -m_glintVelocityMax, m_glintVelocityMax);

        m_glintDirectionNormalised += m_glintVelocity * Time.deltaTime;

        m_glintDirectionNormalised = Mathf.Clamp(m_glintDirectionNormalised, 0.01f, 0.99f);

        // For down (0, -1, 0) this gives (-1, 0, 0).
        m_normDir = Vector3.Cross(m_downDir, Vector3.forward).normalized;

        if (m_acceleration.sqrMagnitude > m_bumpThresholdValue*m_bumpThresholdValue)
        {
            // The raw dot product is the acceleration along down in g units, so a bump counts as
            // vertical when more than half a g lies along down.
            if (Mathf.Abs(Vector3.Dot(m_acceleration, m_downDir)) > 0.5f)
            {
                m_wasVerticalBump = true;
            }
            else
            {
                m_wasHorizontalBump = true;
            }   
        }
    }
    
    public bool WasVerticalBump()
    {
        return m_wasVerticalBump;
    }
    
    public bool WasHorizontalBump()
    {
        return m_wasHorizontalBump;
    }

    public Vector3 GetGravPos()
    {
        return m_downDir;
    }

    public Vector3 GetNorm()
    {
        return m_normDir;
    }

    public Vector3 GetAcceleration()
    {
        return m_acceleration;
    }

    public float GetGlintDirectionNormalized()
    {
        return m_glintDirectionNormalised;
    }
}
