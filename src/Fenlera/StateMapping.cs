/*
 * A state of an IStateMachine, as its CurrentStateMap reports it.
 */
namespace Fenlera
{
	public class StateMapping
	{
	}
}
