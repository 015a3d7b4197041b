/*
 * Gives each active item its orbit offset. Items are grouped by their config's Orbit, and each
 * group asks its orbit for as many offsets as the group has items, then hands them out in order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EVBERO.Runtime.Items.Active
{
    public class ItemsPositionBuilder
    {
        /// <summary>
        /// Orbits already returned in the current pass. Both lists are reused across calls.
        /// </summary>
        private readonly List<ActiveItemOrbitConfig> _configCache;
        private readonly List<ActiveItem> _items;

        public ItemsPositionBuilder()
        {
            _configCache = new List<ActiveItemOrbitConfig>(10);
            _items = new List<ActiveItem>(10);
        }

        public void Rebuild(IReadOnlyCollection<ActiveItem> items)
        {
            foreach (var itemsOrderGroup in GetUniqueItems(items))
            {
                _items.Clear();
                // Each group is a deferred query, so it is copied here before the enumerator goes
                // on and records the orbit.
                _items.AddRange(itemsOrderGroup);

                if (_items.Count == 0)
                {
                    continue;
                }

                ItemConfig itemConfig = _items.First().Config;
                int index = 0;
                // Offsets are matched to items by their order within the group.
                foreach (ItemMovementOffset offset in itemConfig.Orbit.GetOffsets(_items.Count))
                {
                    _items[index].Movement.Offset = offset;
                    index++;
                }
            }
        }

        private IEnumerable<IEnumerable<ActiveItem>> GetUniqueItems(IReadOnlyCollection<ActiveItem> items)
        {
            if (items != null)
            {
                if (items.Count == 0)
                {
                    yield break;
                }

                _configCache.Clear();
                foreach (ActiveItem item in items)
                {
                    //Для группирования предметов по тому, находятся ли они в одном обруче используем этот быдлокод
                    var currentConfig = item.Config;
                    if (_configCache.Contains(currentConfig.Orbit))
                    {
                        continue;
                    }

                    // The first item with a new orbit yields every item with that orbit, in input
                    // order. The orbit is recorded only when the enumerator resumes, after the
                    // caller has read the group.
                    yield return items.Where(it => it.Config.Orbit == currentConfig.Orbit);
                    _configCache.Add(currentConfig.Orbit);
                }
            }
        }
    }
}
