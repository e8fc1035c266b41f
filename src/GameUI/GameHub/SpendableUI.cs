/*
 * Flies a copy of a balance icon to a target transform, with animation curves timing its path and
 * scale. The coroutine holds a UICoordinator lock for its whole run, from before the delay until
 * after the finished callback.
 */
using Main;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.SingletonPattern;

namespace GameUI.GameHub
{
  public class SpendableUI : MonoBehaviour
  {
    [SerializeField]
    private Image m_spendableGraphic;
    [SerializeField]
    private AnimationCurve m_timeCurve;
    [SerializeField]
    private AnimationCurve m_scaleCurve;

    public void MoveGraphicToTarget(Transform target, UnityAction finished = null, float delay = 0.0f)
    {
      CoroutineRunner.Run(this.MoveToTarget(target, finished, delay));
    }

    private IEnumerator MoveToTarget(Transform t, UnityAction finished = null, float delay = 0.0f)
    {
      SingletonManager.Get<UICoordinator>().RequestLock(this);
      yield return new WaitForSeconds(delay);
      Image energySymbolCopy = Object.Instantiate(this.m_spendableGraphic);
      energySymbolCopy.transform.SetParent(this.m_spendableGraphic.transform.parent, false);
      energySymbolCopy.transform.localPosition = this.m_spendableGraphic.transform.localPosition;
      Canvas canvas = energySymbolCopy.gameObject.AddComponent<Canvas>();
      canvas.overrideSorting = true;
      float time = 0.0f;
      // The duration is the time of the last key on m_timeCurve, so that curve needs at least one
      // key. Its value gives the 0–1 fraction of the path travelled.
      float totalTime = this.m_timeCurve.keys[this.m_timeCurve.length - 1].time;
      // An empty scale curve is replaced on this instance for good by a flat 1 over the duration.
      if (this.m_scaleCurve.length == 0)
        this.m_scaleCurve = AnimationCurve.Linear(0.0f, 1f, totalTime, 1f);
      float defaultScale = this.m_scaleCurve[0].value;
      // Offsets the curve so it starts at the copy's real scale. A scale of 1.2 with a first key
      // of 1.0 gives a delta of 0.2, so a curve value of 0.5 yields 0.7.
      float scaleDelta = energySymbolCopy.transform.localScale.x - defaultScale;
      // Keeps the copy's own z, so only x and y move.
      Vector3 targetPosition = new Vector3(t.position.x, t.position.y, energySymbolCopy.transform.position.z);
      Vector3 startPosition = energySymbolCopy.transform.position;
      while (time < totalTime)
      {
        time += Time.deltaTime;
        float currentLerp = this.m_timeCurve.Evaluate(time);
        energySymbolCopy.transform.position = Vector3.Lerp(startPosition, targetPosition, currentLerp);
        float uniformScale = this.m_scaleCurve.Evaluate(time) + scaleDelta;
        energySymbolCopy.transform.localScale = new Vector3(uniformScale, uniformScale, uniformScale);
        yield return null;
      }
      Object.Destroy(energySymbolCopy.gameObject);
      if (finished != null)
        finished();
      SingletonManager.Get<UICoordinator>().ReleaseLock(this);
    }
  }
}
