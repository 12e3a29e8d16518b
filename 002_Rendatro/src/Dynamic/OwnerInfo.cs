/*
 * Records the type to reflect on and, optionally, the object to call methods on. An instance's
 * runtime type takes precedence over a given type. An open generic type is closed with the
 * supplied arguments. GenericArguments holds the closed type's arguments, or is empty for a
 * non-generic type.
 */
using System;
using System.Reflection;

//<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<

namespace Rendatro.Dynamic
{
    /// <summary>
    /// Class with owner object.
    /// </summary>
    public class OwnerInfo
    {
        public readonly Type ConstructedType;
        public readonly object Instance;
        public readonly Type[] GenericArguments;

        public OwnerInfo(object instance): this(instance, null, null)
        {
        }

        public OwnerInfo(Type ownerType): this((object)null, ownerType, null)
        {
        }

        public OwnerInfo(Type ownerType, params Type[] genericArguments) : this(null, ownerType, genericArguments)
        {
        }

        protected internal OwnerInfo(object instance, Type ownerType, params Type[] genericArguments)
        {
            if (instance == null && ownerType == null) throw new ArgumentNullException("instance and ownerType");
            Instance = instance;
            Type ctype = ownerType;
            // The instance's runtime type replaces ownerType whenever an instance is given.
            if (instance != null) ctype = instance.GetType();
            if (ctype.IsGenericType)
            {
                if (ctype.ContainsGenericParameters)
                {
                    // The argument count must equal the open type's; typeof(List<>) with {int}
                    // becomes List<int>, and GenericArguments is {int}.
                    if (ctype.GetGenericArguments().Length != genericArguments.LengthEx()) throw new ArgumentOutOfRangeException("genericArguments");
                    ctype = ctype.MakeGenericType(genericArguments);
                }
                GenericArguments = ctype.GetGenericArguments();
            }
            else GenericArguments = Type.EmptyTypes;
            ConstructedType = ctype;
        }
    }
}
