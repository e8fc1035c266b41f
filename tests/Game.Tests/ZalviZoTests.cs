/*
 * Tests three ZalviZo components: AnimatedActivator, AnimationActivatorMulti and EffectTrigger.
 * Each test starts a fresh test game and builds its objects. It then drives frames with Player.Run
 * and asserts on completion callbacks, active state, audio lines written to the console and
 * particle counts.
 */
using System.Collections.Generic;
using System.Linq;
using GameScenes;
using UnityEngine;
using UnityEngine.StandIn;
using ZalviZo;
using Xunit;

public class ZalviZoTests
{
	[Fact]
	public void AnimatedActivatorCallsBackWhenItsAnimatorHasShownOrHidden()
	{
		TestGame.Fresh();
		GameObject panel = null;
		BoxCollider button = null;
		Build.Scene(() =>
		{
			panel = new GameObject("Panel");
			// Set returns the component, so the calls chain; the 0.5 second default delay is what
			// the timing checks below rely on.
			panel.AddComponent<AnimatedActivator>().Set("m_activateAudioEvent", "Panel_In").Set("m_hideAudioEvent", "Panel_Out").m_defaultDelay = 0.5f;
			var controller = new RuntimeAnimatorController();
			// Only Shown has a condition, Show; the two tags give the animator a distinct state
			// for each direction.
			controller.states.Add(new AnimatorStateData { name = "Shown", tag = "Showing", conditions = new[] { "Show" } });
			controller.states.Add(new AnimatorStateData { name = "Gone", tag = "Hidden" });
			panel.GetComponent<Animator>().runtimeAnimatorController = controller;
			button = new GameObject("Button").AddComponent<BoxCollider>();
			button.transform.SetParent(panel.transform);
			// The panel starts inactive, so activating it must also enable the child button's
			// collider.
			panel.SetActive(false);
		});
		var log = new List<string>();
		// Console output is captured to read the audio event lines, and restored before the final
		// assert so that a failure there still prints normally.
		System.IO.TextWriter console = System.Console.Out;
		var heard = new System.IO.StringWriter();
		System.Console.SetOut(heard);
		panel.CustomActivate(true, null, () => log.Add("shown"));
		// With the 0.5 second delay, nothing is logged at 0.3 seconds, and "shown" is logged by
		// 0.6 seconds.
		Player.Run(0.3f);
		Assert.Empty(log);
		Player.Run(0.3f);
		Assert.Equal(new[] { "shown" }, log);
		Assert.True(panel.IsActivated() && button.enabled);

		panel.CustomActivate(false, null, () => log.Add("hidden"));
		// Hiding is expected to complete within 0.1 seconds, well short of the show delay.
		Player.Run(0.1f);
		Assert.Equal("hidden", log.Last());
		Assert.False(panel.activeSelf || button.enabled);
		System.Console.SetOut(console);
		// Splitting on '\n' and trimming also drops any '\r'; only lines beginning with "[audio]"
		// are compared.
		Assert.Equal(new[] { "[audio] Panel_In", "[audio] Panel_Out" }, heard.ToString().Split('\n').Where(l => l.StartsWith("[audio]")).Select(l => l.Trim()));
	}

	[Fact]
	public void AnimationActivatorMultiCallsBackWhenEveryClipHasPlayed()
	{
		TestGame.Fresh();
		GameObject prefab = Prefabs.Create("Chest");
		// Glow's 0.8 against lid's 0.4 is what the later timings test: the callback must wait for
		// the longer animation.
		Animation lid = Kit.Clips(Prefabs.Create("Lid"), 0.4f, "LidIn", "LidIdle", "LidOut"), glow = Kit.Clips(Prefabs.Create("Glow"), 0.8f, "GlowIn", "GlowIdle", "GlowOut");
		lid.transform.SetParent(prefab.transform);
		glow.transform.SetParent(prefab.transform);
		AnimationClip[] l = { lid.GetClip("LidIn"), lid.GetClip("LidIdle"), lid.GetClip("LidOut") }, g = { glow.GetClip("GlowIn"), glow.GetClip("GlowIdle"), glow.GetClip("GlowOut") };
		// The lid's idle clip loops, so it is still playing when checked after the show completes.
		l[1].wrapMode = WrapMode.Loop;
		prefab.AddComponent<AnimationActivatorMulti>().Set("m_animation", new[] { lid, glow }).Set("m_animClipShow", new[] { l[0], g[0] })
			.Set("m_animClipIdle", new[] { l[1], g[1] }).Set("m_animClipHide", new[] { l[2], g[2] });
		GameObject chest = null;
		Build.Scene(() => chest = Object.Instantiate(prefab));
		// One frame passes after instantiating and before activating.
		Player.Step();
		var log = new List<string>();
		chest.CustomActivate(true, null, () => log.Add("shown"));
		Player.Run(0.5f);
		Assert.Empty(log);
		Player.Run(0.4f);
		Assert.Equal(new[] { "shown" }, log);
		Assert.True(chest.IsActivated() && chest.transform.Find("Lid").GetComponent<Animation>().IsPlaying("LidIdle"));

		chest.CustomActivate(false, null, () => log.Add("hidden"));
		// Hiding also waits for the longer animation: the chest is still active at 0.5 seconds and
		// inactive by 0.9 seconds.
		Player.Run(0.5f);
		Assert.True(chest.activeSelf);
		Player.Run(0.4f);
		Assert.Equal("hidden", log.Last());
		Assert.False(chest.activeSelf);
	}

	/// <summary>
	/// Each setting gets its own new particle system object, so the counts checked below stay
	/// separate.
	/// </summary>
	static EffectTrigger.ParticleEmissionSetting Burst(string name, int amount, float delay)
	{
		return new EffectTrigger.ParticleEmissionSetting { m_particleSystem = new GameObject(name).AddComponent<ParticleSystem>(), m_emissionAmount = amount, m_delay = delay };
	}

	[Fact]
	public void EffectTriggerEmitsEachBurstOnceAfterItsDelay()
	{
		TestGame.Fresh();
		EffectTrigger.ParticleEmissionSetting sparks = null, smoke = null;
		EffectTrigger effect = null;
		Build.Scene(() =>
		{
			sparks = Burst("Sparks", 10, 0f);
			smoke = Burst("Smoke", 4, 0.5f);
			effect = new GameObject("Effect").AddComponent<EffectTrigger>().Set("m_particleSystems", new[] { sparks, smoke });
		});
		// Emission is off before triggering, so the counts come only from the triggered bursts.
		Assert.False(sparks.m_particleSystem.enableEmission);
		effect.Trigger();
		Player.Run(0.2f);
		Assert.Equal(10, sparks.m_particleSystem.particleCount);
		Assert.Equal(0, smoke.m_particleSystem.particleCount);
		Player.Run(1.5f);
		Assert.Equal(4, smoke.m_particleSystem.particleCount);
		effect.Trigger();
		Player.Run(1.5f);
		// A second trigger adds one more burst to each system (10+10 and 4+4), with the first
		// burst's particles still counted.
		Assert.Equal(new[] { 20, 8 }, new[] { sparks.m_particleSystem.particleCount, smoke.m_particleSystem.particleCount });
	}
}
