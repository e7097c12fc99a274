/*
 * Wraps strongly typed Action and Func delegates as the base Delegate type and invokes any
 * Delegate late-bound. The From methods accept a lambda or method group under a concrete delegate
 * type, reject null, and return that same delegate object typed as Delegate. DynamicInvoke calls
 * such a delegate with an object array and unwraps the reflection wrapper around exceptions. Its
 * generic overload passes the boxed result through a converter.
 */
using System;
using System.Reflection;

namespace IXRARIO.Platform.Common
{
    public static class DelegateHelper
    {
        /// <summary>
        /// Every From method follows this pattern: the parameter type lets the compiler build the
        /// delegate from a lambda, null is rejected, and the same instance is returned; the number
        /// in the name is the count of arguments the delegate takes.
        /// </summary>
        public static Delegate FromAction0(Action action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction1<T>(Action<T> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction2<T1, T2>(Action<T1, T2> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction3<T1, T2, T3>(Action<T1, T2, T3> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction4<T1, T2, T3, T4>(Action<T1, T2, T3, T4> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction5<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction6<T1, T2, T3, T4, T5, T6>(Action<T1, T2, T3, T4, T5, T6> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction7<T1, T2, T3, T4, T5, T6, T7>(Action<T1, T2, T3, T4, T5, T6, T7> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction8<T1, T2, T3, T4, T5, T6, T7, T8>(Action<T1, T2, T3, T4, T5, T6, T7, T8> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction9<T1, T2, T3, T4, T5, T6, T7, T8, T9>(Action<T1, T2, T3, T4, T5, T6, T7, T8, T9> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction10<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>(Action<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction11<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>(Action<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        public static Delegate FromAction12<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>(Action<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> action)
        {
            if (object.ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            return action;
        }

        /// <summary>
        /// For the function wrappers the last type argument R is the return type, so FromFunction0
        /// wraps a parameterless Func&lt;R&gt;.
        /// </summary>
        public static Delegate FromFunction0<R>(Func<R> function)
        {
            if (object.ReferenceEquals(function, null))
            {
                throw new ArgumentNullException("function");
            }

            return function;
        }

        public static Delegate FromFunction1<T, R>(Func<T, R> function)
        {
            if (object.ReferenceEquals(function, null))
            {
                throw new ArgumentNullException("function");
            }

            return function;
        }
        
        /// <summary>
        /// The arguments must match the delegate's parameters in count and type, with value types
        /// boxed; a mismatch throws from DynamicInvoke itself. The return is null for an Action and
        /// the boxed result for a Func.
        /// </summary>
        public static object DynamicInvoke(Delegate invoker, params object[] parameters)
        {
            object value = null;

            if (object.ReferenceEquals(invoker, null))
            {
                throw new ArgumentNullException("invoker");
            }

            try
            {
                // A null array, as from DynamicInvoke(d, null), is replaced by an empty one, which
                // suits a delegate that takes no arguments.
                if (object.ReferenceEquals(parameters, null))
                {
                    value = invoker.DynamicInvoke(new object[] { });
                }
                else
                {
                    value = invoker.DynamicInvoke(parameters);
                }
            }
            catch (TargetInvocationException ex)
            {
                // Exceptions thrown inside the delegate arrive wrapped in
                // TargetInvocationException; the inner exception is thrown instead so callers can
                // catch the delegate's own exception type, and the wrapper is thrown only when it
                // has no inner exception.
                if (object.ReferenceEquals(ex.InnerException, null))
                {
                    throw ex;
                }
                throw ex.InnerException;
            }
            return value;
        }

        public static R DynamicInvoke<R>(Delegate invoker, Func<object, R> converter, params object[] parameters)
        {
            // The converter is checked before the delegate runs, so with a null converter the
            // delegate is never invoked.
            if (object.ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            // The converter receives the raw object result, for example a boxed int for a
            // Func<int> or null for an Action, and must handle that itself.
            return converter(DynamicInvoke(invoker, parameters));
        }
    }
}
