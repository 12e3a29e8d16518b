/*
 * Changes at run time how the component model describes types. TypeDescriptionManager attaches
 * attributes, type converters and UI editors to a type through TypeDescriptor.AddAttributes,
 * naming converters and editors by assembly-qualified name, and returns the provider that call
 * creates. TypeDescriptionProviderWrapper is a provider that forwards every request to the
 * provider it wraps, except that each type descriptor it hands out is a TypeDescriptorWrapper,
 * which adds its extra attributes to GetAttributes. The wrapper acts only once it is registered
 * with TypeDescriptor.AddProvider, for example through InternalReplaceProviders, and disposing it
 * calls TypeDescriptor.RemoveProvider for the same target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.ComponentModel.Design;

namespace Rendatro.Design
{
    /// <summary>
    /// Each helper checks its input and then adds attributes to the type as a whole, so they apply
    /// to every instance until the returned provider is removed with TypeDescriptor.RemoveProvider.
    /// </summary>
    public static class TypeDescriptionManager
    {
        #region Overloads ====================================================

        public static TypeDescriptionProvider AddAttribute<componentType>(params Attribute[] newAttributes)
        {
            return AddAttribute(typeof(componentType), newAttributes);
        }
        /// <summary>
        /// Throws NullReferenceException, not ArgumentNullException, for a null type, a null array
        /// or an empty array.
        /// </summary>
        public static TypeDescriptionProvider AddAttribute(Type componentType, params Attribute[] newAttributes)
        {
            if (componentType == null || newAttributes == null || newAttributes.Length < 1) throw new NullReferenceException();
            return TypeDescriptor.AddAttributes(componentType, newAttributes);
        }
        public static TypeDescriptionProvider AddConverter<componentType, converterType>()
            where converterType : TypeConverter
        {
            // The converter is named by assembly-qualified name, and TypeDescriptor resolves and
            // builds it when a converter is requested.
            TypeConverterAttribute attr = new TypeConverterAttribute(typeof(converterType).AssemblyQualifiedName);
            return AddAttribute(typeof(componentType), new Attribute[] { attr });
        }
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public static TypeDescriptionProvider AddExpandableObjectConverter<componentType>()
        {
            // Same as AddConverter with ExpandableObjectConverter, which lets a property grid
            // expand the value into its own properties.
            TypeConverterAttribute attr = new TypeConverterAttribute(typeof(ExpandableObjectConverter).AssemblyQualifiedName);
            return AddAttribute(typeof(componentType), new Attribute[] { attr });
        }
        public static TypeDescriptionProvider AddConverter<componentType>(params Type[] converterTypes)
        {
            return AddConverter(typeof(componentType), converterTypes);
        }
        public static TypeDescriptionProvider AddConverter(Type componentType, params Type[] converterTypes)
        {
            // Each entry must strictly derive from TypeConverter: IsSubclassOf is false for
            // TypeConverter itself, so passing typeof(TypeConverter) throws ArgumentException. All
            // entries are checked before anything is added, so a bad entry leaves the type
            // unchanged.
            if (componentType == null || converterTypes == null || converterTypes.Length < 1) throw new NullReferenceException();
            var converterAttributes = new TypeConverterAttribute[converterTypes.Length];
            for (int i = 0; i < converterAttributes.Length; i++)
            {
                if (!converterTypes[i].IsSubclassOf(typeof(TypeConverter)))
                    throw new ArgumentException("converterTypes typest must derived from TypeConverter", "converterTypes");
                converterAttributes[i] = new TypeConverterAttribute(converterTypes[i].AssemblyQualifiedName);
            }
            return TypeDescriptor.AddAttributes(componentType, converterAttributes);
        }
        public static TypeDescriptionProvider AddEditor<componentType, editorType>()
            where editorType : System.Drawing.Design.UITypeEditor
        {
            // The editor base type is UITypeEditor, the type property grids ask for, however deep
            // editorType derives from it.
            EditorAttribute newEditor = new EditorAttribute(typeof(editorType).AssemblyQualifiedName, typeof(System.Drawing.Design.UITypeEditor).AssemblyQualifiedName);
            return AddAttribute(typeof(componentType), new Attribute[] { newEditor });
        }
        #endregion

        #region Private methods ==============================================

        /// <summary>
        /// targetType may be a Type or an instance, matching the object overloads of RemoveProvider
        /// and AddProvider. Removal comes first, and the added provider then sits on top for that
        /// target, answering before older ones.
        /// </summary>
        internal static void InternalReplaceProviders(object targetType, TypeDescriptionProvider toRemove, TypeDescriptionProvider toAdd)
        {
            TypeDescriptor.RemoveProvider(toRemove, targetType);
            TypeDescriptor.AddProvider(toAdd, targetType);
        }
        #endregion
    }

    /// <summary>
    /// Passes parent to the base constructor, so every override that defers to base ends up at
    /// parent; only GetTypeDescriptor(Type, object) changes the result.
    /// </summary>
    public class TypeDescriptionProviderWrapper : TypeDescriptionProvider, IDisposable
    {
        #region Fields =======================================================

        private bool disposed;
        private TypeDescriptionProvider parent;
        /// <summary>
        /// The type or instance the wrapper is registered for; Dispose passes it to
        /// TypeDescriptor.RemoveProvider.
        /// </summary>
        internal object instanceOrType;
        /// <summary>
        /// Added by every descriptor this provider creates; the two-argument constructor leaves it
        /// null.
        /// </summary>
        private Attribute[] newAttributes;

        #endregion

        #region Constructors =================================================

        public TypeDescriptionProviderWrapper(TypeDescriptionProvider parent, object instanceOrType, Attribute[] newAttributes) : base(parent)
        {
            disposed = false;
            this.parent = parent;
            this.instanceOrType = instanceOrType;
            this.newAttributes = newAttributes;
        }

        public TypeDescriptionProviderWrapper(TypeDescriptionProvider parent, object instanceOrType) : base(parent)
        {
            disposed = false;
            this.parent = parent;
            this.instanceOrType = instanceOrType;
        }

        #endregion

        #region Public methods ===============================================

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // A new TypeDescriptorWrapper is built around the parent's descriptor on every call,
            // and it is not disposed here.
            var desc = base.GetTypeDescriptor(objectType, instance);
            return new TypeDescriptorWrapper(desc, objectType, instance, newAttributes);
        }

        public override object CreateInstance(IServiceProvider provider, Type objectType, Type[] argTypes, object[] args)
        {
            return base.CreateInstance(provider, objectType, argTypes, args);
        }

        public override ICustomTypeDescriptor GetExtendedTypeDescriptor(object instance)
        {
            return base.GetExtendedTypeDescriptor(instance);
        }

        /// <summary>
        /// Hides the base method rather than overriding it; the base version routes to the
        /// two-argument override, so the result is still wrapped.
        /// </summary>
        public new ICustomTypeDescriptor GetTypeDescriptor(object instance)
        {
            return base.GetTypeDescriptor(instance);
        }

        public new ICustomTypeDescriptor GetTypeDescriptor(Type objectType)
        {
            return base.GetTypeDescriptor(objectType);
        }

        public override Type GetReflectionType(Type objectType, object instance)
        {
            return base.GetReflectionType(objectType, instance);
        }

        public override string GetFullComponentName(object component)
        {
            return base.GetFullComponentName(component);
        }

        public override IDictionary GetCache(object instance)
        {
            return base.GetCache(instance);
        }


        #endregion

        #region Properties ===================================================

        /// <summary>
        /// The provider passed to the constructor, or null after Dispose.
        /// </summary>
        internal TypeDescriptionProvider Parent {
            get {
                return this.parent;
            }
        }

        #endregion

        #region IDisposable methods ==========================================

        /// <summary>
        /// Releases the unmanaged resources used by the Object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Set first, so Dispose() and the finalizer both skip a second run.
            disposed = true;
            // Only an explicit Dispose unregisters the provider; the finalizer path just drops the
            // references.
            if (disposing)
            {
                //ZWOLNIJ ZASOBY ZARZĄDZANE
                TypeDescriptor.RemoveProvider(this, instanceOrType);
                // After an explicit Dispose the finalizer has nothing left to do, so it is
                // suppressed.
                GC.SuppressFinalize(this);
            }
            instanceOrType = null;
            parent = null;
        }
        /// <summary>
        /// Releases all resources used by the Object.
        /// </summary>
        public void Dispose()
        {
            if (!disposed) Dispose(true);
        }
        ~TypeDescriptionProviderWrapper()
        {
            if (!disposed) Dispose(false);
        }
        #endregion
    }

    /// <summary>
    /// Forwards every member to parent except GetAttributes. A TypeConverterAttribute or
    /// EditorAttribute among newAttributes therefore shows up in GetAttributes but does not change
    /// what GetConverter or GetEditor return, since those come from parent.
    /// </summary>
    internal class TypeDescriptorWrapper : ICustomTypeDescriptor, IDisposable
    {
        #region Fields =======================================================

        private ICustomTypeDescriptor parent;
        private Type objectType;
        private object instance;
        private Attribute[] newAttributes;
        private bool disposed;

        #endregion

        #region Constructors =================================================

        public TypeDescriptorWrapper(ICustomTypeDescriptor parent, Type objectType, object instance, Attribute[] newAttributes)
        {
            this.parent = parent;
            this.objectType = objectType;
            this.instance = instance;
            this.newAttributes = newAttributes;
            this.disposed = false;
        }

        public TypeDescriptorWrapper(ICustomTypeDescriptor parent, Type objectType, object instance)
        {
            this.parent = parent;
            this.objectType = objectType;
            this.instance = instance;
            this.disposed = false;
        }

        #endregion

        #region Public methods ===============================================

        /// <summary>
        /// The parent's attributes with newAttributes added; one of the same type replaces the
        /// parent's.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return AttributeCollection.FromExisting(parent.GetAttributes(), newAttributes);
        }

        public string GetClassName()
        {
            return parent.GetClassName();
        }

        public string GetComponentName()
        {
            return parent.GetComponentName();
        }

        public TypeConverter GetConverter()
        {
            return parent.GetConverter();
        }

        public EventDescriptor GetDefaultEvent()
        {
            return parent.GetDefaultEvent();
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return parent.GetDefaultProperty();
        }

        public object GetEditor(Type editorBaseType)
        {
            return parent.GetEditor(editorBaseType);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return parent.GetEvents(attributes);
        }

        public EventDescriptorCollection GetEvents()
        {
            return parent.GetEvents();
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The property list comes from parent unchanged, with the filter attributes passed
            // through as given.
            return parent.GetProperties(attributes);
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return parent.GetProperties();
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return parent.GetPropertyOwner(pd);
        }
        #endregion

        #region IDisposable methods ==========================================
        /// <summary>
        /// Releases the unmanaged resources used by the Object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            disposed = true;
            if (disposing)
            {
                //ZWOLNIJ ZASOBY ZARZĄDZANE
                GC.SuppressFinalize(this);
            }
            // After Dispose every forwarding member dereferences a null parent and throws
            // NullReferenceException.
            this.parent = null;
        }
        /// <summary>
        /// Releases all resources used by the Object.
        /// </summary>
        public void Dispose()
        {
            if (!disposed) Dispose(true);
        }
        ~TypeDescriptorWrapper()
        {
            if (!disposed) Dispose(false);
        }
        #endregion
    }
}
