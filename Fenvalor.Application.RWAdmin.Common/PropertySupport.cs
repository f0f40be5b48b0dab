#if DEBUG
using System.Diagnostics;
#endif
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Fenvalor.Application.RWAdmin.Common
{
    public static class PropertySupport
    {
        /// <summary>
        /// Verifies, in debug mode only, that the provided property name exists on the given object.
        /// It uses reflection, hence its usage should be restricted to debugging purposes only.
        /// It has no effect at all in Release.
        /// </summary>
        /// <param name="model">The object to inspect, can't be null.</param>
        /// <param name="propertyName">A valid property on the given object.</param>
        /// <exception cref="Exception"/>
        [System.Diagnostics.DebuggerStepThrough]
        [System.Diagnostics.Conditional("DEBUG")]
        public static void VerifyPropertyName<T>(T model, string propertyName)
        {
            Type type = model.GetType();
            if (type.GetProperty(propertyName) == null)
            {
                string _message = "Invalid property name: " + propertyName;
                throw new Exception(_message);
            }
        }

        /// <summary>
        /// Retrieves, via reflection, the name of the property represented by an expression.
        /// </summary>
        /// <param name="memberExpression">The expression to analyze, can't be null.</param>
        private static string ExtractPropertyName(MemberExpression memberExpression)
        {
            if (memberExpression == null)
            {
                throw new ArgumentException("not a member expression", "memberExpression");
            }

            var property = memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("not a property", "memberExpression");
            }

            MethodInfo method = property.GetGetMethod(true);
            if (method.IsStatic)
            {
                throw new ArgumentException("can't be static", "memberExpression");
            }

            return memberExpression.Member.Name;
        }

        /// <summary>
        /// Retrieves the name of the property represented by an expression.
        /// </summary>
        /// <param name="propertyExpression">
        /// The expression to analyze e.g. generically typed "() => m => m.PropertyNameGoesHere" (can't be null).
        /// </param>
        public static string ExtractPropertyName<T, T1>(Expression<Func<T, T1>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            
            return ExtractPropertyName(propertyExpression.Body as MemberExpression);
        }


        /// <summary>
        /// Retrieves the name of the property represented by an expression.
        /// </summary>
        /// <param name="propertyExpression">The expression to analyze e.g. "() => PropertyNameGoesHere" (can't be null).</param>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
           
            return ExtractPropertyName(propertyExpression.Body as MemberExpression);
        }
    }
}
