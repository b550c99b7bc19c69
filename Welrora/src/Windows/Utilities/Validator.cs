/*
 * Sorts sign-in input into Empty, Valid or Invalid. An email must match a simple pattern; a
 * password need only be non-empty.
 */
using System.Text.RegularExpressions;

namespace Welrora.Windows.Utilities
{
    public enum ValidationResult
    {
        Valid,
        Empty,
        Invalid
    }

    /// <summary>
    /// Checks what the sign-in form accepts before the Enter command is enabled.
    /// </summary>
    public static class Validator
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        public static ValidationResult Email(string email)
        {
            if (string.IsNullOrEmpty(email))
                return ValidationResult.Empty;

            return EmailRegex.IsMatch(email) ? ValidationResult.Valid : ValidationResult.Invalid;
        }

        public static ValidationResult Password(string password)
        {
            return string.IsNullOrEmpty(password) ? ValidationResult.Empty : ValidationResult.Valid;
        }
    }
}
