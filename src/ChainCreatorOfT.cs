/*
 * Abstract base for chain creators over a chain of type T. QueryChain passes a value through the
 * derived class's Rebuild and hands the result to the caller's action. The InvokeMethod family
 * calls a method by name on a chain object: each overload returns its default when the chain is
 * null, otherwise binds a delegate of the given method's type to the chain's own public method of
 * the same name and runs it through DelegateHelper, returning either the raw object or a value
 * made by a caller-supplied converter. Overloads without a default forward with null or
 * default(R).
 */
using System;

namespace IXRARIO.Platform.Common
{
    public abstract class ChainCreator<T> :
        global::IXRARIO.Platform.Common.ChainCreator
    {
        /// <summary>
        /// Sealed so derived classes supply only Rebuild; value reaches Rebuild through an object
        /// array, so U is not checked against T at compile time.
        /// </summary>
        protected sealed override void QueryChain<U>(Action<U> action, U value)
        {
            if (ReferenceEquals(action, null))
            {
                throw new ArgumentNullException("action");
            }

            // A Func<T, T> over Rebuild gives DelegateHelper a delegate to invoke; its result
            // becomes the single argument passed to action.
            Func<T, T> rebuild = Rebuild;
            DelegateHelper.DynamicInvoke(action, new object[] { DelegateHelper.DynamicInvoke(rebuild, new object[] { value }) });
        }

        /// <summary>
        /// Returns the chain that QueryChain passes on to the caller's action.
        /// </summary>
        protected abstract T Rebuild(T chain);

        /// <summary>
        /// Starts as default(T), which is null when T is a reference type.
        /// </summary>
        protected T Chain = default(T);

        /// <summary>
        /// Forwards with a null default result, so a null chain yields null.
        /// </summary>
        protected static object InvokeMethod(T chain, Func<object> method)
        {
            return InvokeMethod(chain, method, (object)null);
        }

        protected static object InvokeMethod<U>(T chain, Func<U, object> method, U argument)
        {
            return InvokeMethod(chain, method, argument, (object)null);
        }

        protected static object InvokeMethod<U1, U2>(T chain, Func<U1, U2, object> method,
            U1 firstArgument, U2 secondArgument)
        {
            return InvokeMethod(chain, method, firstArgument, secondArgument, (object)null);
        }

        protected static object InvokeMethod<U1, U2, U3>(T chain, Func<U1, U2, U3, object> method,
            U1 firstArgument, U2 secondArgument, U3 thirdArgument)
        {
            return InvokeMethod(chain, method, firstArgument, secondArgument, thirdArgument, (object)null);
        }

        /// <summary>
        /// The null-chain check comes before the method check, so a null chain with a null method
        /// returns defaultResult rather than throwing.
        /// </summary>
        protected static object InvokeMethod(T chain, Func<object> method, object defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            // Only method's delegate type and name are used: the call goes to the public method of
            // that name on chain's runtime type, bound to chain. For example, passing a method
            // group named Describe calls chain's own Describe; if that type has more than one
            // public overload of the name, GetMethod throws AmbiguousMatchException.
            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            // No arguments are passed, matching the parameterless Func<object>.
            return DelegateHelper.DynamicInvoke(@delegate, null);
        }

        /// <summary>
        /// Same steps as the parameterless form, with argument as the only invocation argument.
        /// </summary>
        protected static object InvokeMethod<U>(T chain, Func<U, object> method, U argument, object defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            return DelegateHelper.DynamicInvoke(@delegate, new object[] { argument });
        }

        protected static object InvokeMethod<U1, U2>(T chain, Func<U1, U2, object> method, U1 firstArgument,
            U2 secondArgument, object defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            // Arguments are passed in declaration order, so method's parameter order must match
            // the bound method's.
            return DelegateHelper.DynamicInvoke(@delegate, new object[] { firstArgument, secondArgument });
        }

        protected static object InvokeMethod<U1, U2, U3>(T chain, Func<U1, U2, U3, object> method,
            U1 firstArgument, U2 secondArgument, U3 thirdArgument, object defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            return DelegateHelper.DynamicInvoke(@delegate, new object[] { firstArgument, secondArgument, thirdArgument });
        }

        /// <summary>
        /// Typed form: forwards with default(R), so a null chain returns default(R), for example 0
        /// when R is int.
        /// </summary>
        protected static R InvokeMethod<R>(T chain, Func<R> method, Func<object, R> converter)
        {
            return InvokeMethod<R>(chain, method, converter, default(R));
        }

        protected static R InvokeMethod<U, R>(T chain, Func<U, R> method,
            U argument, Func<object, R> converter)
        {
            return InvokeMethod<U, R>(chain, method, argument, converter, default(R));
        }

        protected static R InvokeMethod<U1, U2, R>(T chain, Func<U1, U2, R> method,
            U1 firstArgument, U2 secondArgument, Func<object, R> converter)
        {
            return InvokeMethod<U1, U2, R>(chain, method, firstArgument, secondArgument, converter, default(R));
        }

        protected static R InvokeMethod<U1, U2, U3, R>(T chain, Func<U1, U2, U3, R> method,
            U1 firstArgument, U2 secondArgument, U3 thirdArgument, Func<object, R> converter)
        {
            return InvokeMethod<U1, U2, U3, R>(chain, method, firstArgument, secondArgument, thirdArgument,
                converter, default(R));
        }

        /// <summary>
        /// The converter is checked after chain and method, so it may be null when chain is null;
        /// otherwise the bound method's raw result is handed with converter to
        /// DelegateHelper.DynamicInvoke&lt;R&gt; to produce the R.
        /// </summary>
        protected static R InvokeMethod<R>(T chain, Func<R> method, Func<object, R> converter, R defaultValue)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultValue;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            if (ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            // An empty array, not null, stands for the zero arguments.
            return DelegateHelper.DynamicInvoke<R>(@delegate, converter, new object[0]);
        }

        protected static R InvokeMethod<U, R>(T chain, Func<U, R> method,
            U argument, Func<object, R> converter, R defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            if (ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            return DelegateHelper.DynamicInvoke<R>(@delegate, converter, new object[] { argument });
        }

        protected static R InvokeMethod<U1, U2, R>(T chain, Func<U1, U2, R> method, U1 firstArgument,
            U2 secondArgument, Func<object, R> converter, R defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            if (ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            return DelegateHelper.DynamicInvoke<R>(@delegate, converter, new object[] { firstArgument, secondArgument });
        }

        /// <summary>
        /// Three-argument typed form; arguments reach the bound method in the order given.
        /// </summary>
        protected static R InvokeMethod<U1, U2, U3, R>(T chain, Func<U1, U2, U3, R> method, U1 firstArgument,
            U2 secondArgument, U3 thirdArgument, Func<object, R> converter, R defaultResult)
        {
            if (ReferenceEquals(chain, null))
            {
                return defaultResult;
            }

            if (ReferenceEquals(method, null))
            {
                throw new ArgumentNullException("method");
            }

            if (ReferenceEquals(converter, null))
            {
                throw new ArgumentNullException("converter");
            }

            var @delegate = Delegate.CreateDelegate(method.GetType(), chain, chain.GetType().GetMethod(method.Method.Name));

            return DelegateHelper.DynamicInvoke<R>(@delegate, converter, new object[] { firstArgument, secondArgument, thirdArgument });
        }
    }
}
