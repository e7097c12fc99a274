/*
 * Checks that SetProperty stores a new value and raises PropertyChanged, with the given name, only
 * when the value actually changes, and returns whether it did.
 */
using System.Collections.Generic;
using Xunit;

namespace IXRARIO.Platform.Common.Tests
{
    public class NotifiablePropertyTests
    {
        private class Person : NotifiableProperty
        {
            private string name_;

            public bool SetName(string name)
            {
                return SetProperty("Name", ref name_, name);
            }
        }

        [Fact]
        public void SetPropertyRaisesPropertyChangedOnlyOnARealChange()
        {
            List<string> raised = new List<string>();
            Person person = new Person();
            person.PropertyChanged += (sender, e) => { raised.Add(e.PropertyName); };

            // The field already holds null, so setting null is no change and nothing is raised.
            Assert.False(person.SetName(null));
            Assert.True(person.SetName("Ann"));
            Assert.False(person.SetName("Ann"));
            Assert.True(person.SetName(null));

            // Only the two real changes, null to "Ann" and "Ann" to null, raised the event.
            Assert.Equal(new string[] { "Name", "Name" }, raised);
        }
    }
}
