/*
 * Drives a bottle's liquid visuals once per LateUpdate. It picks stencil, bubble and liquid
 * materials from a grid cell of the bottle's position, turns the liquid transform away from a
 * simulated gravity direction, and writes wobble progress and swish into the vertex colors of a
 * per-bottle mesh copy. With full simulation, a damped spring pulls the simulated direction toward
 * SetLiquidAngle's gravity, and bumps start wobbles or sideways kicks. Without the complex shader,
 * the liquid snaps straight to gravity. Awake must run first, because it creates the mesh copy and
 * color array that LateUpdate writes.
 */
using System;
using Utilities.SingletonPattern;
using UnityEngine;

public class BottleLiquidController : MonoBehaviour
{
	/// <summary>
	/// One wobble animation: progress runs from 0 up to 1, or from 1 down to 0 when reversed, and
	/// then the animation switches itself off.
	/// </summary>
	private class ActiveAnim
	{
		public bool m_enabled;
		public float m_progress;
		public float m_amplitude;
		public bool m_reverse;
		public float m_speed;

		public void Clear()
		{
			m_enabled = false;
			m_progress = 0f;
			m_amplitude = 0f;
			m_reverse = false;
			m_speed = 0f;
		}
	}

	[SerializeField]
	private float m_amplitudeAttackRate = 8f;
	[SerializeField]
	private float m_amplitudeDecayRate = 8f;
	[SerializeField]
	private float m_maxAmplitudeScale = 0.5f;
	[SerializeField]
	private float m_animationRate = 1f;
	[SerializeField]
	private Transform m_liquidTransform;
	
	[SerializeField]
	private float m_accelerationSpeed = 200f;
	[SerializeField]
	private float m_damping = 2f;
	
	[SerializeField]
	private float m_swishDamping = 4f;
	[SerializeField]
	private float m_swishAcceleration = 1f;

	[SerializeField]
	private Renderer []m_stencilRenderers;
    [SerializeField]
    private UnityEngine.Shader m_simpleShader;
    [SerializeField]
    private UnityEngine.Shader m_complexShader;

	/// <summary>
	/// Two slots: LateUpdate writes the first slot's progress into red and the second slot's into
	/// green.
	/// </summary>
	private ActiveAnim []m_anims = new ActiveAnim[]{new ActiveAnim(), new ActiveAnim()};
	private float m_previousSwish = 0f;

	private int m_rendererIndex = 0;

	private Vector3 m_downDir;
	/// <summary>
	/// Sideways impulse, set to -50 or 50 by Left and Right and decayed each simulated update.
	/// </summary>
	private float m_gravKick;
	private Vector3 m_gravAcceleration;
	/// <summary>
	/// Simulated unit direction toward gravity, lagging behind the value from SetLiquidAngle.
	/// </summary>
	private Vector3 m_gravPos;
	private Mesh m_meshInstance;
    private float m_liquidVertAlpha;
    private bool m_noShaderSupport;
    private Color []m_colorArray;
	private StencilValueHolder m_stencilHolder;
	private SetLiquidAngle m_setLiquidAngle;
    private Transform m_cachedTransform;

    private void Awake()
	{        
        m_cachedTransform = transform;
        m_stencilHolder = SingletonManager.Get<StencilValueHolder>();
		m_setLiquidAngle = SingletonManager.Get<SetLiquidAngle>();
        // Renderer 1 gets its own copy of the mesh, so vertex-color writes change only this
        // bottle.
        m_meshInstance = Instantiate(m_stencilRenderers[1].GetComponent<MeshFilter>().sharedMesh);
        m_colorArray = new Color[m_meshInstance.vertices.Length];
        m_meshInstance.colors = m_colorArray;
		m_meshInstance.UploadMeshData(false);
		m_stencilRenderers[1].GetComponent<MeshFilter>().sharedMesh = m_meshInstance;
        // With no usable complex shader, LateUpdate skips simulation and uses the simple liquid
        // material.
        if(m_complexShader == null || m_complexShader.isSupported == false)
        {
            m_noShaderSupport = true;
        }
	}

	private void OnDestroy()
	{
		Destroy(m_meshInstance);
	}

