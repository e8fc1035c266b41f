/*
 * Parameterless callback delegate with no return value, for the connector namespace.
 */
namespace TorroVel
{
  public delegate void FuncVoid();
}
