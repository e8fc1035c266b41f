/*
 * Two transition modes, Safe and Overwrite, for the state-machine code.
 */
using FullInspector;

namespace Fenlera
{
  public enum StateTransition
  {
    Safe,
    Overwrite
  }
}
