/*
 * Declares internal copies of the attributes that C# nullable annotations are recorded with, plus
 * the EmbeddedAttribute marker, for a runtime that lacks them. Being internal, they stay private
 * to this assembly.
 */
namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Carries no data; applying the type is all it marks.
    /// </summary>
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableContextAttribute : global::System.Attribute
    {
        /// <summary>
        /// A single flag gives the default nullability for every member inside the type or method
        /// it is applied to.
        /// </summary>
        public NullableContextAttribute(byte flag)
        {
            Flag = flag;
        }
    }

    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Parameter | global::System.AttributeTargets.ReturnValue | global::System.AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : global::System.Attribute
    {
        public NullableAttribute(byte i)
        {
            // A single byte is stored as a one-element array, applying to the whole type.
            NullableFlags = new byte[] { i };
        }

        public NullableAttribute(byte[] i)
        {
            // An array holds one flag per position in a constructed type, such as the outer type
            // and each generic argument.
            NullableFlags = i;
        }
    }
}
