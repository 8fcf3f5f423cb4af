/*
 * Writes level-prefixed lines to the console in a color per level, and calls compile away unless
 * DEBUG is defined. Each method passes its message and args through DefaultTo with empty
 * fallbacks, sets the color, writes, and restores the previous color in a finally block.
 */
using System;
using System.Diagnostics;

namespace SBFastGraphics.Internal
{
    internal static class Log
    {
        /// <summary>
        /// One shared empty array serves as the args fallback, so no array is allocated per call.
        /// </summary>
        private static readonly object[] s_emptyArgs = new object[0];

        /// <summary>
        /// Conditional("DEBUG") removes the call, including evaluation of its arguments, from
        /// callers compiled without DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Info(string message, params object[] args)
        {
            message = message.DefaultTo(string.Empty);
            args = args.DefaultTo(s_emptyArgs);
            var oldColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.White;
            try
            {
                // The message acts as a composite format string, so a stray brace such as "{x}"
                // throws FormatException.
                Console.WriteLine("INFO   : " + message, args);
            }
            finally
            {
                // Restoring in finally keeps a formatting exception from leaving the console
                // white.
                Console.ForegroundColor = oldColor;
            }
        }

        [Conditional("DEBUG")]
        public static void Comment(string message, params object[] args)
        {
            message = message.DefaultTo(string.Empty);
            args = args.DefaultTo(s_emptyArgs);
            var oldColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.DarkGray;
            try
            {
                Console.WriteLine("COMMENT : " + message, args);
            }
            finally
            {
                Console.ForegroundColor = oldColor;
            }
        }

        [Conditional("DEBUG")]
        public static void Warning(string message, params object[] args)
        {
            message = message.DefaultTo(string.Empty);
            args = args.DefaultTo(s_emptyArgs);
            var oldColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            try
            {
                Console.WriteLine("WARNING : " + message, args);
            }
            finally
            {
                Console.ForegroundColor = oldColor;
            }
        }

        [Conditional("DEBUG")]
        public static void Error(string message, params object[] args)
        {
            message = message.DefaultTo(string.Empty);
            args = args.DefaultTo(s_emptyArgs);
            var oldColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            try
            {
                Console.WriteLine("ERROR  : " + message, args);
            }
            finally
            {
                Console.ForegroundColor = oldColor;
            }
        }
    }
}
