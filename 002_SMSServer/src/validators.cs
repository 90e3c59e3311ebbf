using System;
using System.Net.Mail;


public static class validators
{
    /// <summary>
    /// Checks if string contains invalid characters
    /// </summary>
    public static bool IsValidString(string Str)
    {
        if (string.IsNullOrEmpty(Str)) return false;

        // Letters, digits, space and . _ - , ? ! [ ] only.
        string valid_chars = @"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz._- ,1234567890?![]";
        foreach (var ch in Str)
        {
            if (valid_chars.IndexOf(ch) < 0) return false;
        }

        return true;
    }

    /// <summary>
    /// Checks whether the string is a valid number 
    /// </summary>
    public static bool IsValidPhoneNumber(string PhoneNumber)
    {
        // Requires a leading '+', at least 6 characters in all, and only digits after the '+'; for
        // example "+12345" passes and "12345" fails.
        if (string.IsNullOrEmpty(PhoneNumber)) return false;

        if (PhoneNumber[0] != '+') return false;
        if (PhoneNumber.Length < 6) return false;
        string valid_chars = @"1234567890";
        PhoneNumber = PhoneNumber.Substring(1);
        foreach (var ch in PhoneNumber)
        {
            if (valid_chars.IndexOf(ch) < 0) return false;
        }

        return true;
    }

    /// <summary>
    /// Checks if input string is valid email
    /// </summary>
    public static bool IsValidEmail(string email)
    {
        try
        {
            MailAddress mail = new MailAddress(email);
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
            Uri uri = new Uri(url);
            // Reading Host throws for relative URIs, so only absolute URLs pass.
            string host = uri.Host;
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
            System.Net.IPAddress.Parse(ip);
            return true;
        }
        catch
        {
            return false;
        }
    }


    /// <summary>
    /// True only if int.Parse succeeds: current culture, range of Int32.
    /// </summary>
    public static bool IsValidInt(string Int)
    {
        try
        {
            int i = int.Parse(Int);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
