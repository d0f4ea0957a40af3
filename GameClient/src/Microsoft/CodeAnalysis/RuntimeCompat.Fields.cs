/*
 * The fields the nullable attributes of RuntimeCompat.cs store their flags in.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed partial class NullableContextAttribute
    {
        public readonly byte Flag;
    }

    internal sealed partial class NullableAttribute
    {
        public readonly byte[] NullableFlags;
    }
}
