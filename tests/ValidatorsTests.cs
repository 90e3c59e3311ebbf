/*
 * Checks what the validators accept and reject: text characters, phone numbers, e-mail addresses,
 * URLs, IP addresses and 32-bit integers. The assembly attribute turns off parallel runs for every
 * test class, which the other tests need because they share Global state, fixed files and ports.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ValidatorsTests
{
    [Fact]
    public void AcceptsValidInput()
    {
        Assert.True(validators.IsValidString("Order 2 of [pens], please?!"));
        Assert.True(validators.IsValidPhoneNumber("+12345"));
        Assert.True(validators.IsValidEmail("someone@example.com"));
        Assert.True(validators.IsValidURL("http://127.0.0.1:8080/path?x=1"));
        Assert.True(validators.IsValidIP("127.0.0.1"));
        Assert.True(validators.IsValidIP("::1"));
        Assert.True(validators.IsValidInt("-2147483648"));
    }

    [Fact]
    public void RejectsInvalidInput()
    {
        Assert.False(validators.IsValidString(""));
        Assert.False(validators.IsValidString("price: 5$"));
        // Non-ASCII letters are rejected just like "$".
        Assert.False(validators.IsValidString("café"));
        Assert.False(validators.IsValidPhoneNumber("0123456"));
        // A phone number needs a leading + and at least five digits, with no spaces.
        Assert.False(validators.IsValidPhoneNumber("+1234"));
        Assert.False(validators.IsValidPhoneNumber("+12 345"));
        Assert.False(validators.IsValidEmail("someone.example.com"));
        Assert.False(validators.IsValidEmail(null));
        Assert.False(validators.IsValidURL("relative/path"));
        Assert.False(validators.IsValidIP("300.1.1.1.1"));
        // The integer check follows Int32's range, so the first value past the maximum fails.
        Assert.False(validators.IsValidInt("2147483648"));
        Assert.False(validators.IsValidInt("12a"));
    }
}