	private void OnEnable()
	{
        m_anims[0].Clear();
        m_anims[1].Clear();
		// Runs one LateUpdate at once so materials, rotation and colors are in place on enable;
		// the swish and kick are cleared afterwards.
		LateUpdate();
		m_previousSwish = 0f;
		m_gravKick = 0f;
    }

    public void SetLiquidAlphaVal(float laV)
    {
        m_liquidVertAlpha = laV;
    }

    private void OnDisable()
    {}

    public void SetAngle(float ang)
    {
        m_liquidTransform.rotation = Quaternion.AngleAxis(ang, Vector3.forward);
    }

    /// <summary>
    /// A busy slot is left untouched. Playback speed varies randomly between 0.9 and 1.1 so the two
    /// slots drift apart.
    /// </summary>
    public void KickAnim(int anim, bool reverse)
    {
        if(m_anims[anim].m_enabled == false)
        {
            m_anims[anim].m_enabled = true;
            m_anims[anim].m_progress = reverse ? 1 : 0;
            m_anims[anim].m_reverse = reverse;
            m_anims[anim].m_speed = UnityEngine.Random.Range(0.9f, 1.1f);
        }
    }

    public void Left()
	{
		m_gravKick = -50f;
    }

    public void Right()
    {
        m_gravKick = 50f;
    }

    /// <summary>
    /// Checks slots in order and stops at the first match. It starts an idle slot, or restarts an
    /// active one that is before halfway going forward (or past halfway in reverse). If no slot
    /// matches, nothing happens.
    /// </summary>
    public void KickAny()
    {
        foreach(var anim in m_anims)
        {
            if(anim.m_enabled == false)
            {
                anim.m_enabled = true;
                anim.m_progress = 0f;
                anim.m_reverse = false;
                anim.m_speed = UnityEngine.Random.Range(0.9f, 1.1f);

                break;
            }
            else if(anim.m_progress < 0.5f && anim.m_reverse == false)
            {
                anim.m_progress = 0f;
                break;
            }
            else if(anim.m_progress > 0.5f && anim.m_reverse == true)
            {
                anim.m_progress = 1f;
                break;
            }
        }
    }

    private void DoLiquidUpdate(bool fullSimulation, float timeMult)
    {
        float mDT = timeMult * Time.deltaTime;
		Vector3 gravPos = m_setLiquidAngle.GetGravPos();
        if (fullSimulation)
        {
            
            Vector3 norm = m_setLiquidAngle.GetNorm();

			if(m_setLiquidAngle.WasVerticalBump())
            {
                KickAny();
            }
			else if(m_setLiquidAngle.WasHorizontalBump())
            {
                if(UnityEngine.Random.Range(0, 2) == 0)
                {
                    Left();
                }
                else
                {
                    Right();
                }
            }
            
            // The kick decays about tenfold per second: 50 at deltaTime 0.016 becomes 50 - 8 = 42.
            m_gravKick -= m_gravKick * Time.deltaTime * 10f * timeMult;
            m_gravAcceleration += m_gravKick * norm * mDT;

			m_downDir = gravPos;

            if(m_downDir.sqrMagnitude > 0f)
            {
				// Spring term: pulls the simulated direction toward real gravity, scaled by
				// m_accelerationSpeed.
				Vector3 acceleration = (m_downDir - m_gravPos.normalized);
				m_gravAcceleration += acceleration * mDT * m_accelerationSpeed;			
            }
            
            m_gravAcceleration -= m_gravAcceleration * mDT * m_damping;
			m_gravPos += m_gravAcceleration * mDT;
			// Renormalizing after integration keeps m_gravPos a direction, so only its angle is
			// simulated.
			m_gravPos.Normalize();

			// Swish eases toward how far the simulated direction leads or lags gravity along norm,
			// then damps back toward zero.
			m_previousSwish += (Vector3.Dot(m_gravPos - m_downDir, norm) - m_previousSwish) * mDT * m_swishAcceleration;
			m_previousSwish -= m_previousSwish * mDT * m_swishDamping;

			// Up is -m_gravPos, so the liquid's up axis points away from gravity while Z stays
			// facing the view.
			m_liquidTransform.rotation = Quaternion.LookRotation(Vector3.forward, -m_gravPos);
        }
        else
        {
            m_gravPos = gravPos;
            m_liquidTransform.rotation = Quaternion.LookRotation(Vector3.forward, -m_gravPos);
        }
    }

