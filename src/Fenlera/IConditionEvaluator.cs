/*
 * Evaluates a condition from an operator string and a value, returning true or false.
 */
namespace Fenlera
{
    public interface IConditionEvaluator
    {
        bool Evaluate(string operatr, object value);
    }
}
