namespace Perception.Core.Property
{
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// Names of members taken from expressions, so that a property's name is checked by the
    /// compiler: Reflector.GetMemberName&lt;IItem&gt;(i =&gt; i.Name) gives "Name".
    /// </summary>
    public static class Reflector
    {
        public static string GetMemberName<T>(Expression<Func<T, object>> expression)
        {
            Expression body = expression.Body;
            UnaryExpression unary = body as UnaryExpression;
            if (unary != null)
            {
                // A value-type member is boxed to object: Convert(i.Value).
                body = unary.Operand;
            }
            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not name a member: " + expression, nameof(expression));
            }
            return member.Member.Name;
        }
    }
}
