/*
 * Holds a shared 512-entry RaycastHit buffer; the property is null until InitializeCacheFields
 * runs, and each call allocates a new array.
 */
using UnityEngine;

namespace EVBERO.Runtime.Extensions.Allocators {
    public static class TypesAllocator {
        public static void InitializeCacheFields() {
            const int cacheElementsCount = 512;

            RaycastHits = new RaycastHit[cacheElementsCount];
        }

        public static RaycastHit[] RaycastHits { get; private set; }
    }
}
