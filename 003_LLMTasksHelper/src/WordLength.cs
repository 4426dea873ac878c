/*
 * Declares three word length categories as an enumeration.
 */
namespace LLMTasksHelper
{
    /// <summary>
    /// Members default to 0, 1, 2 in declared order.
    /// </summary>
    public enum WordLength
    {
        Short,
        Middle,
        Long
    }

}
