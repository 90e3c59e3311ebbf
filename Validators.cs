/*
 * Static checks that return false instead of throwing on bad input. The string and phone checks
 * walk each character against an allowed set, while the email, URL, IP and int checks rely on a
 * library parser throwing.
 */
using System;
using System.Net.Mail;
using System.Net;

public static class validators
{
    /// <summary>
    /// Null or empty fails, and every character must be in the allowed set, so "Hi, you!" passes
    /// and "a@b" fails.
    /// </summary>
    public static bool IsValidString(string Str)
    {
        if (String.IsNullOrEmpty(Str)) { return false; }
        String AllowedCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz._- ,1234567890?![]";

        foreach (char c in Str)
        {
            if (AllowedCharacters.IndexOf(c) < 0) { return false; }
        }
        return true;
    }
    /// <summary>
    /// The number needs a leading '+' and at least five digits after it: "+12345" passes, while
    /// "+1234" and "12345" fail.
    /// </summary>
    public static bool IsValidPhoneNumber(string PhoneNumber)
    {
        if (String.IsNullOrEmpty(PhoneNumber)) { return false; }
        if (PhoneNumber[0] != '+') { return false; }
        if (PhoneNumber.Length < 6) { return false; }
        String AllowedCharacters = "1234567890";
        // Drops the '+' so only the digits are checked.
        PhoneNumber = PhoneNumber.Substring(1);
        foreach (char c in PhoneNumber)
        {
            if (AllowedCharacters.IndexOf(c) < 0) { return false; }
        }
        return true;
    }
    public static bool IsValidEmail(string email)
    {
        try
        {
            // The MailAddress constructor throws on null, empty or malformed input, and the catch
            // turns that into false.
            new MailAddress(email);
            return true;
        }
        catch
        {
            return false;
        }
    }
    public static bool IsValidURL(string url)
    {
        try
        {
            // A relative or malformed address throws here, for example "example.com" without a
            // scheme.
            Uri uri = new Uri(url);
            String Checker = uri.Host;
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool IsValidIP(string ip)
    {
        try
        {
            IPAddress.Parse(ip);
            return true;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// A value outside the int range, such as "2147483648", also fails because int.Parse throws on
    /// overflow.
    /// </summary>
    public static bool IsValidInt(string Int)
    {
        try
        {
            int.Parse(Int);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
