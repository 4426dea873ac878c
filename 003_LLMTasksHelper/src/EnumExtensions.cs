/*
 * Returns an enum value's EnumMember attribute text, or else its ToString name. An undefined value
 * such as (T)99 gives "99", since GetMember finds no member.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace LLMTasksHelper
{
    internal static class EnumExtensions
    {
        public static string GetEnumMemberValue<T>(this T enumValue)
            where T : Enum
        {
            var memberInfo = typeof(T).GetMember(enumValue.ToString()).FirstOrDefault();
            if (memberInfo != null)
            {
                var stringValueAttribute = memberInfo.GetCustomAttribute<EnumMemberAttribute>();
                if (stringValueAttribute != null)
                {
                    return stringValueAttribute.Value;
                }
            }

            return enumValue.ToString();
        }
    }
}
