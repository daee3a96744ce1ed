/*
 * Returns the name of the member a lambda accesses; for example, x => x.Health gives "Health".
 * Only a body that is a plain member access works. Any other body, such as a method call or a
 * value type boxed to object, yields null.
 */
using System;
using System.Linq.Expressions;

public static class NameofExtensions
{
    public static string nameof<T, TT>(this Expression<Func<T, TT>> accessor)
    {
        return Nameof(accessor.Body);
    }

    public static string nameof<T>(this Expression<Func<T>> accessor)
    {
        return Nameof(accessor.Body);
    }

    /// <summary>
    /// obj is never read and only lets the compiler infer T.
    /// </summary>
    public static string nameof<T, TT>(this T obj, Expression<Func<T, TT>> propertyAccessor)
    {
        return Nameof(propertyAccessor.Body);
    }

    private static string Nameof(Expression expression)
    {
        if (expression is MemberExpression me)
            return me.Member.Name;
        else
            return null;
    }
}
