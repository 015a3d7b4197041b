/*
 * One serialized set of orbit offsets. Its item count is simply the array length.
 */
using System;
using EVBERO.Runtime.Items.Active;

namespace EVBERO.Runtime.Items
{
    [Serializable]
    public struct MultiplyItemsOffsetSettings
    {
        public ItemMovementOffset[] Offsets;
        public int ItemsCount => Offsets.Length;
    }
}
