/*
 * A WPF validation rule that passes a bound value only when it is a string that DataAnnotations'
 * EmailAddressAttribute accepts as an e-mail address.
 */
using System;
using System.Globalization;
using System.Net.Mail;
using System.Windows.Controls;

namespace Utilities.Validation
{
    public class EmailValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var isValid = false;

            if (value is string)
            {
                try
                {
                   // Null and non-string values skip this check. An exception here is swallowed,
                   // so it also yields invalid, with a null error content.
                   isValid = new System.ComponentModel.DataAnnotations.EmailAddressAttribute().IsValid(value as string);
                }
                catch(Exception)
                {
                }
            }

            return new ValidationResult(
                                        isValid,
                                        null);
        }
    }
}
