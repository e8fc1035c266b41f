/*
 * Checks that RunTimelineAction, given only a RuntimeLink, plays a three-track timeline through a
 * PlayableDirector and reports finished once the timeline ends. The clips move an object, lower
 * the time scale and toggle a component, each bound to a scene object through an exposed name. The
 * test samples the scene once partway through and once after the end.
 */
using Main;
using Main.Rooms.Tasks;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using Utilities.RuntimeLinking;
using Xunit;

public class TimelineTests
{
	[Fact]
	public void RunTimelineActionPlaysClipsAndGoesOnWhenTheTimelineEnds()
	{
		TestGame.Fresh();
		new GameObject("Runner").AddComponent<CoroutineRunner>();
		var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
		TimelineClip move = timeline.CreateTrack<PlayableTrack>("Move").CreateClip<LerpMoveObjectAsset>();
		TimelineClip slow = timeline.CreateTrack<PlayableTrack>("Slow").CreateClip<BulletTimeAsset>();
		TimelineClip toggle = timeline.CreateTrack<PlayableTrack>("Toggle").CreateClip<ToggleComponentAsset>();
		// Every clip lasts one second, so the timeline is one second long; the first checks fall
		// inside the clips and the later ones, after three seconds in all, fall past the end.
		move.duration = slow.duration = toggle.duration = 1;
		var lerp = (LerpMoveObjectAsset)move.asset;
		lerp.ObjectToMove.exposedName = "mover";
		lerp.LerpMoveTo.exposedName = "target";
		((BulletTimeAsset)slow.asset).BulletTimeTimeScale = 0.5f;
		var toggleAsset = (ToggleComponentAsset)toggle.asset;
		toggleAsset.Component.exposedName = "component";
		toggleAsset.EnabledOnEnd = true;

		var mover = new GameObject("Mover");
		var target = new GameObject("Target");
		target.transform.position = new Vector3(4, 2, 0);
		var cutscene = new GameObject("Cutscene");
		var director = cutscene.AddComponent<PlayableDirector>();
		director.playOnAwake = false;
		director.playableAsset = timeline;
		// These keys must match the exposed names set on the clip assets above; the target is
		// bound as a Transform and the mover as a GameObject.
		director.SetReferenceValue("mover", mover);
		director.SetReferenceValue("target", target.transform);
		var toggled = cutscene.AddComponent<ClaimRuntimeLink>();
		director.SetReferenceValue("component", toggled);
		var link = ScriptableObject.CreateInstance<RuntimeLink>();
		// The action receives only this link, so binding it to a component on the cutscene object
		// is how the action can reach that object's director.
		toggled.BindedTo = link;

		var action = ScriptableObject.CreateInstance<RunTimelineAction>();
		action.m_playableDirectorLink = link;
		CoroutineRunner.Run(action.RunAction());
		Player.Run(0.5f);
		Assert.Equal(0.5f, Time.timeScale);
		// With EnabledOnEnd set, the component is expected to be off while the clip plays and on
		// again once it ends.
		Assert.False(toggled.enabled);
		Assert.InRange(mover.transform.position.x, 0.5f, 3.5f);
		Assert.False(action.IsFinished);

		Player.Run(2.5f);
		Assert.True(action.IsFinished);
		// After the end the director is expected to be Paused rather than Stopped, and the time
		// scale back at 1.
		Assert.Equal(PlayState.Paused, director.state);
		Assert.Equal(target.transform.position, mover.transform.position);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(toggled.enabled);
	}
}
