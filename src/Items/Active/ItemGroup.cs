/*
 * Splits slot indices into consecutive blocks of Size, where group Index covers [Index*Size,
 * Index*Size + Size). With Size 3 and Index 2, slots 6 to 8 belong to the group, slot 7 maps to 1
 * and slot 9 maps to -1.
 */
namespace EVBERO.Runtime.Items.Active
{
    public struct ItemGroup
    {
        public int Size;
        public int Index;

        public int FirstIndexInGroup => Index * Size;

        public bool IsSlotInGroup(int slotIndex)
        {
            if (slotIndex < FirstIndexInGroup)
                return false;
            
            if (slotIndex >= FirstIndexInGroup + Size)
                return false;

            return true;
        }
        
        public int SlotIndexInGroup(int slotIndex)
        {
            if (IsSlotInGroup(slotIndex) == false)
                return -1;

            return slotIndex - FirstIndexInGroup;
        }
    }
}
