/*
 * Bit flags for creating transforms; members combine with bitwise OR, and None means no flag.
 */
using System;

namespace SystemView.Phone.Extensions
{
    [Flags]
    public enum TransformCreationMode
    {
        None = 0,
        Create = 1,
        AddToGroup = 2,
        CombineIntoGroup = 4,
        IgnoreIdentityMatrix = 8,
        /// <summary>
        /// Equals 11 (1|2|8): every flag except CombineIntoGroup, which Default also takes.
        /// </summary>
        CreateOrAddAndIgnoreMatrix = Create | AddToGroup | IgnoreIdentityMatrix,
        Default = CreateOrAddAndIgnoreMatrix
    }
}
