/*
 * Read-only view of a state machine: the MonoBehaviour behind it, its current StateMapping, and
 * whether it is currently locked in a transition.
 */
using UnityEngine;

namespace Fenlera
{
  public interface IStateMachine
  {
    /// <summary>
    /// Returns the actual underlying component
    /// </summary>
    MonoBehaviour Component { get; }


    /// <summary>
    /// Returns the current state
    /// </summary>
    StateMapping CurrentStateMap { get; }


    /// <summary>
    /// Returns whether or not the state machine is effectively locked up rightn ow in a transition
    /// </summary>
    bool IsInTransition { get; }
}
}
