/*
 * A button that sparkles to draw attention after a quiet spell and can place a rotated hint
 * prefab. While it is enabled, a coroutine counts time each frame and resets whenever any UI is
 * open. Clicking resets the count and removes any hint shown.
 */
using Main;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI
{
  public class HintButton : Button
  {
    [SerializeField]
    private float m_timeToWaitUntilSparkle;
    [SerializeField]
    private float m_sparkleTime = 3f;
    [SerializeField]
    private float m_gapBetweenSparkles = 3f;
    [SerializeField]
    private GameObject m_hintPrefab;
    [SerializeField]
    private float m_hintAngle;
    [SerializeField]
    private GameObject m_sparkle;
    private RectTransform m_hint;
    private ParticleSystem m_particleSystem;
    private float m_loopTime;
    private Coroutine m_waitRoutine;

    private void OnEnable()
    {
      base.OnEnable();
      // OnDisable stops the coroutine started here, so each enable begins a fresh cycle.
      this.m_waitRoutine = this.StartCoroutine(this.Wait());
    }

    private void OnDisable()
    {
      base.OnDisable();
      if (this.m_waitRoutine != null)
        this.StopCoroutine(this.m_waitRoutine);
      this.m_waitRoutine = null;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
      this.m_loopTime = 0.0f;
      if (this.m_hint != null)
      {
        Object.Destroy(this.m_hint.gameObject);
        this.m_hint = null;
      }
      base.OnPointerClick(eventData);
    }

    private IEnumerator Wait()
    {
      this.m_sparkle.SetActive(true);
      this.m_particleSystem = this.m_sparkle.GetComponent<ParticleSystem>();
      // The emission module is a handle onto the particle system, so setting the rate through this
      // local copy changes the live effect.
      ParticleSystem.EmissionModule emission = this.m_particleSystem.emission;
      emission.enabled = true;
      while (true)
      {
        if (SingletonManager.Get<UICoordinator>().IsAnyOpen())
          this.m_loopTime = 0.0f;
        // Emits 5 particles a second inside the sparkle window and none outside it.
        if (this.m_loopTime >= this.m_timeToWaitUntilSparkle && this.m_loopTime < (double) this.m_timeToWaitUntilSparkle + this.m_sparkleTime)
          emission.rateOverTime = new ParticleSystem.MinMaxCurve(5f);
        else
          emission.rateOverTime = new ParticleSystem.MinMaxCurve(0.0f);
        // After the sparkle and the gap, the count jumps back to the wait time, so later sparkles
        // skip the first wait. With wait 10, sparkle 3 and gap 3, emission runs from 10 to 13 s,
        // then 16 to 19 s, and so on.
        if (this.m_loopTime >= (double) this.m_timeToWaitUntilSparkle + this.m_sparkleTime + this.m_gapBetweenSparkles)
          this.m_loopTime = this.m_timeToWaitUntilSparkle;
        this.m_loopTime += Time.deltaTime;
        yield return null;
      }
    }

    private RectTransform ShowPrefab(Transform parent, Vector2 anchorMax, Vector2 anchorMin)
    {
      GameObject hintObject = Object.Instantiate(this.m_hintPrefab, parent, false);
      RectTransform hint = hintObject.GetComponent<RectTransform>();
      // A top-centre pivot, with both anchors set to anchorMax, pins the hint by its top edge to
      // one point of the parent.
      hint.pivot = new Vector2(0.5f, 1f);
      hint.SetParent(parent);
      hint.anchorMax = anchorMax;
      hint.anchorMin = hint.anchorMax;
      // Its own canvas with sorting order 1 draws the hint above elements at the default order of
      // 0.
      Canvas canvas = hint.gameObject.AddComponent<Canvas>();
      canvas.overrideSorting = true;
      canvas.sortingOrder = 1;
      Image hintImage = hint.GetComponentInChildren<Image>();
      if (hintImage != null)
        hintImage.GetComponent<RectTransform>().Rotate(Vector3.forward, this.m_hintAngle);
      return hint;
    }
  }
}
