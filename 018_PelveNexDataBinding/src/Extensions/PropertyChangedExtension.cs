using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace PelveNex.DataBinding.Extensions
{
    /// <summary>
    /// Takes property names from lambdas (x => x.Name, () => this.Name) so that a renamed
    /// property cannot leave a stale string behind.
    /// </summary>
    public static class PropertyChangedExtension
    {
        /// <summary>
        /// Name of the member the lambda reads, e.g. "Active" for c => c.Active (a boxing
        /// conversion to object is looked through).
        /// </summary>
        public static string GetPropertyNameFromExpression<T>(this Expression<Func<T, object>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            return GetMemberExpression(expression.Body).Member.Name;
        }

        /// <summary>
        /// Name of the member that () => owner.Name reads, and the object it is read on (null for
        /// a static member).
        /// </summary>
        public static void GetPropertyNameFromExpression(this Expression<Func<object>> expression, out object owner, out string propertyName)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            MemberExpression member = GetMemberExpression(expression.Body);
            propertyName = member.Member.Name;
            owner = Evaluate(member.Expression);
        }

        /// <summary>
        /// Raises PropertyChanged for the property that () => this.Name reads, with the object it
        /// is read on as sender. Does nothing when there is no subscriber.
        /// </summary>
        public static void Notify(this PropertyChangedEventHandler handler, Expression<Func<object>> expression)
        {
            if (handler == null)
            {
                return;
            }
            object owner;
            string propertyName;
            expression.GetPropertyNameFromExpression(out owner, out propertyName);
            handler(owner, new PropertyChangedEventArgs(propertyName));
        }

        private static MemberExpression GetMemberExpression(Expression body)
        {
            while (body.NodeType == ExpressionType.Convert || body.NodeType == ExpressionType.ConvertChecked)
            {
                body = ((UnaryExpression)body).Operand;
            }
            MemberExpression member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException(string.Format("Expression '{0}' does not read a property or field", body));
            }
            return member;
        }

        private static object Evaluate(Expression expression)
        {
            if (expression == null)
            {
                return null;
            }
            ConstantExpression constant = expression as ConstantExpression;
            if (constant != null)
            {
                return constant.Value;
            }
            return Expression.Lambda(expression).Compile().DynamicInvoke();
        }
    }
}
