/*
 * Coroutine that plays a clip and runs a callback when it ends. With useTimeScale false it drives
 * the clip by hand on unscaled time, so playback continues while Time.timeScale is zero.
 */
using UnityEngine;

public static class AnimationExtensions
{
	public static System.Collections.IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, System.Action onComplete, bool destroyOnComplete = false)
	{
		if(!useTimeScale)
		{
			AnimationState currState = animation[clipName];

			// A missing clip completes at once, with no playback and no destroy.
			if(currState == null)
			{
				if(onComplete != null)
				{
					onComplete();
				}

				yield break;
			}

			bool isPlaying = true;
			float progressTime = 0.0f;

			animation.Play(clipName);

			while(isPlaying)
			{
				progressTime += Time.unscaledDeltaTime;

				// For example, a 2 second clip is sampled at normalised time 0.25 after 0.5
				// unscaled seconds.
				currState.normalizedTime = (progressTime) / currState.length;

				animation.Sample();

				if(progressTime >= currState.length)
				{
					if(currState.wrapMode == WrapMode.Loop)
					{
						// Looping clips restart here and never leave this loop, so onComplete
						// never runs for them.
						progressTime = 0.0f;
					}
					else
					{
						isPlaying = false;
					}
				}

				yield return null;
			}

			yield return null;

			if(onComplete != null)
			{
				onComplete();
			}

			if(destroyOnComplete)
			{
				GameObject.Destroy(animation.gameObject);
			}
		}
		else
		{
			// Here playback is left to the engine; without a callback the coroutine ends straight
			// away and the object is not destroyed.
			animation.Play(clipName);

			if(onComplete != null)
			{
				while(animation.isPlaying)
				{
					yield return null;
				}

				onComplete();

				if(destroyOnComplete)
				{
					GameObject.Destroy(animation.gameObject);
				}
			}
		}
	}
}
