/*
 * These tests check DelegateHelper. Its FromAction and FromFunction methods take as many type
 * arguments as the number in their names. DynamicInvoke must run the delegate with the given
 * arguments and return its result, either as an object or through a converter. It must let the
 * delegate's own exception through with its exact type, and accept a null argument array for no
 * arguments. It must reject a null converter before the delegate runs.
 */
using System;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    public class DelegateHelperTests
    {
        [Fact]
        public void DynamicInvokeRunsTheHeldDelegateAndConvertsItsResult()
        {
            int sum = 0;
            Delegate action = DelegateHelper.FromAction2<int, int>((first, second) => { sum = first + second; });
            Delegate function = DelegateHelper.FromFunction1<int, int>((value) => { return value * 2; });

            DelegateHelper.DynamicInvoke(action, 2, 3);

            Assert.Equal(5, sum);
            // The result comes back as an object, which equals the boxed 42.
            Assert.Equal(42, DelegateHelper.DynamicInvoke(function, 21));
            // The converter is applied to the delegate's result: 21 * 2 = 42 becomes "42".
            Assert.Equal("42", DelegateHelper.DynamicInvoke<string>(function, Convert.ToString, 21));
        }

        [Fact]
        public void DynamicInvokeThrowsTheDelegatesOwnException()
        {
            Delegate action = DelegateHelper.FromAction0(() => { throw new InvalidOperationException("own"); });

            // Assert.Throws demands the exact type, so a wrapping exception would fail this test.
            Assert.Equal("own", Assert.Throws<InvalidOperationException>(() => { DelegateHelper.DynamicInvoke(action); }).Message);
        }

        [Fact]
        public void DynamicInvokeTakesANullParameterArrayForNoArguments()
        {
            Delegate function = DelegateHelper.FromFunction0<string>(() => { return "done"; });

            // The cast picks the overload that takes the argument array, passing null as the whole
            // array.
            Assert.Equal("done", DelegateHelper.DynamicInvoke(function, (object[])null));
        }

        [Fact]
        public void DynamicInvokeChecksTheConverterBeforeTheDelegateRuns()
        {
            bool ran = false;
            Delegate function = DelegateHelper.FromFunction0<int>(() => { ran = true; return 1; });

            Assert.Throws<ArgumentNullException>(() => { DelegateHelper.DynamicInvoke<int>(function, null); });
            // The delegate never ran, so the null check happens before the call.
            Assert.False(ran);
        }
    }
}
