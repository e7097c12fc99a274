/*
 * Lazily created per-type singletons whose creation is left to handlers registered on a static
 * Initialize event. A concrete class derives from one of the Singleton<IT, ..., R> bases, each of
 * which closes InstanceHolder over itself, so every closed base type gets its own instance_ and
 * lock. CreateInstance hands InstanceHolder.Initialize a getter for the event's delegate plus any
 * arguments; Initialize runs IT's static constructor, invokes the handlers with a by-ref instance
 * slot, and stores the Singleton they leave there. Instance returns that object's GetInstance
 * result, so CreateInstance must run before Instance is read.
 */
using System;
using Reflection = System.Reflection;
using Runtime = System.Runtime;
using Threading = System.Threading;

namespace IXRARIO.Platform.Common
{
    public abstract class Singleton<R>
    {
        protected Singleton() { }

        /// <summary>
        /// Supplies the value returned by the holder's static Instance property.
        /// </summary>
        protected abstract R GetInstance();
    }

    /// <summary>
    /// ST is the Singleton base that closes this holder, so each distinct ST, IT and R combination
    /// has separate statics.
    /// </summary>
    public static class InstanceHolder<ST, IT, R>
        where ST : InstanceHolder<ST, IT, R>.Singleton
    {
        private static readonly object lockObject_ = new object();
        /// <summary>
        /// volatile so the unlocked null check in Initialize and the Created and Instance reads see
        /// an instance published by another thread.
        /// </summary>
        private static volatile Singleton instance_ = null;

        public abstract class Singleton : global::IXRARIO.Platform.Common.Singleton<R>
        {
            public static R Instance
            {
                get
                {
                    // Reads instance_ without locking; it stays null until Initialize stores a
                    // Singleton, so Created can be checked first.
                    return instance_.GetInstance();
                }
            }

            public static bool Created
            {
                get
                {
                    return !ReferenceEquals(instance_, null);
                }
            }
        }

        internal static void Initialize(Func<Delegate> initializerGetter, params object[] arguments)
        {
            if (ReferenceEquals(initializerGetter, null))
            {
                throw new ArgumentNullException("initializerGetter");
            }

            // Double-checked: the outer test skips the lock once created, the inner one stops a
            // thread that waited on the lock from initializing again. Later calls, whatever their
            // arguments, do nothing.
            if (ReferenceEquals(instance_, null))
            {
                lock (lockObject_)
                {
                    if (ReferenceEquals(instance_, null))
                    {
                        // Runs IT's static constructor first, so any handlers it adds to the
                        // Initialize event are in place before initializerGetter reads the
                        // delegate.
                        Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IT).TypeHandle);

                        try
                        {
                            // Slot 0 holds the current instance_, null here, and feeds the
                            // handler's ref parameter; caller arguments follow. E.g.
                            // CreateInstance(5) builds [null, 5], while null arguments leave just
                            // [null].
                            var realArguments = new object[1];

                            realArguments[0] = instance_;

                            if (!ReferenceEquals(arguments, null))
                            {
                                Array.Resize(ref realArguments, (realArguments.Length + arguments.Length));

                                for (int i = 1; i < realArguments.Length; ++i)
                                {
                                    realArguments[i] = arguments[i - 1];
                                }
                            }

                            // Delegate.DynamicInvoke copies a by-ref parameter's final value back
                            // into the array, which is how a handler's assignment reaches
                            // realArguments[0].
                            initializerGetter().DynamicInvoke(realArguments);

                            // If the slot holds null or an object that is not this holder's
                            // Singleton, instance_ stays null and a later call tries again.
                            instance_ = realArguments[0] as Singleton;
                        }
                        catch (Reflection::TargetInvocationException targetInvocationException)
                        {
                            throw targetInvocationException.InnerException;
                        }
                    }
                }
            }
        }
    }

    public abstract class Singleton<IT, R> :
        InstanceHolder<Singleton<IT, R>, IT, R>.Singleton
    {
        /// <summary>
        /// Handlers assign the created object to instance; it is kept only if it derives from this
        /// Singleton&lt;IT, R&gt;.
        /// </summary>
        protected delegate void InitializeHandler(ref Singleton<R> instance);

        /// <summary>
        /// Combined delegate of all handlers for this closed type, replaced as a whole on each add
        /// or remove.
        /// </summary>
        private static volatile InitializeHandler initialize_ = null;

        protected static event InitializeHandler Initialize
        {
            // Lock-free add: builds the combined delegate from a snapshot and swaps it in only if
            // initialize_ still equals that snapshot; otherwise another thread changed it and the
            // loop retries with the newer value.
            add
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeAdd;

                do
                {
                    beforeAdd = initialize_Copy;
                    var afterAdd = (InitializeHandler)Delegate.Combine(beforeAdd, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(ref initialize_, afterAdd, beforeAdd);
                }
                while (initialize_Copy != beforeAdd);
            }

            // Same compare-and-swap loop as add, using Delegate.Remove.
            remove
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeRemove;

                do
                {
                    beforeRemove = initialize_Copy;
                    var afterRemove = (InitializeHandler)Delegate.Remove(beforeRemove, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(
                        ref initialize_, afterRemove, beforeRemove);
                }
                while (initialize_Copy != beforeRemove);
            }
        }

        public static void CreateInstance()
        {
            // No caller arguments, so handlers get only the instance slot.
            InstanceHolder<Singleton<IT, R>, IT, R>.Initialize(() => { return initialize_; });
        }
    }

    public abstract class Singleton<IT, T, R> :
        InstanceHolder<Singleton<IT, T, R>, IT, R>.Singleton
    {
        protected delegate void InitializeHandler(ref Singleton<R> instance, T arg);

        private static volatile InitializeHandler initialize_ = null;

        protected static event InitializeHandler Initialize
        {
            add
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeAdd;

                do
                {
                    beforeAdd = initialize_Copy;
                    var afterAdd = (InitializeHandler)Delegate.Combine(beforeAdd, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(ref initialize_, afterAdd, beforeAdd);
                }
                while (initialize_Copy != beforeAdd);
            }

            remove
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeRemove;

                do
                {
                    beforeRemove = initialize_Copy;
                    var afterRemove = (InitializeHandler)Delegate.Remove(beforeRemove, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(
                        ref initialize_, afterRemove, beforeRemove);
                }
                while (initialize_Copy != beforeRemove);
            }
        }

        public static void CreateInstance(T arg)
        {
            // arg is wrapped explicitly so it becomes slot 1, after the instance slot, matching
            // InitializeHandler(ref instance, arg).
            InstanceHolder<Singleton<IT, T, R>, IT, R>.Initialize(() => { return initialize_; }, new object[] { arg });
        }
    }

    public abstract class Singleton<IT, T1, T2, R> :
        InstanceHolder<Singleton<IT, T1, T2, R>, IT, R>.Singleton
    {
        protected delegate void InitializeHandler(ref Singleton<R> instance, T1 arg1, T2 arg2);

        private static volatile InitializeHandler initialize_ = null;

        protected static event InitializeHandler Initialize
        {
            add
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeAdd;

                do
                {
                    beforeAdd = initialize_Copy;
                    var afterAdd = (InitializeHandler)Delegate.Combine(beforeAdd, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(ref initialize_, afterAdd, beforeAdd);
                }
                while (initialize_Copy != beforeAdd);
            }

            remove
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeRemove;

                do
                {
                    beforeRemove = initialize_Copy;
                    var afterRemove = (InitializeHandler)Delegate.Remove(beforeRemove, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(
                        ref initialize_, afterRemove, beforeRemove);
                }
                while (initialize_Copy != beforeRemove);
            }
        }

        public static void CreateInstance(T1 arg1, T2 arg2)
        {
            // arg1 and arg2 fill slots 1 and 2 after the instance slot, in the handler's parameter
            // order.
            InstanceHolder<Singleton<IT, T1, T2, R>, IT, R>.Initialize(() => { return initialize_; }, arg1, arg2);
        }
    }

    public abstract class Singleton<IT, T1, T2, T3, R> :
        InstanceHolder<Singleton<IT, T1, T2, T3, R>, IT, R>.Singleton
    {
        protected delegate void InitializeHandler(ref Singleton<R> instance, T1 arg1, T2 arg2, T3 arg3);

        private static volatile InitializeHandler initialize_ = null;

        /// <summary>
        /// Same compare-and-swap add and remove scheme as the other Singleton bases.
        /// </summary>
        protected static event InitializeHandler Initialize
        {
            add
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeAdd;

                do
                {
                    beforeAdd = initialize_Copy;
                    var afterAdd = (InitializeHandler)Delegate.Combine(beforeAdd, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(ref initialize_, afterAdd, beforeAdd);
                }
                while (initialize_Copy != beforeAdd);
            }

            remove
            {
                var initialize_Copy = initialize_;
                InitializeHandler beforeRemove;

                do
                {
                    beforeRemove = initialize_Copy;
                    var afterRemove = (InitializeHandler)Delegate.Remove(beforeRemove, value);
                    initialize_Copy = Threading.Interlocked.CompareExchange(
                        ref initialize_, afterRemove, beforeRemove);
                }
                while (initialize_Copy != beforeRemove);
            }
        }

        public static void CreateInstance(T1 arg1, T2 arg2, T3 arg3)
        {
            // Arguments fill slots 1 to 3 in the handler's parameter order.
            InstanceHolder<Singleton<IT, T1, T2, T3, R>, IT, R>.Initialize(() => { return initialize_; }, arg1, arg2, arg3);
        }
    }
}
