/*
 * Extracts a member name from a lambda, so () => HubState_Old yields "HubState_Old".
 */
using System.Linq.Expressions;
using System;

namespace SharedUtils
{
    internal static class ReflectionHelpers
    {
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return (propertyExpression.Body as MemberExpression).Member.Name;
        }
    }
}
