/*
 * Chooses orbit offsets for a number of held items. If a serialized set has exactly that many
 * entries, it is used. Otherwise, when the count exceeds the largest set, the largest set is
 * padded with defaults; in every other case only defaults are returned. The method is a lazy
 * iterator, so nothing is computed until the result is enumerated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    [CreateAssetMenu(menuName = "MetalPony/Configs/Item Orbit")]
    public class ActiveItemOrbitConfig : ScriptableObject
    {
        [SerializeField]
        private MultiplyItemsOffsetSettings[] _offsetSettings;
        [field: SerializeField]
        public ItemMovementOffset DefaultItemMovementOffset { get; private set; }

        public IEnumerable<ItemMovementOffset> GetOffsets(int count)
        {
            int maxItemCount = 0;
            int maxItemCountSettingIndex = -1;
            for (int offsetIndex = 0; offsetIndex < _offsetSettings.Length; offsetIndex++)
            {
                // The comparison is strict, so among sets of equal size the first one stays the
                // largest.
                if (_offsetSettings[offsetIndex].ItemsCount > maxItemCount)
                {
                    maxItemCount = _offsetSettings[offsetIndex].ItemsCount;
                    maxItemCountSettingIndex = offsetIndex;
                }

                // A match returns at once, so later sets are never scanned. That is harmless
                // because the largest set is only needed when no set matches.
                if (_offsetSettings[offsetIndex].ItemsCount == count)
                {
                    foreach (ItemMovementOffset itemMovementOffset in _offsetSettings[offsetIndex].Offsets)
                    {
                        yield return itemMovementOffset;
                    }

                    yield break;
                }
            }

            // If _offsetSettings is empty or every set is empty, maxItemCountSettingIndex stays
            // -1, and all defaults are used.
            if (count > maxItemCount && maxItemCountSettingIndex >= 0)
            {
                foreach (ItemMovementOffset itemMovementOffset in _offsetSettings[maxItemCountSettingIndex].Offsets)
                {
                    yield return itemMovementOffset;
                }

                for (int i = 0; i < count - maxItemCount; i++)
                {
                    yield return DefaultItemMovementOffset;
                }
                yield break;
            }
            
            // This also covers a count below the largest set with no exact match. With sets of
            // sizes 2 and 4 and a count of 3, three defaults are returned. A count of 6 would
            // instead take the 4-entry set plus 2 defaults.
            for (int i = 0; i < count; i++)
            {
                yield return DefaultItemMovementOffset;
            }
        }
    }
}
