/*
 * Three Singleton subclasses check that CreateInstance runs the Initialize handler only once,
 * forwards its arguments in order, and leaves Created false when the handler assigns no instance.
 * Each class closes Singleton over different type arguments, so their static members are not
 * shared between them. The last type argument is the type Instance returns: Settings hands out a
 * string built from its arguments.
 */
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    public class SingletonTests
    {
        private class Clock : Singleton<Clock, Clock>
        {
            static Clock()
            {
                Initialize += (ref Singleton<Clock> instance) => { instance = new Clock(); };
            }

            protected override Clock GetInstance()
            {
                return this;
            }
        }

        private class Settings : Singleton<Settings, string, int, bool, string>
        {
            private string text_;

            static Settings()
            {
                // The handler gets the slot by ref, then the arguments in the order of the type
                // arguments: string, int, bool.
                Initialize += (ref Singleton<string> instance, string name, int port, bool secure) =>
                {
                    // With "db", 5432 and true, this gives "db:5432:True", since a bool is written
                    // as True.
                    instance = new Settings() { text_ = name + ":" + port + ":" + secure };
                };
            }

            protected override string GetInstance()
            {
                return text_;
            }
        }

        private class Missing : Singleton<Missing, string, Missing>
        {
            static Missing()
            {
                Initialize += (ref Singleton<Missing> instance, string name) => { instance = null; };
            }

            protected override Missing GetInstance()
            {
                return this;
            }
        }

        [Fact]
        public void CreateInstanceRunsTheHandlerOnce()
        {
            // Nothing has called CreateInstance yet, so Created starts out false.
            Assert.False(Clock.Created);

            Clock.CreateInstance();
            Clock first = Clock.Instance;
            Clock.CreateInstance();

            Assert.True(Clock.Created);
            Assert.NotNull(first);
            Assert.Same(first, Clock.Instance);
        }

        [Fact]
        public void CreateInstancePassesItsArgumentsAndASecondCallChangesNothing()
        {
            Settings.CreateInstance("db", 5432, true);
            // The instance already exists, so these arguments are ignored and the text stays
            // "db:5432:True".
            Settings.CreateInstance("other", 1, false);

            Assert.Equal("db:5432:True", Settings.Instance);
        }

        [Fact]
        public void AHandlerThatLeavesTheInstanceNullLeavesCreatedFalse()
        {
            Missing.CreateInstance("name");

            Assert.False(Missing.Created);
        }
    }
}
