/*
 * These tests check ChainCreator from inside a subclass, UpperBuilder. Combine must pass the chain
 * to the builder's Rebuild, return what Rebuild built, and reject a null builder or a null chain.
 * InvokeMethod receives a delegate bound to a throwaway Node only to name a method. It is expected
 * to call that method on the chain itself, so an override such as SpecialNode's runs, and to
 * return the default when the chain is null.
 */
using System;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    public class ChainCreatorTests
    {
        public class Node
        {
            public string Name;

            public virtual object Describe()
            {
                return "node " + Name;
            }

            public virtual int Measure(string unit, int factor, bool twice)
            {
                return Name.Length * factor * (twice ? 2 : 1);
            }
        }

        public class SpecialNode : Node
        {
            public override object Describe()
            {
                return "special " + Name;
            }
        }

        private class UpperBuilder : ChainCreator<Node>
        {
            protected override Node Rebuild(Node chain)
            {
                return new Node() { Name = chain.Name.ToUpperInvariant() };
            }

            public static object Describe(Node chain)
            {
                return InvokeMethod(chain, new Node().Describe);
            }

            public static int Measure(Node chain)
            {
                // The type arguments are the three parameter types and then the result type. The
                // arguments "cm", 3 and true are passed on, and Convert.ToInt32 turns the returned
                // object into the int result.
                return InvokeMethod<string, int, bool, int>(chain, new Node().Measure, "cm", 3, true, Convert.ToInt32);
            }
        }

        [Fact]
        public void CombineReturnsWhatRebuildBuilt()
        {
            Node chain = new Node() { Name = "abc" };

            Assert.Equal("ABC", ChainCreator.Combine(new UpperBuilder(), chain).Name);
            // A null builder or a null chain must throw ArgumentNullException before anything is
            // rebuilt.
            Assert.Throws<ArgumentNullException>(() => { ChainCreator.Combine<Node>(null, chain); });
            Assert.Throws<ArgumentNullException>(() => { ChainCreator.Combine(new UpperBuilder(), null); });
        }

        [Fact]
        public void InvokeMethodCallsTheChainsOwnMethodOfThatName()
        {
            Assert.Equal("special abc", UpperBuilder.Describe(new SpecialNode() { Name = "abc" }));
            Assert.Equal(18, UpperBuilder.Measure(new Node() { Name = "abc" }));
        }

        [Fact]
        public void InvokeMethodGivesTheDefaultOnANullChain()
        {
            // A null chain gives the result type's default: null for object and 0 for int.
            Assert.Null(UpperBuilder.Describe(null));
            Assert.Equal(0, UpperBuilder.Measure(null));
        }
    }
}
