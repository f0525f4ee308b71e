/*
 * Checks that ProgramLogin accepts a user with a password, returning 0 with the name in dataOut,
 * and refuses an empty password with 1 and the message.
 */
using Xunit;

public class LoginTests
{
    [Fact]
    public void LoginWithUserAndPasswordIsAccepted()
    {
        using (var client = Server.Connect())
        {
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        }
    }

    [Fact]
    public void LoginWithoutPasswordIsRefusedWithItsMessage()
    {
        using (var client = Server.Connect())
        {
            object dataOut;
            string error;
            Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("The password is missing", error);
        }
    }
}
