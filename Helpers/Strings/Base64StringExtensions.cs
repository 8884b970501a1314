using System;
using System.Text;

namespace Helpers.Strings
{
    public static class Base64StringExtensions
    {
        /// <summary>
        /// Base64 of the text's UTF-8 bytes.
        /// </summary>
        public static string ConvertToBase64(this string text) =>
            text == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// The UTF-8 text that a Base64 string holds.
        /// </summary>
        public static string ConvertFromBase64(this string base64) =>
            base64 == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(base64));

        /// <summary>
        /// Tells whether the text is valid Base64.
        /// </summary>
        public static bool IsBase64(this string text) =>
            text != null && Convert.TryFromBase64String(text, new byte[text.Length], out _);
    }
}
