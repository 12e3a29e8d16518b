/*
 * Exercises DynamicInvocation binding against the nested Target class. Methods are found by name
 * and by argument types or values, then turned into invokable bindings or delegates. Calls go to
 * the instance an OwnerInfo holds or to one passed in. An OwnerInfo wraps either an instance or a
 * type, and for an open generic type plus type arguments it exposes the constructed type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Rendatro.Dynamic;
using Xunit;

namespace Rendatro.Tests
{
    public class DynamicInvocationTests
    {
        class Target
        {
            public int Base = 10;
            /// <summary>
            /// Reads the instance field, so 15 for arguments 2 and 3 (10 + 2 + 3) shows the call
            /// reached the owner's own instance.
            /// </summary>
            public int Add(int a, int b) { return Base + a + b; }
            public string Add(string a, string b) { return a + b; }
            /// <summary>
            /// Private and static, so binding it through a type-only owner shows that non-public
            /// static methods are reachable; 8 gives half 4 and true.
            /// </summary>
            static bool TryHalf(int x, out int half) { half = x / 2; return x % 2 == 0; }
            public T Echo<T>(T value) { return value; }
            public int Count() { return Base; }
            static T Zero<T>() { return default(T); }
        }

        // Bind by the arguments' types, pick the right overload and invoke on the owner.
        [Fact]
        public void BindToMethod_PicksTheOverloadAndInvokesIt()
        {
            var owner = new OwnerInfo(new Target());
            // The values 2 and 3 pick the int overload by their runtime types.
            Assert.Equal(15, DynamicInvocation.BindToMethod(owner, "Add", 2, 3).Invoke(new object[] { 2, 3 }));
            // The lower-case name still binds, so the name lookup here ignores case.
            Assert.Equal("ab", DynamicInvocation.BindToMethod(owner, "add", typeof(string), typeof(string)).Invoke(owner.Instance, "a", "b"));
        }

        // Out parameters, static methods through a type-only owner, generic methods, plain names.
        [Fact]
        public void Bind_HandlesOutStaticGenericAndParameterlessMethods()
        {
            var args = new object[] { 8, null };
            // The out parameter is described by its element type int, and after Invoke the second
            // slot of the argument array holds the out value.
            var half = DynamicInvocation.BindToMethod(new OwnerInfo(typeof(Target)), "TryHalf", typeof(int), typeof(int));
            Assert.Equal(true, half.Invoke(args));
            Assert.Equal(4, args[1]);

            var owner = new OwnerInfo(new Target());
            Assert.Equal("x", DynamicInvocation.BindToGenericMethod(owner, "Echo", new[] { typeof(string) }, "x").Invoke(owner.Instance, "x"));
            Assert.Equal(10, DynamicInvocation.BindToMethod(owner, "Count").CreateDelegate()(owner.Instance));
            var zero = DynamicInvocation.SelectMethod(DynamicInvocation.FindOverloadedMethods("Zero", typeof(Target)), typeof(Func<>), new[] { typeof(int) });
            Assert.Equal(0, ((Func<int>)zero)());

            var list = new OwnerInfo(typeof(List<>), typeof(int));
            Assert.Equal(typeof(List<int>), list.ConstructedType);
            Assert.Equal(true, DynamicInvocation.BindToMethod(list, "Contains", typeof(int)).Invoke(new List<int> { 3 }, 3));
        }

        [Fact]
        public void Bind_RejectsUnknownNamesWrongSignaturesAndMissingInstance()
        {
            var typeOnly = new OwnerInfo(typeof(Target));
            Assert.Throws<ArgumentException>(() => DynamicInvocation.BindToMethod(typeOnly, "Nope"));
            Assert.Throws<TargetParameterCountException>(() => DynamicInvocation.BindToMethod(typeOnly, "Count", typeof(int)));
            // The argument count matches Add, yet a double and an int fit neither overload, and
            // this too ends in TargetParameterCountException.
            Assert.Throws<TargetParameterCountException>(() => DynamicInvocation.BindToMethod(typeOnly, "Add", 1.5, 2));
            Assert.Throws<NullReferenceException>(() => DynamicInvocation.BindToMethod(typeOnly, "Count").Invoke());
        }
    }
}
