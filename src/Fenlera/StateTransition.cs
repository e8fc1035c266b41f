/*
 * Two transition modes, Safe and Overwrite, for the state-machine code.
 */

namespace Fenlera
{
  public enum StateTransition
  {
    Safe,
    Overwrite
  }
}
