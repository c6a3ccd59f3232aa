// Stand-in for HSUCF.WPF.Core of the outside HSUCF framework that no registry serves: the context
// that holds the T2 link and the log, and the view model base. Only the members that are called.
using HSUCF.Communication;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace HSUCF.WPF.Core
{
    public static class UcfContext
    {
        private static readonly T2Connection t2 = new T2Connection();

        public static T2Connection T2
        {
            get { return t2; }
        }

        public static void LogInfo(string msg)
        {
            Console.WriteLine("INFO  " + msg);
        }

        public static void LogError(string msg)
        {
            Console.WriteLine("ERROR " + msg);
        }
    }

    /// <summary>
    /// Keeps property values by property name and raises PropertyChanged when one changes.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetValue<T>(Expression<Func<T>> property)
        {
            object value;
            return values.TryGetValue(GetName(property), out value) ? (T)value : default(T);
        }

        protected void SetValue<T>(Expression<Func<T>> property, T value)
        {
            string name = GetName(property);
            object old;
            if (values.TryGetValue(name, out old) && Equals(old, value))
            {
                return;
            }
            values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        private static string GetName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
