using System;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Globalization;
using ManagementLib.Models;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;

namespace ManagementLib
{
    public class Validation
    {
        private static bool RegExIsValid(string input, string pattern)
        {
            bool condition = false;
            if (ValidateString(input) && ValidateString(pattern))
            {
                condition = Regex.Match(input, pattern, RegexOptions.IgnoreCase).Success;
            }
            return condition;
        }
        /// <summary>
        /// Validate a string. If input is null, empty or only whitespace, returns false
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool ValidateString(string input)
        {
            bool condition = false;
            if (!String.IsNullOrEmpty(input) && !String.IsNullOrWhiteSpace(input))
            {
                condition = true;
            }
            return condition;
        }
        /// <summary>
        /// Validate a singed or unsigned integer. If input is negative, returns false
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static bool ValidateInt(string input)
        {
            bool condition = false;
            int result;
            if (int.TryParse(input, out result))
            {
                if (result >= 0)
                {
                    condition = true;
                }
            }
            else
            {
                condition = false;
            }
            return condition;
        }
        /// <summary>
        /// Validate an GUID/Skeleton key.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateGuid(string input)
        {
            return Guid.TryParse(input, out Guid result);
        }
        /// <summary>
        /// Validate an username by Regex rules, if is null, empty or has invalid characters, returns false
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateUsername(string input)
        {
            //Exclude leading and trailing special characters
            //Exluced double special characters
            //Allow alphanumeric and certain special characters (a-ü- -_._)
            string pattern = @"^(?=.{3,50}$)(?![-_.])(?!.*[-_.]{2})[a-zA-Z0-9\._\-äÄöÖüÜß\s]+(?<![-_.])$";
            bool condition = false;
            if (ValidateString(input) && input.Length >= 3 && input.Length <= 50)
            {
                condition = RegExIsValid(input, pattern);
            }
            return condition;
        }
        /// <summary>
        /// Validate the fullname of an user and check for length.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateFullname(string input)
        {
            bool condition = false;
            if (ValidateString(input) && input.Length >= 3 && input.Length <= 51)
            {
                condition = true;
            }
            return condition;
        }
        /// <summary>
        /// Validates the name of different enities such as organisations, groups and roles.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateName(string input)
        {
            bool condition = false;
            if (ValidateString(input) && input.Length <= 40)
            {
                condition = true;
            }
            return condition;
        }
        /// <summary>
        /// Validate a description for different entities
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateDescription(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }
            bool condition = false;
            if (ValidateString(input) && input.Length <= 80)
            {
                condition = true;
            }
            return condition;
        }
        /// <summary>
        /// Validate an e-mail
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateEmail(string input)
        {
            bool condition = false;
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }
            if (ValidateString(input))
            {
                try
                {
                    new MailAddress(input);
                    condition = true;
                }
                catch (Exception ex)
                {
                    Logger.EventViewLog(Logger.defaultSource, ex.ToString(), EventLogEntryType.Error, Logger.email, Logger.Validation);
                }
            }
            return condition;
        }
        /// <summary>
        /// Validate a password input by Regex rules.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidatePassword(string input)
        {
            //Lowercase: (?=.*[a-z])
            //Uppercase: (?=.*[A-Z])
            //Number:    (?=.*\d)
            //Special characters are optional 
            string pattern = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)[a-zA-Z\d\w\W]{8,}";
            bool condition = false;
            if (ValidateString(input) && input.Length >= 8 && input.Length <= 55)
            {
                condition = RegExIsValid(input, pattern);
            }
            return condition;
        }
        public static bool ValidateDefaultValue(string Type, string Value)
        {
            bool IsValid = false;
            if (ValidateDatatype(Type))
            {
                switch (Type.ToLower())
                {
                    case "int":
                    case "nummer":
                        IsValid = int.TryParse(Value, out int output);
                        break;
                    case "string":
                    case "list":
                    case "multivalue":
                    case "memo":
                        IsValid = ValidateString(Value);
                        break;
                    case "double":
                    case "dezimalzahl":
                    case "float":
                        IsValid = double.TryParse(Value, out double outputresult);
                        break;
                    case "datetime":
                        IsValid = DateTime.TryParseExact(Value, "yyyy-MM-ddTHH:mm:ss", null, DateTimeStyles.None, out DateTime outputDateTime);
                        break;
                    case "bool":
                        IsValid = bool.TryParse(Value, out bool outputBool);
                        if (!IsValid)
                        {
                            if(Value.Trim() == "1" || Value.Trim() == "0")
                            {
                                IsValid = true;
                            }
                        }
                        break;
                    case "date":
                    case "datum":
                        IsValid = DateTime.TryParseExact(Value, "yyyy-MM-dd", null, DateTimeStyles.None, out DateTime outputDateTime2);
                        break;
                    default:
                        IsValid = false;
                        break;
                }
            }
            return IsValid;
        }
        /// <summary>
        /// Validate custom datatype with different values for one type to be more user friendly.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool ValidateDatatype(string input)
        {
            bool condition = false;
            string[] AcceptedTypes = { "string", "int", "double", "datetime", "bool", "nummer", "dezimalzahl", "datum", "date", "float", "memo", "list", "multivalue" };
            if (ValidateString(input))
            {
                condition = AcceptedTypes.Contains(input.ToLower());
            }
            return condition;
        }
        public static bool ValidateRetentionYears(string input)
        {
            return ValidateInt(input);
        }

        public static bool ValidateDocDisplayName(string input)
        {
            return true;
        }
    }
}
