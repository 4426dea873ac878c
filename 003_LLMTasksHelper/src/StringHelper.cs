/*
 * Returns true when the array is null or any element is null or empty; an empty array returns
 * false.
 */
namespace LLMTasksHelper
{
    internal static class StringHelper
    {
        public static bool IsNullOrEmpty(params string[] values)
        {
            if (values == null)
            {
                return true;
            }

            foreach (var v in values)
            {
                if (string.IsNullOrEmpty(v))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
