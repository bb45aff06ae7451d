/*
 * Base for objects that report property changes. Every raise also touches the object's breath,
 * even when there are no subscribers.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace MoNo.Core
{
	public class NotifyPropertyChanged : BreathObject, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected void RaisePropertyChanged(params string[] propNames)
		{
			if (PropertyChanged != null) {
				foreach (string name in propNames) PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
			Touch();
		}
		protected void RaisePropertyChanged(params Expression<Func<object>>[] propExpressions)
		{
			if (PropertyChanged != null) {
				foreach (var exp in propExpressions) PropertyChanged(this, new PropertyChangedEventArgs(GetPropertyNameFromExpression(exp)));
			}
			Touch();
		}

		public static string GetPropertyNameFromExpression(LambdaExpression expression)
		{
			Expression body = expression.Body;
			while (body is UnaryExpression) body = (body as UnaryExpression).Operand;
			return (body as MemberExpression).Member.Name;
		}
	}
}
