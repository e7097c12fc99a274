/*
 * Runs a builder over a seed value: Combine rejects a null builder or chain, lets the builder's
 * QueryChain report results through a callback, and returns the last value reported, or default(T)
 * if the callback never runs.
 */
using System;

namespace IXRARIO.Platform.Common
{
    /// <summary>
    /// 抽象构造器
    /// </summary>
    public abstract class ChainCreator
    {
        /// <summary>
        /// 递归查询并构造数据
        /// </summary>
        protected abstract void QueryChain<T>(Action<T> action, T chain);

        /// <summary>
        /// 构造器的执行引擎
        /// </summary>
        public static T Combine<T>(ChainCreator<T> builder, T chain)
        {
            T result = default(T);
            if (object.ReferenceEquals(builder, null))
            {
                throw new ArgumentNullException("builder");
            }

            if (object.ReferenceEquals(chain, null))
            {
                throw new ArgumentNullException("chain");
            }

            builder.QueryChain<T>((value) => { result = value; }, chain);

            return result;
        }
    }
}
