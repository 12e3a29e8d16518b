using System;
using System.Reflection;
using System.Diagnostics;

namespace Rendatro.Utility
{
    /// <summary>
    /// Argument checks and stack-trace preservation built on private members of System.Exception,
    /// found by reflection.
    /// </summary>
    public class ExceptionHelper
    {
        /// <summary>
        /// Declares the additional blok of text to be added when stacktrace is preserved.
        /// </summary>
        public const string PRESERVE_ADDITIONAL_TEXT = 
            "\r\n!!! END PRESERVED STACKTRACE. OPTIONAL RETHROWING BELOW!!!\r\n";

        /// <summary>
        /// Method to throw an exception that preserves the original stack trace.
        /// </summary>
        private static Action<Exception> _preserveInternalException;

        /// <summary>
        /// Gets value indicating whether preserving stacktrace is possible for current Assembly.
        /// </summary>
        /// <remarks><c>True</c> if preserve stacktrace is enabled, otherwise <c>false</c>.</remarks>
        private static Boolean _IsPreserveEnabled = false;

        //---------------------------------------
        //
        // M E T H O D S
        //
        //---------------------------------------
        #region METHODS

        /// <summary>
        /// Validates index and count properties.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="throwException"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        /// <exception cref="System.IndexOutOfRangeException"></exception>
        [DebuggerHidden]
        public static bool Validate<T>(T[] array, Int32 index, Int32 count, bool throwException = true)
        {
            Exception exception = null;

            if (array == null)
            {
                exception = new ArgumentNullException("array");
            }
            else
            {
                if(index < 0 || count < 0)
                    exception = new IndexOutOfRangeException();

                if (index + count > array.Length)
                    exception = new IndexOutOfRangeException();
            }

            // With throwException false, only the boolean reports the outcome; a null array and a
            // bad range both give false.
            if (throwException &&
                exception != null)
                throw exception;
            else
                return exception == null;
        }


        public static void ValidateNulls(params object[] args)
        {
            foreach (var arg in args)
            {
                // Stops at the first null; the exception carries no parameter name.
                if (arg == null)
                    throw new ArgumentNullException();
            }
        }

        static ExceptionHelper()
        {
            // Gets access to the CLR internal method InternalPreserveStackTrace().
            try
            {
                MethodInfo theMethod = typeof
                    (Exception).GetMethod("InternalPreserveStackTrace",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                // A binding failure is swallowed, leaving the delegate null.
                _preserveInternalException = (Action<Exception>)Delegate.CreateDelegate
                    (typeof(Action<Exception>), theMethod);
                _IsPreserveEnabled = true;
            }
            catch
            {
            }


        }

        private static void PreserveStackTrace(Exception ex)
        {
            _preserveInternalException(ex);
        }

        public static Boolean IsPreserveEnabled
        {
            get { return _IsPreserveEnabled; }
        }


        public static void PreserveStackTraceAndTargetSite(Exception thrownException, Boolean rethrow = false)
        {
            if (thrownException == null)
                throw new NullReferenceException();

            //--- _TargetSite is null! Nothing to save ex.TargetSite ---
            if (thrownException.TargetSite != null)
            {
                // Only a thrown exception has a TargetSite, so one never thrown skips this block.
                // The marker, added on the first pass, keeps repeated rethrows from stacking
                // another copy of the trace.
                Boolean isPreserved =
                    thrownException.StackTrace.IndexOf(PRESERVE_ADDITIONAL_TEXT, 0) >= 0 ;

                if (!isPreserved)
                {
                    // Storing the current trace in _remoteStackTraceString makes the next throw
                    // show it ahead of the new frames, and _exceptionMethod keeps TargetSite on
                    // the first throw site. Both fields are looked up by name, and only those the
                    // runtime has are set (Mono has no _exceptionMethod).
                    Type exType = typeof(Exception);

                    //--- _remoteStackTraceString ---
                    exType.GetField("_remoteStackTraceString", BindingFlags.Instance | BindingFlags.NonPublic)?.
                        SetValue(thrownException, thrownException.StackTrace + PRESERVE_ADDITIONAL_TEXT);

                    //--- Internal MethodBase _exceptionMethod ---
                    exType.GetField("_exceptionMethod", BindingFlags.Instance | BindingFlags.NonPublic)?.
                        SetValue(thrownException, thrownException.TargetSite);
                }
            }

            // The same object is thrown again, and its earlier frames survive through the field
            // set above.
            if (rethrow)
                throw thrownException;
        }


        /// <summary>
        /// Preserving stack trace.
        /// </summary>
        /// <param name="thrownException"></param>
        public static void Rethrow(Exception thrownException)
        {
            // This always throws, so code after a call never runs.
            PreserveStackTraceAndTargetSite(thrownException, false);
            throw thrownException;
        }


        public static Boolean IsCriticalException( System.Exception e )
        {
            // The is checks also match subclasses.
            return ( e is OutOfMemoryException ) || 
                   ( e is StackOverflowException ) || 
                   ( e is AccessViolationException ) || 
                   ( e is System.Threading.ThreadAbortException );
        }


        public static void ThrowIfNull_ArgumentNullException( object param, string paramName ) 
        {
            if ( param == null ) 
                throw new ArgumentNullException( paramName ); 
        }

        #endregion

    }//EoC
}
