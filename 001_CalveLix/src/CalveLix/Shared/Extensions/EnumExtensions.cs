/*
 * Turns an enum value into display text. It prefers the text of a DescriptionAttribute on the
 * value's member and otherwise falls back to the value's own name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace CalveLix.Shared.Extensions
{
    public static class EnumExtensions
    {
        const string ERR_MESSAGE = "EnumerationValue must be of Enum type";
        const string PARAM_Name = "enumerationValue";

        /// <summary>
        /// [GetDescription].  
        /// get the description of the object
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue)
            where T : struct
        {
            Type type = enumerationValue.GetType();
            // The struct constraint still admits non-enum structs such as int, so those are
            // rejected at run time with an ArgumentException.
            if (!type.IsEnum)
            {
                throw new ArgumentException(ERR_MESSAGE, PARAM_Name);
            }

            // Combined flags or undefined values produce names like "A, B" or "5" that match no
            // member, so the method returns that text unchanged.
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());
            if (memberInfo != null && memberInfo.Length >= 1)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length >= 1)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            return enumerationValue.ToString();
        }
    }
}
