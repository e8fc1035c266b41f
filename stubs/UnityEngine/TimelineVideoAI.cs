// Stand-in for UnityEngine.Video (VideoPlayer, VideoClip) and UnityEngine.AI (NavMeshAgent): no pictures and no
// navigation mesh; a player keeps its video's time, an agent walks straight to its destination on simulated time.
namespace UnityEngine.Video
{
	public partial class VideoClip : Object
	{
		[SerializeField] double m_Length;

		public double length { get { return m_Length; } }
	}

	// A MonoBehaviour here (a Behaviour in Unity) so that it gets Update from the stand-in's frame loop.
	public partial class VideoPlayer : MonoBehaviour
	{
		[SerializeField] VideoClip m_Clip;
		[SerializeField] string m_Url;
		[SerializeField] bool m_Looping;

		public VideoClip clip { get { return m_Clip; } set { if (value != m_Clip) Stop(); m_Clip = value; } }
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }
		public double time { get; set; }

		// Preparing is immediate: there is nothing to decode.
		public void Prepare()
		{
			isPrepared = m_Clip != null || !string.IsNullOrEmpty(m_Url);
		}

		public void Play()
		{
			Prepare();
			isPlaying = isPrepared;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = isPrepared = false;
			time = 0;
		}

		void Update()
		{
			if (!isPlaying)
				return;
			time += Time.deltaTime;
			double length = m_Clip != null ? m_Clip.length : 0;
			if (length > 0 && time >= length)
			{
				if (m_Looping)
					time %= length;
				else
					Stop();
			}
		}
	}
}

namespace UnityEngine.AI
{
	// A MonoBehaviour here (a Behaviour in Unity) so that it gets Update from the stand-in's frame loop.
	public partial class NavMeshAgent : MonoBehaviour
	{
		[SerializeField] float m_Speed = 3.5f;
		[SerializeField] float m_StoppingDistance;
		Vector3 m_Destination;
		bool m_HasPath;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public bool isStopped { get; set; }
		public Vector3 velocity { get; private set; }
		public Vector3 destination { get { return m_HasPath ? m_Destination : transform.position; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		// Walks straight at speed until within the stopping distance.
		void Update()
		{
			velocity = Vector3.zero;
			float dt = Time.deltaTime;
			if (!m_HasPath || isStopped || dt <= 0f)
				return;
			Vector3 from = transform.position;
			float step = System.Math.Min(m_Speed * dt, Vector3.Distance(from, m_Destination) - m_StoppingDistance);
			if (step <= 0f)
				return;
			transform.position = Vector3.MoveTowards(from, m_Destination, step);
			velocity = (transform.position - from) / dt;
		}
	}
}
