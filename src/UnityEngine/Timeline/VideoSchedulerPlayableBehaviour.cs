/*
 * Video track mixer that, on each frame, prepares or stops each clip's video by comparing the
 * director's time with that clip's window.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
	public sealed class VideoSchedulerPlayableBehaviour : PlayableBehaviour
	{
		private IEnumerable<TimelineClip> m_Clips;
		private PlayableDirector m_Director;

		internal PlayableDirector director
		{
			get { return m_Director; }
			set { m_Director = value; }
		}

		internal IEnumerable<TimelineClip> clips
		{
			get { return m_Clips; }
			set { m_Clips = value; }
		}

		public override void ProcessFrame(Playable playable, FrameData info, object playerData)
		{
			if (m_Clips == null)
				return;

			int inputIndex = 0;
			foreach (TimelineClip clip in m_Clips)
			{
				ScriptPlayable<VideoPlayableBehaviour> input = (ScriptPlayable<VideoPlayableBehaviour>)playable.GetInput(inputIndex);
				VideoPlayableBehaviour video = input.GetBehaviour();
				if (video != null)
				{
					double preload = Math.Max(0.0, video.preloadTime);
					// Example: with start 10, duration 5 and preload 2, the video stops at time ≤
					// 8 or ≥ 15 and is prepared in between; a negative preloadTime counts as 0.
					// Input index i must match the i-th clip.
					if (m_Director.time >= clip.start + clip.duration || m_Director.time <= clip.start - preload)
						video.StopVideo();
					else if (m_Director.time > clip.start - preload)
						video.PrepareVideo();
				}
				inputIndex++;
			}
		}
	}
}
