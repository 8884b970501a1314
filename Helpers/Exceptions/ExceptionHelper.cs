using System;
using System.Collections.Generic;

namespace Helpers.Exceptions
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Joins the messages of the exception and of all its inner exceptions, outermost first.
        /// </summary>
        public static string GetAllInnerExceptionMessage(this Exception ex)
        {
            var messages = new List<string>();
            for (var current = ex; current != null; current = current.InnerException)
                messages.Add(current.Message);
            return string.Join(" -> ", messages);
        }
    }
}