    private int GetGridX()
    {
        // Cells are 92 units wide with x shifted by 46: x in (-46, 46] gives 101, and x = 47 gives
        // 102. The +100 keeps indices positive for moderate negative positions.
        return 100 + Mathf.CeilToInt((m_cachedTransform.position.x + 46f) / 92f);
    }

    private int GetGridY()
    {
        // No shift on y: y in (-92, 0] gives 100, and y in (0, 92] gives 101.
        return 100 + Mathf.CeilToInt(m_cachedTransform.position.y / 92f);
    }

    private int GetRefIndex()
    {
        return m_stencilHolder.GetRefIndex(GetGridX(), GetGridY());
    }
        
    public void LateUpdate()
	{
        bool simulateFull = (!m_noShaderSupport);

        // One ref index picks all three materials, so stencil, bubble and liquid renderers stay
        // matched for the same cell.
        int refID = GetRefIndex();

        m_stencilRenderers[0].sharedMaterial = m_stencilHolder.GetStencilMaterial(refID);
        m_stencilRenderers[2].sharedMaterial = m_stencilHolder.GetBubbleMaterial(refID);

        DoLiquidUpdate(simulateFull, 1f);

        Color colVal =  new Color(0f, 0f, 0f, m_liquidVertAlpha);

        if(simulateFull)
        {
            // Slot counter starting at 1: slot 1 feeds red and slot 2 feeds green.
            int i = 1;
            foreach(var a in m_anims)
            {
                if(a.m_enabled)
                {
                    // Amplitude rises at the attack rate while a slot is active, capped at 1, and
                    // falls at the decay rate once it stops.
                    a.m_amplitude += Time.deltaTime * m_amplitudeAttackRate;
                    if(a.m_amplitude > 1f) a.m_amplitude = 1f;

                    if(a.m_reverse == false)
                    {
                        a.m_progress += Time.deltaTime * m_animationRate * a.m_speed;
                        // Reaching the end clamps progress and frees the slot for KickAnim or
                        // KickAny.
                        if(a.m_progress > 1f)
                        {
                            a.m_progress = 1f;
                            a.m_enabled = false;
                        }
                    }
                    else
                    {
                        a.m_progress -= Time.deltaTime * m_animationRate * a.m_speed;
                        if(a.m_progress < 0f)
                        {
                            a.m_progress = 0f;
                            a.m_enabled = false;
                        }
                    }
                }
                else
                {
                    a.m_amplitude -= Time.deltaTime * m_amplitudeDecayRate;
                    if(a.m_amplitude < 0f) a.m_amplitude = 0f;
                }

                if(i == 1)
                    colVal.r = a.m_progress;
                else if(i == 2)
                    colVal.g = a.m_progress;
                i ++;
            }

			// Maps swish from [-1, 1] onto [0, 1]: a swish of 0.4 gives 0.7, and anything past ±1
			// is clamped.
			colVal.b = Mathf.Clamp((m_previousSwish / 2f) + 0.5f, 0f, 1f);

            m_stencilRenderers[1].sharedMaterial = m_stencilHolder.GetLiquidMaterialComplex(refID);
            // Setting values on a shared material changes it for every renderer that uses that
            // material.
            m_stencilRenderers[1].sharedMaterial.SetFloat("_AmplitudeMax1", m_maxAmplitudeScale);
            m_stencilRenderers[1].sharedMaterial.SetFloat("_AmplitudeMax2", m_maxAmplitudeScale);
        }
        else
        {
            m_stencilRenderers[1].sharedMaterial = m_stencilHolder.GetLiquidMaterial(refID);
        }

        // Every vertex gets the same color; alpha comes from SetLiquidAlphaVal.
        for(int i = 0; i < m_colorArray.Length; i++)
        {
            m_colorArray[i] = colVal;
        }

        m_meshInstance.colors = m_colorArray;
        m_stencilRenderers[1].GetComponent<MeshFilter>().sharedMesh = m_meshInstance;
    }
}
