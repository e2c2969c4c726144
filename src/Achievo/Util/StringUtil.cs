/*
 * Provides static checks on strings: password strength, decimal and phone formats, email
 * addresses, and character classes. It also extracts the last segment of a URL. IsValidPassword
 * depends on isSpecialChar, which reads its character set from AppConstants.Settings.SpecialChars,
 * and isValidDecimal depends on IsNumeric.
 */
using ALNERIO.Achievo.Constants;
using System;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace ALNERIO.Achievo.Util
{
    public class StringUtil
    {
        public static bool IsValidPassword(string password)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                return false;
            }

            bool hasMinimumLength = password.Length >= 5;
            bool hasUpperChar = false, hasLowerChar = false, hasNumber = false, hasSpecialChar = false;

            if (hasMinimumLength)
            {
                foreach (char c in password)
                {
                    // The else-if chain puts each character into at most one category, and it
                    // checks the special-character set last.
                    if (char.IsUpper(c)) hasUpperChar = true;
                    else if (char.IsLower(c)) hasLowerChar = true;
                    else if (char.IsDigit(c)) hasNumber = true;
                    else if (isSpecialChar(c)) hasSpecialChar = true;
                }
            }

            // All four categories are required. For example, "Abc1!" scores 4 and passes, but
            // "abc1!" scores 3 and fails.
            int minCriteria = 4; // Minimum categories out of 4 to be satisfied
            int categoryCount = 0;
            if (hasUpperChar) categoryCount++;
            if (hasLowerChar) categoryCount++;
            if (hasNumber) categoryCount++;
            if (hasSpecialChar) categoryCount++;

            return hasMinimumLength && categoryCount >= minCriteria;
        }

        static bool isSpecialChar(char c)
        {
            bool isSpecialChar = false;
            string specialCharacters = AppConstants.Settings.SpecialChars;
            foreach (var specialCharacter in specialCharacters)
            {
                // If the configured set is empty, no character is ever counted as special.
                if (c.Equals(specialCharacter))
                {
                    isSpecialChar = true;
                    break;
                }
            }
            return isSpecialChar;
        }

        public static bool isValidDecimal(string digit)
        {
            try
            {
                if (string.IsNullOrEmpty(digit))
                    return false;
                // Allows at most one dot, with digits on either side. "12.5" becomes "125" and is
                // valid, and so are ".5" and "5.". "1.2.3" has three parts and fails. "." and "-1"
                // fail because IsNumeric needs one or more digits.
                string[] larray = digit.Split('.');
                if (larray.Length > 2)
                    return false;
                else
                {
                    if (!IsNumeric(string.Concat(larray)))
                        return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return true;
        }

        public static bool isValidMobileNumber(string mobileNumber)
        {
            // Matches exactly ten digits grouped 3-3-4. The parentheses around the first group are
            // each optional, and an optional '-', '.' or space may follow each of the first two
            // groups. Both "(555) 123-4567" and "555.123.4567" match.
            string formats = @"^\(?([0-9]{3})\)?[-. ]?([0-9]{3})[-. ]?([0-9]{4})$";

            return Regex.IsMatch(mobileNumber, formats);
        }

        // Extract GUID from menu URL
        public static string ExtractGuid(string menuUrl)
        {
            string guid = string.Empty;

            if (menuUrl != null)
            {
                // Returns the text after the last '/'. For example, "a/b/123" gives "123". The
                // result is empty for null, for a URL with no slash, or for one ending in '/'.
                int lastIndex = menuUrl.LastIndexOf('/');

                if (lastIndex >= 0 && lastIndex < menuUrl.Length - 1)
                {
                    guid = menuUrl.Substring(lastIndex + 1);
                }
            }

            return guid;
        }

        // Valid Email Method
        public static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsAlphaNumeric(string value)
        {
            bool flgStatus = false;
            // '*' lets the empty string match, unlike the '+' in IsNumeric and IsAlpha. Only ASCII
            // letters and digits are accepted.
            flgStatus = Regex.IsMatch(value, @"^[a-zA-Z0-9]*$");
            return flgStatus;
        }
        public static bool IsNumeric(string value)
        {
            bool flgStatus = false;
            flgStatus = Regex.IsMatch(value, @"^[0-9]+$");
            return flgStatus;
        }

        public static bool IsAlpha(string value)
        {
            bool flgStatus = false;
            flgStatus = Regex.IsMatch(value, @"^[A-Za-z]+$");
            return flgStatus;
        }
    }
}
