/*
 * Checks that SerializationExtensions round-trips an object whose properties have only private
 * setters, deserializing the same bytes once by Type and once by assembly-qualified type name.
 */
using Xunit;

namespace ES_TestProject.Tests
{
    public class SerializationExtensionsTests
    {
        public class Account
        {
            public string Owner { get; private set; }
            public int Balance { get; private set; }

            /// <summary>
            /// Private setters mean these values can only be set through this factory, so matching
            /// values after the round trip show that the deserializer writes properties that have
            /// no public setter.
            /// </summary>
            public static Account Open(string owner, int balance) => new Account { Owner = owner, Balance = balance };
        }

        [Fact]
        public void ObjectWithPrivateSettersComesBackWholeByTypeAndByTypeName()
        {
            var bytes = SerializationExtensions.Serialize(Account.Open("Ada", 42));

            foreach(var back in new[]
                                {
                                    SerializationExtensions.Deserialize(bytes, typeof(Account)),
                                    SerializationExtensions.Deserialize(bytes, typeof(Account).AssemblyQualifiedName)
                                })
            {
                var account = Assert.IsType<Account>(back);
                Assert.Equal("Ada", account.Owner);
                Assert.Equal(42, account.Balance);
            }
        }
    }
}
