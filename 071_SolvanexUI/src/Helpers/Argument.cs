using System;
using System.Linq.Expressions;

namespace Solvanex.UI.Helpers
{
    /// <summary>
    /// Argument checks that name the checked parameter from a lambda, e.g.
    /// Argument.IsNotNull(() => itemsControl).
    /// </summary>
    public static class Argument
    {
        /// <summary>
        /// Throws ArgumentNullException, with the parameter's name, when the value read by the
        /// lambda is null.
        /// </summary>
        public static void IsNotNull<T>(Expression<Func<T>> expression) where T : class
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            if (expression.Compile()() == null)
            {
                var member = expression.Body as MemberExpression;
                throw new ArgumentNullException(member != null ? member.Member.Name : expression.Body.ToString());
            }
        }
    }
}
