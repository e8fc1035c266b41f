/*
 * Behaviour of one video clip: the track's scheduler has it prepare the video ahead of the clip and
 * stop it outside the clip's window; while the clip plays, the player plays it from the clip time.
 * A player shared by several clips is only touched by the clip whose video it holds.
 */
using UnityEngine.Playables;
using UnityEngine.Video;

namespace UnityEngine.Timeline
{
	public class VideoPlayableBehaviour : PlayableBehaviour
	{
		public VideoPlayer videoPlayer;
		public VideoClip videoClip;
		public double preloadTime;

		public void PrepareVideo()
		{
			if (videoPlayer == null || videoClip == null)
				return;
			if (videoPlayer.clip != videoClip)
				videoPlayer.clip = videoClip;
			if (!videoPlayer.isPrepared)
				videoPlayer.Prepare();
		}

		public void StopVideo()
		{
			if (videoPlayer != null && videoPlayer.clip == videoClip && videoPlayer.isPrepared)
				videoPlayer.Stop();
		}

		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
			PrepareVideo();
			if (videoPlayer == null || videoPlayer.clip != videoClip)
				return;
			videoPlayer.time = playable.GetTime();
			videoPlayer.Play();
		}

		public override void OnBehaviourPause(Playable playable, FrameData info)
		{
			if (videoPlayer != null && videoPlayer.clip == videoClip)
				videoPlayer.Pause();
		}

		public override void OnGraphStop(Playable playable)
		{
			StopVideo();
		}
	}
}
