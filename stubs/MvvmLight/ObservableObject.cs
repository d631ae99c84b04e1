// Stand-in for MvvmLight's ObservableObject (GalaSoft.MvvmLight), handing on to CommunityToolkit.Mvvm.
using System;
using System.Linq.Expressions;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            // A body that is not a member access throws InvalidCastException here, whereas
            // MvvmLight throws ArgumentException.
            return SetProperty(ref field, newValue, ((MemberExpression)propertyExpression.Body).Member.Name);
        }

        public virtual void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
