/*
 * Looks up methods by name on a type through reflection, picks one overload and invokes it or
 * wraps it in a delegate. The static BindTo methods all build a MethodInvoking. Its constructor
 * collects every method of that name from OwnerInfo.ConstructedType, matched case-insensitively
 * across public, non-public, static and instance members. It closes open generic candidates with
 * the given type arguments, then keeps the first candidate whose parameter types equal the
 * requested ones. Invoke then calls that method on the owner's instance or on a given one. The
 * remaining static helpers find methods by plain name or by signature text, and build typed
 * delegates for generic overloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

namespace Rendatro.Dynamic
{
    /// <summary>
    /// Contains static method to bind to method.
    /// </summary>
    public class DynamicInvocation
    {
        /// <summary>
        /// IgnoreCase makes every name lookup here case-insensitive, and the other flags admit
        /// static and instance members of any visibility.
        /// </summary>
        internal const BindingFlags BindingFlagsAll =
            BindingFlags.IgnoreCase | BindingFlags.Instance |
            BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The null parameter list is matched as an empty one, so only a parameterless overload can
        /// bind.
        /// </summary>
        public static MethodInvoking BindToMethod(OwnerInfo owner, string methodName)
        {
            return new MethodInvoking(owner, methodName, null, null);
        }

        public static MethodInvoking BindToMethod(OwnerInfo owner, string methodName, params Type[] paramTypes)
        {
            return new MethodInvoking(owner, methodName, null, paramTypes);
        }

        /// <summary>
        /// Parameter types are the runtime types of the arguments, and a null argument counts as
        /// object; for ("a", null) the request is {string, object}. Matching is exact, so an int
        /// argument does not bind to a long or object parameter.
        /// </summary>
        public static MethodInvoking BindToMethod(OwnerInfo owner, string methodName, params object[] parameters)
        {
            return new MethodInvoking(owner, methodName, null, GetParameterTypes(parameters));
        }

        //<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

        public static MethodInvoking BindToGenericMethod(OwnerInfo owner, string methodName, params Type[] genericTypes)
        {
            // With no parameter types, only zero-parameter candidates match: generic methods of
            // that arity, or non-generic methods of that name.
            return new MethodInvoking(owner, methodName, genericTypes, null);
        }

        public static MethodInvoking BindToGenericMethod(OwnerInfo owner, string methodName, Type[] genericTypes, params Type[] paramTypes)
        {
            return new MethodInvoking(owner, methodName, genericTypes, paramTypes);
        }

        public static MethodInvoking BindToGenericMethod(OwnerInfo owner, string methodName, Type[] genericTypes, params object[] parameters)
        {
            return new MethodInvoking(owner, methodName, genericTypes, GetParameterTypes(parameters));
        }

        //<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

        internal static bool IsByRefParameter(ParameterInfo pi)
        {
            // An out parameter is also reported through the Out attribute flag.
            return pi.ParameterType.IsByRef || (pi.Attributes & ParameterAttributes.Out) == ParameterAttributes.Out;
        }

        internal static Type GetReturnType(MethodBase mi)
        {
            // A ConstructorInfo has no ReturnType and the cast would fail for it, so a constructor
            // reports the type it builds.
            if (!mi.IsConstructor)
                return ((MethodInfo)mi).ReturnType;

            return mi.DeclaringType;
        }

        // Makes dstT by-ref or pointer like srcT, then checks whether both types are the same
        internal static bool MakeEqualityType(Type srcT, ref Type dstT)
        {
            // Only adds by-ref or pointer shape to dstT and never removes it; for srcT = int& and
            // dstT = int, dstT becomes int& and the result is true.
            if (srcT.IsByRef & !dstT.IsByRef) dstT = dstT.MakeByRefType();
            if (srcT.IsPointer & !dstT.IsPointer) dstT = dstT.MakePointerType();
            return (srcT == dstT);
        }

        // Returns true if t1 is the same as or equivalent to t2.
        internal static bool AreEquivalent(Type t1, Type t2)
        {
            if (t1 == t2) return (true);
            // IsEquivalentTo also accepts distinct types that the runtime treats as equivalent,
            // such as embedded interop types.
            return (t1.IsEquivalentTo(t2));
        }

        internal static ParameterModifier GetParameterModifiers(ParameterInfo[] paramInfos)
        {
            int length = paramInfos.LengthEx();
            ParameterModifier pm = new ParameterModifier(length);
            if (length == 0) return pm;
            // Each entry is true where the parameter at that position is out.
            for (int i = 0; i < paramInfos.Length; i++)
                pm[i] = paramInfos[i].IsOut;
            return pm;
        }

        /// <summary>
        /// Closes the open generic delegate type with genericArguments and reads its Invoke
        /// signature. It returns a delegate over the first overload of the same generic arity whose
        /// closed parameter types equal the delegate's, or null. For Func&lt;,&gt; with {int,
        /// string}, Invoke takes (int), so Foo&lt;T, U&gt;(T u) closed to Foo&lt;int,
        /// string&gt;(int) matches. Return types are not compared here; Delegate.CreateDelegate
        /// throws if they differ.
        /// </summary>
        public static Delegate SelectMethod(MethodInfo[] overloadedMethods, Type bindingDelegate, Type[] genericArguments)
        {
            if (!overloadedMethods.Any()) throw new ArgumentException("overloadedMethods is null or empty");
            // The same type arguments close both the delegate and the method, so the delegate's
            // type parameter count must equal the method's.
            Type delegateType = bindingDelegate.MakeGenericType(genericArguments);
            MethodInfo invokeMethod = delegateType.GetMethod("Invoke");

            Type[] delegateParamTypes = GetParameterTypes(invokeMethod.GetParameters());

            foreach (MethodInfo method in overloadedMethods)
            {
                // Overloads of another generic arity are skipped before MakeGenericMethod, which
                // would throw on a count mismatch.
                if (method.GetGenericArguments().Length != genericArguments.Length)
                    continue;

                var closedMethod = method.MakeGenericMethod(genericArguments);
                if (closedMethod.GetParameters().Length != delegateParamTypes.Length) continue;
                Type[] paramTypes = GetParameterTypes(closedMethod.GetParameters());

                // A parameterless overload matches a delegate that takes no arguments.
                if (IsTypeEquals(paramTypes, delegateParamTypes))
                {
                    return Delegate.CreateDelegate(delegateType, closedMethod);
                }
            }


            // No overload of matching arity and parameter types.
            return null;
        }

        /// <summary>
        /// Search overloaded methods with methodName and finding in ownerType.
        /// </summary>
        /// <param name="methodName">Name of method to find.</param>
        /// <param name="ownerType">Type to find method in there.</param>
        /// <returns>Array of MethodInfo</returns>
        public static MethodInfo[] FindOverloadedMethods(string methodName, Type ownerType)
        {
            // Returns an empty array when no method has that name.
            if (ownerType == null) throw new ArgumentNullException("ownerType");
            if (methodName.IsNullOrEmpty()) throw new ArgumentException("Nie może być null lub empty", "methodName");
            return FindOverloadedMethodsInternal(methodName, ownerType);
        }

        internal static MethodInfo[] FindOverloadedMethodsInternal(string methodName, Type ownerType)
        {
            List<MethodInfo> methods = new List<MethodInfo>();
            // With FilterNameIgnoreCase a criterion ending in "*" matches by prefix, so "Get*"
            // returns all methods starting with "get".
            var members = ownerType.FindMembers(MemberTypes.Method,
                                                  BindingFlagsAll,
                                                  Type.FilterNameIgnoreCase,
                                                  methodName);
            // MemberTypes.Method restricts the search to methods, so each cast yields a
            // MethodInfo.
            members.ForEachEx(m => methods.Add(m as MethodInfo));

            return methods.ToArray();
        }

        /// <summary>
        /// Search method with methodName and finding in ownerType.
        /// Method is not overloaded.
        /// </summary>
        /// <param name="methodName">Name of method to find.</param>
        /// <param name="ownerType">Type to find method in there.</param>
        /// <returns>MethodInfo.</returns>
        public static MethodInfo FindNotOverloadedMethod(string methodName, Type ownerType)
        {
            if (ownerType == null) throw new ArgumentNullException("ownerType");
            if (methodName.IsNullOrEmpty()) throw new ArgumentException("Nie może być null lub empty", "methodName");
            return FindNotOverloadedMethodInternal(methodName, ownerType);
        }

        internal static MethodInfo FindNotOverloadedMethodInternal(string methodName, Type ownerType)
        {
            // Type.GetMethod returns null when no method matches and throws
            // AmbiguousMatchException when more than one does.
            return ownerType.GetMethod(methodName, BindingFlagsAll);
        }

        /// <summary>
        /// Search explicit method with explicitMethodName and finding in ownerType.
        /// </summary>
        /// <param name="explicitMethodName">Name of method to find.</param>
        /// <param name="ownerType">Type to find method in there.</param>
        /// <returns>MethodInfo.</returns>
        public static MethodInfo FindExplicitMethod(string explicitMethodName, Type ownerType)
        {
            if (ownerType == null) throw new ArgumentNullException("ownerType");
            if (explicitMethodName.IsNullOrEmpty()) throw new ArgumentException("Nie może być null lub empty", "explicitMethodName");
            return FindExplicitMethodInternal(explicitMethodName, ownerType);
        }

        internal static MethodInfo FindExplicitMethodInternal(string explicitMethodName, Type ownerType)
        {
            // Compared with MethodInfo.ToString(), e.g. "Void Run(Int32)", ignoring case. Single
            // throws when no method or more than one method has that text.
            return ownerType
                .GetMethods(BindingFlagsAll)
                .Single(m => string.Equals(explicitMethodName, m.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        #region private codes

        private static bool IsTypeEquals(Type[] t1, Type[] t2)
        {
            if (t1.Length != t2.Length) return false;
            // Two empty lists are equal, so a parameterless signature matches too.
            if (t1.Length == 0) return true;
            for (int i = 0; i < t1.Length; i++)
            {
                // Types are compared for exact identity, with no by-ref adjustment or
                // assignability.
                if (t1[i] != t2[i]) return false;
            }
            return true;
        }

        #region delegate codes

        /// <summary>
        /// Reads the parameter types of a delegate type's Invoke method. The base-type check
        /// rejects non-delegates and MulticastDelegate itself.
        /// </summary>
        private static Type[] GetDelegateParameterTypes(Type d)
        {
            if (d.BaseType != typeof(MulticastDelegate))
                throw new ApplicationException("Not a delegate.");

            MethodInfo invoke = d.GetMethod("Invoke");
            if (invoke == null)
                throw new ApplicationException("Not a delegate.");

            return GetParameterTypes(invoke.GetParameters());
        }

        #endregion delegate codes

        private static Type[] GetParameterTypes(ParameterInfo[] parameters)
        {
            // An empty list yields the shared Type.EmptyTypes instance.
            if (parameters.LengthEx() == 0) return Type.EmptyTypes;
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                types[i] = parameters[i].ParameterType;
            return types;
        }

        internal static Type[] GetParameterTypes(object[] parameters)
        {
            if (parameters.LengthEx() == 0) return Type.EmptyTypes;
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                types[i] = parameters[i] == null ? typeof(object) : parameters[i].GetType();
            return types;
        }

        #region Delegates

        /// <summary>
        /// Reads the return type of a delegate type's Invoke method, with the same delegate checks
        /// as GetDelegateParameterTypes.
        /// </summary>
        internal static Type GetDelegateReturnType(Type d)
        {
            if (d.BaseType != typeof(MulticastDelegate))
                throw new ApplicationException("Not a delegate.");

            MethodInfo invoke = d.GetMethod("Invoke");
            if (invoke == null)
                throw new ApplicationException("Not a delegate.");

            return invoke.ReturnType;
        }

        #endregion Delegates

        #region ReflectionHelpers

        internal static void PrintAllMethods(Type ownerType)
        {
            // Debug.Print is conditional on DEBUG, so release builds print nothing.
            ownerType.GetMethods(BindingFlagsAll).ForEachEx(m => Debug.Print("Static:{0} {1}", m.IsStatic, m.ToString()));
        }

        #endregion ReflectionHelpers

        #endregion private codes

        #region MethodInvoking class

        /// <summary>
        /// Holds the candidates found for one name and the single Method chosen from them when it
        /// is built.
        /// </summary>
        public class MethodInvoking
        {
            #region Properties

            /// <summary>
            /// Candidates after generic closing; Method is one of them.
            /// </summary>
            private List<MethodInfo> _methods;
            /// <summary>
            /// Supplies the default target instance for Invoke.
            /// </summary>
            public readonly OwnerInfo Owner;

            #endregion Properties

            internal MethodInvoking(OwnerInfo owner, string methodName, Type[] genericTypes, Type[] paramTypes)
            {
                if (methodName.IsNullOrEmpty()) throw new ArgumentException("Method name is null or empty");
                if (owner == null) throw new ArgumentNullException("owner");
                Owner = owner;
                //<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<
                MethodInfo[] members = FindOverloadedMethodsInternal(methodName, owner.ConstructedType);
                // A name with no methods at all fails here, before any filtering.
                if (members.LengthEx() == 0) throw new ArgumentException("Method not found");

                _methods = new List<MethodInfo>();
                foreach (MethodInfo mi in members)
                {
                    // An open generic candidate is closed only when both its type-argument count
                    // and its parameter count match the request.
                    if (mi.ContainsGenericParameters)
                    {
                        // A null genericTypes counts as none, so binding by plain name skips the
                        // open generic methods under that name.
                        if (mi.GetGenericArguments().Length == genericTypes.LengthEx() &&
                                mi.GetParameters().Length == paramTypes.LengthEx())
                        {
                            // MakeGenericMethod throws when a type argument breaks a constraint;
                            // such a candidate is dropped rather than failing the bind.
                            try
                            {
                                _methods.Add(mi.MakeGenericMethod(genericTypes));
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // Non-generic methods are kept whatever genericTypes holds, so a generic
                        // bind can end on a non-generic overload with matching parameters.
                        _methods.Add(mi);
                    }
                }

                if (_methods.Count < 1) throw new ArgumentException("Method not found");
                // Counts candidates left after filtering, not every method of that name.
                IsOverloaded = _methods.Count > 1;
                // A null request is matched as an empty one, selecting a parameterless overload.
                SelectMethod(paramTypes ?? Type.EmptyTypes);
            }

            public MethodInfo Method { get; private set; }
            public bool IsOverloaded { get; private set; }

            /// <summary>
            /// The first matching candidate wins, in the order reflection returned the methods.
            /// </summary>
            private void SelectMethod(params Type[] paramTypes)
            {
                // A single candidate must match too; its mismatch is reported before the loop.
                if (!IsOverloaded && !CheckParameters(_methods[0], paramTypes))
                {
                    throw new TargetParameterCountException("ups");
                }

                foreach (var method in _methods)
                {
                    if (CheckParameters(method, paramTypes))
                    {
                        Method = method;
                        return;
                    }
                }

                // Also thrown when the counts agree but the types differ.
                throw new TargetParameterCountException("ups 2");
            }

            private bool CheckParameters(MethodInfo m, Type[] paramTypes)
            {
                ParameterInfo[] pi = m.GetParameters();
                // Count is checked first, so types are only compared at equal length.
                if (paramTypes.Length != pi.Length) return false;
                if (paramTypes.Length == 0) return true;
                Type[] tpi = DynamicInvocation.GetParameterTypes(m.GetParameters());
                for (int i = 0; i < tpi.Length; i++)
                {
                    // A requested type matches a ref/out parameter of that type too.
                    Type requested = paramTypes[i];
                    if (!DynamicInvocation.MakeEqualityType(tpi[i], ref requested)) return false;
                }
                return true;
            }

            public object Invoke()
            {
                // Passes no arguments, so only a parameterless method can succeed.
                return InvokeInternal(Owner.Instance, null);
            }

            /// <summary>
            /// Uses the owner's instance as the target, which is null when the owner was built from
            /// a type alone.
            /// </summary>
            public object Invoke(params object[] parameters)
            {
                return InvokeInternal(Owner.Instance, parameters);
            }

            /// <summary>
            /// Targets the given instance instead of the owner's one, for owners built from a type
            /// alone.
            /// </summary>
            public object Invoke(object instance, params object[] parameters)
            {
                return InvokeInternal(instance, parameters);
            }

            private object InvokeInternal(object instance, params object[] parameters)
            {
                // A static method takes no target, so any instance given is ignored.
                if (Method.IsStatic) return Method.Invoke(null, parameters);
                // An instance method without a target fails here, before reflection is reached.
                if (instance == null) throw new NullReferenceException("instance");
                // MethodInfo.Invoke writes ref and out results back into the parameters array, so
                // callers read them from that array.
                return Method.Invoke(instance, parameters);
            }

            public InvokeDelegate CreateDelegate()
            {
                // Each call of the returned delegate passes its own target instance and argument
                // array to the already chosen Method.
                return InvokeInternal;
            }

            /// <summary>
            /// No target is bound, so a delegate for an instance method must take the instance as
            /// its first parameter. Delegate.CreateDelegate throws when the signature does not fit
            /// Method.
            /// </summary>
            public object CreateSpecificDelegate(Type delegateType)
            {
                if (delegateType == null) throw new ArgumentNullException("delegateType");
                if (delegateType.BaseType != typeof(MulticastDelegate))
                    throw new ApplicationException("Not a delegate.");

                MethodInfo invoke = delegateType.GetMethod("Invoke");
                if (invoke == null)
                    throw new ApplicationException("Not a delegate.");

                return Delegate.CreateDelegate(delegateType, Method);
            }
        }

        #endregion MethodInvoking class
    }
}
