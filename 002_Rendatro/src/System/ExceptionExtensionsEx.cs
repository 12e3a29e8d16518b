using System.Runtime.CompilerServices;
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using PureAttribute = System.Diagnostics.Contracts.PureAttribute;
using Rendatro.Utility;

namespace System
{
    /// <summary>
    /// A set of extension methods for the Exception class.
    /// </summary>
    public static class ExceptionExtensionsEx
    {
        /// <summary>
        /// Preserve the stack trace and target site for the exception passed as parameter.
        /// </summary>
        /// <param name="thrownException">The exception for which the stack trace and target site will be preserved.</param>         
        /// <param name="rethrow">If true the exception will be thrown again with the source stack trace prepended.</param>
        [ContractAnnotation("rethrow:true => halt")]
        public static void PreserveStackTraceAndTargetSite(this Exception thrownException, bool rethrow = false)
        {
            // With rethrow true this call does not return, as the contract annotation states.
            ExceptionHelper.PreserveStackTraceAndTargetSite(thrownException, rethrow);
        }

        [ContractAnnotation("halt")]
        public static void Rethrow(this Exception thrownException)
        {
            // `throw thrownException` restarts the stack trace at this point, so the preserve step
            // must run before it.
            PreserveStackTraceAndTargetSite(thrownException);
            throw thrownException;
        }

        [Pure]
        public static bool IsCritical(this Exception ex)
        {
            // Which exceptions count as critical is decided by ExceptionHelper.
            return ExceptionHelper.IsCriticalException(ex);
        }
    }
}
