/*
 * Contract for a single method that receives an item name ID string to dispatch on.
 */
namespace FenvaDex.Union
{
    public interface IFunctionDispatcher
    {
        void FunctionDispatch(string itemNameId);
    }
}
