using System;
using System.Linq.Expressions;

namespace PelveNex.ViewModel
{
    /// <summary>
    /// Base of the program's view models: the MVVM Light view model (RaisePropertyChanged, Set,
    /// Cleanup, IsInDesignMode, MessengerInstance) plus one call that raises several properties.
    /// </summary>
    public abstract class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Raises PropertyChanged for each property read by the lambdas, in order:
        /// RaisePropertyChanged(() => A, () => B).
        /// </summary>
        public void RaisePropertyChanged(params Expression<Func<object>>[] propertyExpressions)
        {
            if (propertyExpressions == null)
            {
                throw new ArgumentNullException("propertyExpressions");
            }
            foreach (var propertyExpression in propertyExpressions)
            {
                RaisePropertyChanged(GetMemberName(propertyExpression));
            }
        }

        /// <summary>
        /// The name some view models give <see cref="RaisePropertyChanged(Expression{Func{object}}[])"/>.
        /// </summary>
        public void RaisePropertiesChanged(params Expression<Func<object>>[] propertyExpressions)
        {
            RaisePropertyChanged(propertyExpressions);
        }

        /// <summary>
        /// Name of the member a lambda reads; the boxing of a value-type property to object is
        /// looked through.
        /// </summary>
        private static string GetMemberName(Expression<Func<object>> propertyExpression)
        {
            var body = propertyExpression.Body;
            var unary = body as UnaryExpression;
            if (unary != null && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }
            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must read a property, as in () => Name", "propertyExpression");
            }
            return member.Member.Name;
        }
    }
}
