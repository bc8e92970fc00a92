/*
 * Keeps the client-side state of the hero's items: one slot array for equipment, inventory and pet
 * positions, a warehouse dictionary keyed by item index, ground drops keyed by drop id, and
 * cooldowns keyed by item group. Network results come in through Net_GetItem and Net_GetBoxItem,
 * which create, recount or delete slot items through CreatItem and DeletItem and then call UIReset
 * so open windows redraw. Player actions go the other way: ItemUse, UseEquip and ItemRemove check
 * TryItemUse or the locks, lock the item and send a request through the network manager, and leave
 * the local slot array unchanged. The remaining members count and search slots, test for room,
 * attach equipment models and enhance effects, add up abilities and gear scores, and build tooltip
 * text.
 */
using System.Text;
using System;
using System.Collections.Generic;

using UnityEngine;              // Vector3

using PacketDataDef;

// 아이템 매니져
public class CItemManager
{
    /// <summary>
    /// Created on first use by DropParents and kept across scene loads, then reused as the parent
    /// transform of every ground-drop effect; Init does not reset it.
    /// </summary>
    private Transform       m_DropItemParent        = null;
    /// <summary>
    /// Indexed directly by slot position, so equipment, inventory and pet ranges share this one
    /// array and a null entry means an empty slot. Its length is the bound FindItem and SwapItem
    /// check against, and each stored item's m_SlotPos is kept equal to its index.
    /// </summary>
    private CItem[]         m_Items                 = new CItem[(int)(EITEM_SLOT_POS.SLOT_TOTAL_CNT)];
    /// <summary>
    /// Warehouse items keyed by their server index m_IDX rather than by slot, so lookup,
    /// replacement and removal all go through that index.
    /// </summary>
    private Dictionary<long, CItem> m_WarehouseItem = new Dictionary<long, CItem>();

    /// <summary>
    /// Ground drops keyed by drop id. An entry is added only inside the effect-creation callback of
    /// AddDropItem, and it leaves on pickup, on effect timeout through DropTimeOut, or through
    /// DeleteDropItem and ClearDropItem.
    /// </summary>
    private Dictionary<uint, SDropItem?> m_DropItem = new Dictionary<uint, SDropItem?>();
    /// <summary>
    /// Start and end times, in Time.time seconds, of the cooldown shared by all items of a group.
    /// CreatItem copies them onto new items and IsItemGroupCoolTime compares the end against the
    /// clock.
    /// </summary>
    private Dictionary<uint, SGroupCoolTime?> m_GroupCoolTime = new Dictionary<uint, SGroupCoolTime?>();

    /// <summary>
    /// Upper bound of the free-slot searches and counts (EmptySlot_Inven, EmptySlotCount_Inven,
    /// IsEmptySlotPos). The id and type searches ignore it and walk up to SLOT_TOTAL_INVEN.
    /// </summary>
    private ushort m_InvenMaxSize = (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN;
    /// <summary>
    /// Limit on the number of warehouse entries, used by IsEmptySlotWarehouse.
    /// </summary>
    private ushort m_WarehouseMaxSize = (ushort)EWAREHOUSE_INDEX.WAREHOUSE_CNT;

    /// <summary>
    /// The setters let a capacity other than the default be installed; Init puts both back to their
    /// enum defaults.
    /// </summary>
    public ushort InvenMaxSize          { get { return this.m_InvenMaxSize; } set { this.m_InvenMaxSize = value; } }
    public ushort WarehouseMaxSize      { get { return this.m_WarehouseMaxSize; } set { this.m_WarehouseMaxSize = value; } }

    /// <summary>
    /// Returns the manager to an empty state: group cooldowns, slot array, warehouse and ground
    /// drops are cleared and both capacities go back to their defaults. It redraws no window
    /// itself.
    /// </summary>
    public void Init()  // Init 하면 TerritoryMgr.InventoryUpdate() 까지 해줘야 함.
    {
        // 그룹 물약 쿨타임 초기화
        this.m_GroupCoolTime.Clear();

        // 인벤 초기화
        this.m_InvenMaxSize     = (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN);
        this.m_WarehouseMaxSize = (ushort)(EWAREHOUSE_INDEX.WAREHOUSE_CNT);

        // Slot entries are only set to null here; DeletItem is the path that also zeroes the count
        // and calls Dispose on an item.
        for (int i = 0; i < this.m_Items.Length; ++i)
        {
            this.m_Items[i] = null;
        }

        //창고 초기화
        DeleteWarehouseItemAll();
        this.m_WarehouseItem.Clear();

        // 바닥아이템 초기화
        if (null != this.m_DropItem)
        {
            //clear
            this.ClearDropItem();
        }
    }

    // 아이템 찾기

    public CItem FindItem(ushort SlotPos)
    {
        // A position past the array yields null instead of an index exception, and an empty slot
        // yields null too, so callers only have to test for null.
        if (this.m_Items.Length <= SlotPos)
            return null;

        if (null != this.m_Items[SlotPos])
            return this.m_Items[SlotPos];

        return null;
    }

    // 인벤토리 내의 아이템을 ID 로 찾아준다.
    public CItem Find_Inven_DefID(ushort ItemDefId)
    {
        // Walks inventory slots from SLOT_INVEN_POS up to, not including, SLOT_TOTAL_INVEN and
        // returns the first stack with that definition id, so the lowest slot wins when several
        // stacks exist. Null when none matches.
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == ItemDefId)
                {
                    return this.m_Items[i];
                }
            }
        }

        return null;
    }

    // 인벤토리 내의 아이템을 타입으로 찾아준다.
    public CItem Find_Inven_Type(EITEM_TYPE Type, EITEM_SUBTYPE SubType, int Value)
    {
        // Returns the first inventory item, in slot order, whose definition matches type, subtype
        // and value together. ItemDef.Value is read without a HasValue test; CreatItem only stores
        // items whose definition was found, which is what this relies on.
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].ItemDef.Value.Type == (ushort)Type)
                {
                    if (this.m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
                    {
                        if (this.m_Items[i].ItemDef.Value.Value == Value)
                        {
                            return this.m_Items[i];
                        }
                    }
                }
            }
        }

        return null;
    }

    // 인벤토리 내 특정아이템의 가장 아이템 수량별로 찾기
    public CItem Find_Inven_DefID_Count(ushort ItemDefId, bool bDesc)
    {
        // Best stack seen so far. The first match seeds it and later matches replace it only on a
        // strict comparison, so ties keep the lower slot.
        CItem Item = null;

        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == ItemDefId)
                {
                    if (null == Item)
                    {
                        Item = this.m_Items[i];
                    }
                    else
                    {
                        // bDesc picks the largest stack, otherwise the smallest. Example: stacks
                        // of 5, 20 and 20 in ascending slots give the first 20-stack with bDesc
                        // true and the 5-stack with bDesc false.
                        if (bDesc)
                        {
                            if (Item.GetItemCount() < this.m_Items[i].GetItemCount())
                            {
                                Item = this.m_Items[i];
                            }
                        }
                        else
                        {
                            if (Item.GetItemCount() > this.m_Items[i].GetItemCount())
                            {
                                Item = this.m_Items[i];
                            }
                        }
                    }
                }
            }
        }

        // Null when no inventory slot holds that id.
        return Item;
    }

    // 착용중인 아이템을 ID 로 찾아준다.
    // 인벤토리 내에서도 찾아준다.
    public CItem Find_Equip_DefID(ushort ItemDefId)
    {
        CItem Item = null;
        // Scans from EQUIP_SLOT_HEAD through index 13 with no early exit, so the last matching
        // slot is kept. The inventory is searched only when no equipped copy was found, which
        // makes an equipped copy take precedence.
        for (ushort i = (ushort)EITEM_EQUIP.EQUIP_SLOT_HEAD; i < 14; ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == ItemDefId)
                {
                    Item = this.m_Items[i];
                }
            }
        }

        if (null == Item)
        {
            Item = Find_Inven_DefID(ItemDefId);
        }

        return Item;
    }

    // 인벤토리에서 착용중인 장비 찾기
    public CItem Find_Inven_ItemEquipType(EITEM_TYPE FindType)
    {
        // Maps the hero's class to the weapon subtype it uses. A class other than fighter,
        // magician or ranger leaves ITEM_SUBTYPE_NONE, so only items carrying that subtype can
        // then match.
        EITEM_SUBTYPE CharType = EITEM_SUBTYPE.ITEM_SUBTYPE_NONE;
        ushort CharLev = Global.HERO.ObjectInfo.m_Lev;

        switch (Global.HERO.ObjectInfo.m_Class)
        {
            case (int)ECHARACTER_CLASS.ECHARACTER_CLASS_FIGHTER:
                {
                    CharType = EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_SWORD;
                }
                break;

            case (int)ECHARACTER_CLASS.ECHARACTER_CLASS_MAGICIAN:
                {
                    CharType = EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_STAFF;
                }
                break;

            case (int)ECHARACTER_CLASS.ECHARACTER_CLASS_RANGER:
                {
                    CharType = EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_BOW;
                }
                break;
        }

        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                // An item qualifies when its subtype is the class weapon subtype, its type is
                // FindType, its grade is 0 and the hero's level is at least the limit's MinLev;
                // the first qualifying slot is returned.
                if (this.m_Items[i].ItemDef.Value.SubType == (int)CharType)
                {
                    if (this.m_Items[i].ItemDef.Value.Type == (int)FindType)
                    {
                        if (this.m_Items[i].ItemDef.Value.Grade == 0)
                        {
                            // The limit row is read through .Value without a HasValue test, so the
                            // definition's LimitId is expected to exist in the data manager.
                            SItemLimit? ItemLimit = IGlobal.DataMgr.GetItemLimit(this.m_Items[i].ItemDef.Value.LimitId);
                            if (ItemLimit.Value.MinLev <= CharLev)
                            {
                                return this.m_Items[i];
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    // 인벤 안에 아이템 개수 찾기
    public uint GetItemCount_Inven(ushort ItemDefId)
    {
        // Sums stack counts over every inventory slot holding the id; 0 when none does. Example:
        // stacks of 10 and 3 give 13.
        uint Amount = 0;

        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == ItemDefId)
                {
                    Amount += this.m_Items[i].GetItemCount();
                }
            }
        }

        return Amount;
    }

    // 인벤 안에 아이템 개수
    public uint GetItemCount_Inven(EITEM_TYPE Type, EITEM_SUBTYPE SubType)
    {
        // Same total, matched on type and subtype rather than definition id, so different
        // definitions of one kind add together.
        uint Amount = 0;

        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].ItemDef.Value.Type == (ushort)Type)
                {
                    if (this.m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
                    {
                        Amount += this.m_Items[i].GetItemCount();
                    }
                }
            }
        }

        return Amount;
    }

    // 인벤 안에 아이템 개수
    public uint GetItemCount_Inven(EITEM_TYPE Type, EITEM_SUBTYPE SubType, int Value)
    {
        // Adds the definition Value to the type and subtype match; it totals where Find_Inven_Type
        // returns the first hit.
        uint Amount = 0;

        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].ItemDef.Value.Type == (ushort)Type)
                {
                    if (this.m_Items[i].ItemDef.Value.SubType == (ushort)SubType)
                    {
                        if (this.m_Items[i].ItemDef.Value.Value == Value)
                        {
                            Amount += this.m_Items[i].GetItemCount();
                        }
                    }
                }
            }
        }

        return Amount;
    }

    // 장착 및 인벤 안에 아이템 개수
    public uint GetItemCount_Equip(ushort ItemDefId)
    {
        uint Amount = 0;
        // Starts from the inventory total and then adds copies worn in slots EQUIP_SLOT_HEAD
        // through index 13. Example: 4 in the bag and 1 worn give 5.
        Amount = GetItemCount_Inven(ItemDefId);

        for (ushort i = (ushort)EITEM_EQUIP.EQUIP_SLOT_HEAD; i < 14; ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == ItemDefId)
                {
                    Amount += this.m_Items[i].GetItemCount();
                }
            }
        }

        return Amount;
    }

    // 빈 슬롯찾기
    public bool EmptySlot_Inven(out ushort EmptySlot)
    {
        // EmptySlot stays 0 when the result is false, so callers must test the return value before
        // using it. The scan stops at InvenMaxSize, so slots past the current capacity count as
        // unavailable.
        EmptySlot = 0;
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < InvenMaxSize; ++i)
        {
            if (null == this.m_Items[i])
            {
                EmptySlot = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Prefers an existing stack of the same item that can take Amount without passing the
    /// definition's stack limit, and otherwise falls back to the first empty slot. Example: limit
    /// 99, a stack of 90 and Amount 9 returns that stack's slot; Amount 10 needs an empty one.
    /// </summary>
    public bool EmptySlot_Inven(ushort Id, uint Amount, out ushort EmptySlot)
    {
        EmptySlot = 0;

        // Item 검색
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < InvenMaxSize; ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == Id)
                {
                    // Only one stack is tested at a time; the amount is not spread across several
                    // partial stacks.
                    if (this.m_Items[i].GetItemCount() + Amount <= this.m_Items[i].ItemDef.Value.Amount)
                    {
                        EmptySlot = i;
                        return true;
                    }
                }
            }
        }

        // The fallback both sets EmptySlot and decides the result, so false here means no fitting
        // stack and no empty slot.
        return EmptySlot_Inven(out EmptySlot);
    }

    /// <summary>
    /// Counts nulls from SLOT_INVEN_POS up to InvenMaxSize, the same range EmptySlot_Inven walks,
    /// so a count of 0 matches a false result there.
    /// </summary>
    public ushort EmptySlotCount_Inven()
    {
        ushort EmptyCount = 0;
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < InvenMaxSize; ++i)
        {
            if (null == this.m_Items[i])
            {
                EmptyCount++;
            }
        }

        return EmptyCount;
    }

    // 빈 슬롯찾기
    public bool EmptySlot_Pet(out ushort EmptySlot)
    {
        EmptySlot = 0;
        // First free slot in the pet range SLOT_PET_POS up to SLOT_TOTAL_PET; this range has no
        // adjustable capacity.
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_PET_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_PET); ++i)
        {
            if (null == this.m_Items[i])
            {
                EmptySlot = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Free pet slots over the whole pet range, with the same bounds as EmptySlot_Pet.
    /// </summary>
    public ushort EmptySlotCount_Pet()
    {
        ushort EmptyCount = 0;
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_PET_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_PET); ++i)
        {
            if (null == this.m_Items[i])
            {
                EmptyCount++;
            }
        }

        return EmptyCount;
    }

    //현재 장착중인 아이템 보석
    public void GetEquipItemList(ref List<CItem> EquipGradeList)
    {
        // The ref argument is replaced by a new list, so the caller's list is dropped, not
        // appended to.
        EquipGradeList = null;
        EquipGradeList = new List<CItem>();
        // Collects equipped items from EQUIP_SLOT_HEAD through index 13 in slot order, skipping
        // any entry without a definition.
        for (ushort i = (ushort)EITEM_EQUIP.EQUIP_SLOT_HEAD; i < 14; ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].ItemDef.HasValue == true)
                {
                    EquipGradeList.Add(this.m_Items[i]);
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////
    // 아이템을 교환해준다.
    public void SwapItem(ushort SlotPosA, ushort SlotPosB)
    {
        // Both positions are checked before anything changes, so an out-of-range swap is a no-op.
        if (this.m_Items.Length <= SlotPosA ||
            this.m_Items.Length <= SlotPosB)
            return;

        CItem A = FindItem(SlotPosA);
        CItem B = FindItem(SlotPosB);

        // Each item's own m_SlotPos is rewritten so it keeps matching its new array index. Either
        // side may be empty, which turns the swap into a move into an empty slot.
        if (null != A)
        {
            A.m_SlotPos = SlotPosB;
        }
        if (null != B)
        {
            B.m_SlotPos = SlotPosA;
        }

        // The array entries are exchanged last; no network request is made here.
        this.m_Items[SlotPosA] = B;
        this.m_Items[SlotPosB] = A;
    }

    // 아이템 생성
    public CItem CreatItem(ITEM_INFO Info)
    {
        // Positions at or past SLOT_TOTAL_CNT are refused, and an item id with no definition also
        // returns null, so a null result means nothing was stored.
        if (Info.Pos >= (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT)
            return null;

        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Info.ItemId);
        if (false == Def.HasValue)
            return null;

        // The new item takes its index, definition id and position from the network record; Init
        // is given the definition before the count, enhance, lifetime, reforge, option, polishing
        // and durability values are set.
        CItem NewItem       = new CItem();
        NewItem.m_IDX       = Info.Idx;
        NewItem.m_ItemDefID = Info.ItemId;
        NewItem.m_SlotPos   = Info.Pos;

        NewItem.Init(Def);

        NewItem.SetItemCount((uint)Info.Amount);
        NewItem.SetEnhanced(Info.Enhanced);
        NewItem.SetLifeTime(Info.LifeTime);
        NewItem.SetReforge(Info.Lev, Info.Exp);
        NewItem.SetOptionItem(Info);
        NewItem.SetPolishing(Info);
        // Durability is set only on slot items; CreatWarehouseItem sets the other values but not
        // this one.
        NewItem.SetDurability(Info.Durability);

        // Stores the new item at its position, replacing whatever reference was there.
        m_Items[Info.Pos] = NewItem;

        // Positions below EQUIP_SLOT_END are equipment slots, so the hero's model is updated at
        // once: asynchronous, visible, replacing the old part, without raising the load counter.
        if (Info.Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END)      //착용함
        {
            EquipItem(Global.HERO, Info.Enhanced, Def, true, true, true, false);
        }

        // 아이템 쿨타임
        float FromTime, EndTime;
        // A running group cooldown is copied onto the new item, so a freshly created stack shows
        // the same remaining time as the rest of its group.
        if (GetItemGroupCoolTime(Def.Value.GroupId, out FromTime, out EndTime) == true)
        {
            NewItem.SetStartCoolTime(FromTime);
            NewItem.SetEndCoolTime(EndTime);
        }


        // VIP 관련 세팅
        if (Info.Pos == (ushort)EITEM_EQUIP.EQUIP_SLOT_VIP)
        {
            // An item placed in the VIP slot sets the VIP type; DeletItem resets the VIP manager
            // when that slot is emptied.
            Global.VipMgr.SetVipType(NewItem);
        }

        return m_Items[Info.Pos];
    }

    /// <summary>
    /// Deletes only when the slot holds an item whose server index matches IDX, so a delete aimed
    /// at an item that has since been replaced in that slot leaves the newer item alone.
    /// </summary>
    public void DeletItem(long IDX, ushort SlotPos)
    {
        if (SlotPos >= (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT)
            return;

        // VIP 관련 세팅
        if (SlotPos == (ushort)EITEM_EQUIP.EQUIP_SLOT_VIP)
        {
            // The VIP manager is reset before the slot checks, so it resets even when the slot is
            // empty or holds another index.
            Global.VipMgr.Init();
        }

        // 비우는 슬롯에 아이템이 없다
        if (null == this.m_Items[SlotPos])
            return;

        // 같은 아이템이 아니다.
        if (this.m_Items[SlotPos].m_IDX != IDX)
            return;

        // Count is zeroed, the item disposed, then the slot set to null so FindItem and the scans
        // treat it as empty.
        this.m_Items[SlotPos].SetItemCount(0);
        this.m_Items[SlotPos].Dispose();
        this.m_Items[SlotPos] = null;
    }

    public CItem CreatWarehouseItem(ITEM_INFO Info)
    {
        // A repeated index replaces the old entry: the old item is disposed and removed first,
        // which also keeps Add below from throwing on a duplicate key.
        if (this.m_WarehouseItem.ContainsKey(Info.Idx) == true)
        {
            DeleteWarehouseItem(Info.Idx);
        }

        // If the definition lookup fails, null is returned, and any entry removed above stays
        // removed.
        SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Info.ItemId);
        if (false == Def.HasValue)
            return null;

        CItem NewItem       = new CItem();
        NewItem.m_IDX       = Info.Idx;
        NewItem.m_ItemDefID = Info.ItemId;
        NewItem.m_SlotPos   = Info.Pos;

        NewItem.Init(Def);

        NewItem.SetItemCount((uint)Info.Amount);
        NewItem.SetEnhanced(Info.Enhanced);
        NewItem.SetLifeTime(Info.LifeTime);
        NewItem.SetReforge(Info.Lev, Info.Exp);
        NewItem.SetOptionItem(Info);
        NewItem.SetPolishing(Info);

        // Keyed by server index, not by Info.Pos.
        m_WarehouseItem.Add(Info.Idx, NewItem);

        return NewItem;
    }

    public void DeleteWarehouseItem(long ItemIDX)
    {
        // Unknown indexes are ignored. The entry is zeroed, disposed, set to null and then removed
        // from the dictionary.
        if (false == this.m_WarehouseItem.ContainsKey(ItemIDX))
            return;

        this.m_WarehouseItem[ItemIDX].SetItemCount(0);
        this.m_WarehouseItem[ItemIDX].Dispose();
        this.m_WarehouseItem[ItemIDX] = null;

        this.m_WarehouseItem.Remove(ItemIDX);
    }

    public void DeleteWarehouseItemAll()
    {
        // Uses an explicit enumerator and disposes each value; the dictionary is not changed until
        // the loop ends, which keeps the enumerator valid.
        Dictionary<long, CItem>.Enumerator Enumerator = this.m_WarehouseItem.GetEnumerator();
        while (Enumerator.MoveNext() == true)
        {
            Enumerator.Current.Value.Dispose();
        }

        this.m_WarehouseItem.Clear();
    }

    public CItem GetWarehouseItem(long ItemIDX)
    {
        // Null when the index is not stored.
        if (this.m_WarehouseItem.ContainsKey(ItemIDX) == true)
        {
            return this.m_WarehouseItem[ItemIDX];
        }

        return null;
    }

    public Dictionary<long, CItem> GetWarehouseItem()
    {
        // Returns the live dictionary, not a copy, so callers see later changes and any edit they
        // make changes the manager's state.
        return this.m_WarehouseItem;
    }

    // 슬롯에 해당 아이템을 넣을 수 있는지?
    public bool IsEmptySlotPos(SItemDEF? ItemDef, uint Amount)
    {
        int Sub         = 0;
        int NoticAmount = (int)Amount;
        int NeedSlotCount = 0;
        // First pours the amount into existing stacks of this item in slot order; the first stack
        // that can absorb the remainder answers true. Sub is the overflow past a stack's limit.
        // Example: limit 99, stacks of 95 and 97, amount 10: 95 + 10 − 99 = 6 left, then 97 + 6 −
        // 99 = 4 left.
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < InvenMaxSize; ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].m_ItemDefID == ItemDef.Value.Id)
                {
                    Sub = (int)(this.m_Items[i].GetItemCount() + NoticAmount) - this.m_Items[i].ItemDef.Value.Amount;
                    if (Sub <= 0)
                    {
                        return true;
                    }
                    else
                    {
                        NoticAmount = Sub;
                    }
                }
            }
        }

        // With an Amount of 0 and no matching stack, the loop never reduces anything and this
        // returns false.
        if (NoticAmount == 0)
            return false;

        // The leftover needs the ceiling of leftover ÷ stack limit new slots. Continuing the
        // example, 4 with limit 99 needs 1 slot; 250 would need 2 full slots plus 1 for the
        // remaining 52, so 3.
        NeedSlotCount = NoticAmount / ItemDef.Value.Amount + (NoticAmount % ItemDef.Value.Amount > 0 ? 1 : 0);

        // Compared with free inventory slots up to InvenMaxSize.
        if (EmptySlotCount_Inven() < NeedSlotCount)
        {
            return false;
        }

        return true;
    }

    // 창고에 아이템 넣을 수 있는지?
    public bool IsEmptySlotWarehouse(SItemDEF? ItemDef, uint ItemCount)
    {
        // A missing definition or a count of 0 is refused before any search.
        if (false == ItemDef.HasValue)
            return false;

        if (0 == ItemCount)
        {
            return false;
        }

        int Sub = 0;
        int NoticAmount = (int)ItemCount;
        int NeedSlotCount = 0;

        // 스텍되는 아이템인지 확인
        if (ItemDef.HasValue)
        {
            // Only stackable definitions, with a limit above 1, try to top up existing warehouse
            // entries; others go straight to the slot arithmetic.
            if (ItemDef.Value.Amount > 1)
            {
                // 중첩이 되는 아이템 이면...
                foreach (CItem Item in this.m_WarehouseItem.Values)
                {
                    if (null == Item)
                        continue;

                    if (Item.m_ItemDefID == ItemDef.Value.Id)
                    {
                        // Same overflow arithmetic as IsEmptySlotPos: the entry's count plus the
                        // remainder minus the stack limit, where zero or less means it all fits.
                        Sub = (int)(Item.GetItemCount() + NoticAmount) - ItemDef.Value.Amount;
                        if (Sub <= 0)
                        {
                            return true;
                        }
                        else
                        {
                            NoticAmount = Sub;
                        }
                    }
                }
            }
        }

        if (0 == NoticAmount)
        {
            return false;
        }

        // A warehouse already holding WarehouseMaxSize entries refuses any new entry before the
        // slot arithmetic runs.
        if (WarehouseMaxSize <= this.m_WarehouseItem.Count)
        {
            return false;
        }

        // Example: 5 of 20 entries used and 250 left over with limit 99 need 3 new entries; 5 + 3
        // is within 20, so the answer is true.
        NeedSlotCount = NoticAmount / ItemDef.Value.Amount + (NoticAmount % ItemDef.Value.Amount > 0 ? 1 : 0);
        if (this.m_WarehouseItem.Count + NeedSlotCount > WarehouseMaxSize)
        {
            return false;
        }

        return true;
    }

    // 아이템이 인벤토리에 있는 아이템인가
    public bool IsItem_InInventory(CItem Item)
    {
        // True only for an item with a definition whose own m_SlotPos lies from SLOT_INVEN_POS up
        // to SLOT_TOTAL_INVEN; equipment and pet positions answer false.
        if (null == Item) { return false; }
        if (false == Item.ItemDef.HasValue) { return false; }

        if ((ushort)EITEM_SLOT_POS.SLOT_INVEN_POS <= Item.m_SlotPos && 
            (ushort)EITEM_SLOT_POS.SLOT_TOTAL_INVEN > Item.m_SlotPos)
        {
            return true;
        }

        return false;
    }

    // 거래소에 등록할 수 있는 아이템인지 체크
    public bool IsCheckWarehouseItem(SItemDEF? ItemDef, CItem Item)
    {
        // Refuses a missing definition or item, and definitions whose span type is
        // SPAN_TYPE_COUNT; every other item with a definition passes. The item's own state is not
        // read.
        if (false == ItemDef.HasValue) { return false; }
        if (null == Item) { return false; }

        // 중복이 되지 않는 아이템..
        if (EITEM_SPAN_TYPE.SPAN_TYPE_COUNT == (EITEM_SPAN_TYPE)ItemDef.Value.SpanType)
        {
            return false;
        }

        return true;
    }

    /////////////////////////////////////////////////////////////////////////////////
    public void UIReset(bool bUpdateViewModel = false, bool bWingAsync = true)
    {
        // 착용/인벤토리 윈도우 중놈 활성화 되있는거 받아옴
        CEquipmentWindow Equip = Global.WindowMgr.GetActiveWindow<CEquipmentWindow>(EWINDOW_ID.EquipmentWindow);
        // Each window is fetched from the window manager and redrawn only when it exists and
        // reports itself active, so closed windows are left alone.
        if (null != Equip)
        {
            if (Equip.IsActive() == true)
            {
                Equip.UIReset();
            }
        }

        // 인벤토리 윈도우 중놈 활성화 되있는거 받아옴
        CInventoryWindow Inven = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);
        if (null != Inven)
        {
            if (Inven.IsActive() == true)
            {
                Inven.UIReset();
            }
        }

        //창고 윈도우
        CWarehouseWindow Warehouse = Global.WindowMgr.GetActiveWindow<CWarehouseWindow>(EWINDOW_ID.EWID_WAREHOUSE);
        if (null != Warehouse)
        {
            if (Warehouse.IsActive() == true)
            {
                Warehouse.UIReset();
            }
        }

        //펫창
        CPetWindow Pet = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PET_INVENTORY);
        if (null != Pet)
        {
            if (Pet.IsActive() == true)
            {
                // The pet window refreshes its list rather than doing a full reset.
                Pet.UpdatePetList();
            }
        }

        //주인공 ui
        CHeroMenuWindow MenuWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
        // The hero menu is the only window that receives the caller's two flags, and it also
        // refreshes its item display.
        if (MenuWindow != null && MenuWindow.IsActive() == true)
        {
            MenuWindow.UIReset(bUpdateViewModel, bWingAsync);
            MenuWindow.UpdateItem();
        }

        // the bottom bar's potion slots count the bag again (every item gain, use and loss redraws through here)
        Global.SlotMgr.UpdateSkillUI();
        
        // CheckUpgradeNew runs last with false, after every window and the skill slots have been
        // redrawn.
        Global.TerritoryMgr.CheckUpgradeNew(false);
    }

    /// <summary> 아이템 사용 제한때문에 UI를 갱신해줘야 할때 사용한다 </summary>
    public void UpdateUIAccordingToRestric()
    {
        // 인벤토리 윈도우를 가져온다
        CInventoryWindow InventoryWindow = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.EWID_INVENTORY);

        // 인벤토리 윈도우가 열려있다며
        if (InventoryWindow != null && InventoryWindow.IsActive() == true)
        {
            // Only the inventory window rechecks its limit state, and only while it exists and is
            // active.
            InventoryWindow.CheckStateLimit();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////
    //모델장착
    public void EquipItem(CBaseObject BaseObject, byte Enhance, SItemDEF? ItemDef, bool bAsync, bool bVisible, bool ItemRemove, bool AddLoadModelCnt)
    {
        // Attaches the model for a definition to any object, not only the hero: the limit table's
        // Equip value picks the slot, and a missing limit row logs a warning and returns before
        // anything is attached.
        if (null == BaseObject)
            return;

        SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
        if (false == Limit.HasValue)
        {
            Debug.LogWarning("Limit == null LimitId:" + ItemDef.Value.LimitId);
            return;
        }

        EITEM_EQUIP Type = (EITEM_EQUIP)Limit.Value.Equip;

        // Whether the base body part stays shown under this model is looked up per model id and
        // the object's gender.
        bool Active = IGlobal.DataMgr.GetModelBasePartsActive((uint)ItemDef.Value.ModelId, (ECHARACTER_GENDER)BaseObject.ObjectInfo.m_Gender);
        // With AddLoadModelCnt the object's pending-load counter is raised, and a part that asked
        // to be visible is forced hidden when the counter is already nonzero.
        if (true == AddLoadModelCnt)
        {
            if (true == bVisible)
            {
                if (0 != BaseObject.Unit.LoadModelCnt)
                {
                    bVisible = false;
                }
            }

            // 스킨
            if (BaseObject.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.CHARACTER_OPTION_OFF_ONLY_COSTUME_HAIR) == true)
            {
                // With the costume-hair-off option set, a part that maps to hair through
                // GetCharParts does not raise the counter; every other part does.
                if (GetCharParts(Type) != ECHAR_PARTS.hair)
                {
                    BaseObject.Unit.LoadModelCnt = (ushort)(BaseObject.Unit.LoadModelCnt + 1);
                }
            }
            else
            {
                BaseObject.Unit.LoadModelCnt = (ushort)(BaseObject.Unit.LoadModelCnt + 1);
            }
        }

        // The slot, base-part flag, load mode, visibility, enhance level and definition all go to
        // the object; ItemRemove decides whether the current part is replaced.
        BaseObject.ItemEquip(Type, Active, bAsync, bVisible, Enhance, ItemDef, ItemRemove);
    }

    //모델해제
    public void UnEquipItem(CBaseObject BaseObject, SItemDEF? ItemDef, bool Async, bool CheckCostume = true)
    {
        // The slot is found from the limit table as in EquipItem; with no limit row nothing is
        // removed.
        if (null == BaseObject)
            return;

        SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(ItemDef.Value.LimitId);
        if (false == Limit.HasValue)
        {
            return;
        }

        EITEM_EQUIP Type = (EITEM_EQUIP)Limit.Value.Equip;
        BaseObject.ItemRemoveEquip(Type, true, CheckCostume);

        // 애니메이션 바꼈으면 여기선 바꾸지 마시길
        if (BaseObject.Unit != null && BaseObject.Unit.m_AniContorl != null && BaseObject.Unit.m_AniContorl.IsIdle(true) == true)
        {
            // The idle clip is restarted as a loop only while IsIdle(true) holds.
            BaseObject.Unit.m_AniContorl.CrossFade(BaseObject.Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        }
    }

    public void SetEnhanceItemEffect(CBaseObject BaseObject, EITEM_EQUIP Type, ushort Enhance, SItemDEF? Def)
    {
        // Does nothing for a null object or definition, for NPCs and monsters, or for a slot with
        // no equip info.
        if (null == BaseObject) return;
        if (false == Def.HasValue) return;

        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC) return;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) return;

        if (null == BaseObject.EquipItemInfo[Type])
        {
            return;
        }

        // Level 0 goes to SetEnchantZero and returns before the stored level or any effect is
        // touched.
        if (Enhance == 0)
        {
            BaseObject.EquipItemInfo.SetEnchantZero(Type);
            return;
        }

        // The level is stored before the equipment object check, so it is recorded even when no
        // model object exists yet.
        BaseObject.EquipItemInfo[Type].Enhance = (byte)Enhance;

        GameObject EquipmentGameObject = BaseObject.GetEquipmentGameObject(Type);
        if (null == EquipmentGameObject) return;

        // The enhance table row for this level carries three effect ids. Weapons and weapon
        // costumes pick Weapon1, Weapon2 or Weapon3 by sword, staff or bow subtype, and any other
        // weapon subtype returns with no effect.
        SItemEnhanceEffect? Enh = IGlobal.DataMgr.GetItemEnhanceEffect(Enhance);
        if (false == Enh.HasValue) return;
        // Stays 0 for types other than weapon and weapon costume, which skips the effect block
        // below.
        uint EffectId = 0;
        if (Def.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_WEAPON)
        {
            switch (Def.Value.SubType)
            {
                case (int)EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_SWORD: EffectId = Enh.Value.Weapon1; break;
                case (int)EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_STAFF: EffectId = Enh.Value.Weapon2; break;
                case (int)EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_BOW: EffectId = Enh.Value.Weapon3; break;
                default: return;
            }
        }
        else if (Def.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_WEAPON_COSTUME)
        {
            switch (Def.Value.SubType)
            {
                case (int)EITEM_SUBTYPE.ITEM_SUBTYPE_COSTUME_WEAPON_SWORD: EffectId = Enh.Value.Weapon1; break;
                case (int)EITEM_SUBTYPE.ITEM_SUBTYPE_COSTUME_WEAPON_STAFF: EffectId = Enh.Value.Weapon2; break;
                case (int)EITEM_SUBTYPE.ITEM_SUBTYPE_COSTUME_WEAPON_BOW: EffectId = Enh.Value.Weapon3; break;
                default: return;
            }
        }

        // 강화 이펙트
        if (EffectId != 0)
        {
            // The slot's current effect is ended before a new one is requested.
            if (null != BaseObject.EquipItemInfo[Type].EnhanceEff)
            {
                BaseObject.EquipItemInfo[Type].EnhanceEff.EffectEnd();
                BaseObject.EquipItemInfo[Type].EnhanceEff = null;
            }

            // Creation completes in a callback, so the object, its unit and the slot's equip info
            // are checked again inside it, and any effect stored in the slot meanwhile is ended
            // before this one takes its place.
            Global.EffectMgr.CreateEffect(EffectId, delegate (CEffect eff)
            {
                if (null == eff)
                    return;

                if (null != EquipmentGameObject && null != BaseObject && null != BaseObject.Unit)
                {
                    Transform Parent = null;
                    // Anchors to a child named Weapon_Dummy when the model has one, otherwise to
                    // the equipment object's own transform.
                    Parent = EquipmentGameObject.transform.Find("Weapon_Dummy");
                    if (null == Parent)
                    {
                        Parent = EquipmentGameObject.transform;
                    }

                    if (null != BaseObject.EquipItemInfo && null != BaseObject.EquipItemInfo[Type])
                    {
                        // 강화 이펙트
                        if (null != BaseObject.EquipItemInfo[Type].EnhanceEff)
                        {
                            BaseObject.EquipItemInfo[Type].EnhanceEff.EffectEnd();
                            BaseObject.EquipItemInfo[Type].EnhanceEff = null;
                        }

                        // After parenting, local position, rotation and scale are reset so the
                        // effect sits on the anchor at unit scale, and its layer and its
                        // children's layers are copied from the anchor so the same cameras render
                        // it.
                        eff.transform.position    = Parent.position;
                        eff.transform.parent      = Parent;
                        eff.transform.localScale  = Vector3.one;
                        eff.transform.localPosition = Vector3.zero;
                        eff.transform.localRotation = Quaternion.identity;

                        eff.gameObject.layer = Parent.gameObject.layer;
                        GlobalUtill.SetChildLayer(eff.transform, Parent.gameObject.layer);

                        BaseObject.EquipItemInfo[Type].EnhanceEff = eff;
                        eff.Play();
                    }
                    else
                    {
                        // When the slot's equip info is gone, the created effect is ended so it is
                        // not left without an owner.
                        Debug.LogWarning("SetEnhanceItemEffect Unit==null or Unit.gameObject.activeSelf==false"); 
                        eff.EffectEnd();
                    }
                }
                else
                {
                    // The same happens when the equipment object, the owner or its unit is gone.
                    eff.EffectEnd();
                }
            });
        }
    }

    /// <summary>
    /// Client-side gate run before a use or equip request. It returns false under the item network
    /// lock, for a null or definitionless item, for a locked item, while the hero's item use is
    /// stopped, and while the group cooldown runs; the last two show a notice.
    /// </summary>
    public bool TryItemUse(CItem Item, EITEM_EQUIP EquipPos, ushort Amount = 0)
    {
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == true)
            return false;

        if (null == Item) return false;
        if (false == Item.ItemDef.HasValue) return false;

        if (Item.IsLock() == true)
            return false;

        if (Global.HERO.ObjectState.IsItemStop == true)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_WARNING_ITEM_DONT_USEITEM)));
            return false;
        }

        if (true == IsItemGroupCoolTime(Item.ItemDef.Value.GroupId))
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_WARNING_ITEM_DONT_USEITEM_COOLING)));
            return false;
        }

        // Limit checks apply only when the item has a limit row: a nonzero Class must equal the
        // hero's class, and nonzero MinLev and MaxLev bound the level inclusively. Example: MinLev
        // 30 and MaxLev 40 allow levels 30 through 40.
        if (Item.ItemLimit.HasValue ==  true)
        {
            // 조건 체크
            if (Item.ItemLimit.Value.Class > 0)
            {
                if (Item.ItemLimit.Value.Class != Global.HERO.ObjectInfo.m_Class)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_WARNING_ITEM_EQUIP)));  // #번 아이템을 착용하여 주세요
                    return false;
                }
            }

            if (Item.ItemLimit.Value.MinLev > 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev < Item.ItemLimit.Value.MinLev)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_USE_ITEM_BY_LEVEL)));  // 사용 할 수 있는 레벨이 아닙니다
                    return false;
                }
            }

            if (Item.ItemLimit.Value.MaxLev > 0)
            {
                if (Global.HERO.ObjectInfo.m_Lev > Item.ItemLimit.Value.MaxLev)
                {
                    // The max-level notice is interface text 699 formatted with the item's name
                    // and MaxLev.
                    Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(699u), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId), Item.ItemLimit.Value.MaxLev));
                    return false;
                }
            }

            // With a real equipment position, the limit's Equip slot must equal it; ItemUse passes
            // EQUIP_SLOT_END to skip this test.
            if (EquipPos < EITEM_EQUIP.EQUIP_SLOT_END)
            {
                if (Item.ItemLimit.Value.Equip != (int)EquipPos)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_WARNING_ITEM_EQUIP)));
                    return false;
                }
            }
        }

        // Amount here is a number of free inventory slots required, not an item count; with the
        // default 0 no space test is made.
        if (0 < Amount)
        {
            if (EmptySlotCount_Inven() < Amount)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
                return false;
            }
        }

        // Battle skill books are refused inside a dungeon with interface text 738.
        if (Item.ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_SKILLBOOK)
        {
            if (Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.ITEM_SUBTYPE_SKILLBOOK_BATTLE)
            {
                if (Global.InDungeonMgr.IsInDun == true)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)738));
                    return false;
                }
            }
        }

        if (Item.ItemDef.Value.Type == (int)EITEM_TYPE.ITEM_TYPE_POTION)
        {
            if (Item.ItemDef.Value.SubType == (int)EITEM_SUBTYPE.ITEM_SUBTYPE_TIME_CHARACTER)
            {
                // Character-change potions are refused in a dungeon whose attribute has the
                // NOT_USE_CHARACTER_CHANGE_ITEM bit set.
                if (Global.InDungeonMgr.IsInDun == true)
                {
                    SIndunDEF? IndunDef = IGlobal.DataMgr.GetIndunDef(Global.InDungeonMgr.InDunFieldId);
                    if (IndunDef.HasValue == true)
                    {
                        // 던전내에서 수치값이 적대적인 몬스터 아이템을 사용할 수 없게 막기
                        uint FAttrib = (uint)EINDUN_ATTRIB.INDUN_ATTRIB_NOT_USE_CHARACTER_CHANGE_ITEM;
                        // Bit test: every bit of FAttrib must be present in the dungeon's Attrib.
                        if ((IndunDef.Value.Attrib & FAttrib) == FAttrib)
                        {
                            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_USE_ITEM_IN_DUN)));
                            return false;
                        }
                    }
                }

               // Also refused anywhere when IsCharacterMonster accepts the definition's Value,
               // with interface text 797.
               if (Global.ObjectMgr.IsCharacterMonster((ushort)(Item.ItemDef.Value.Value)) == true)
                {
                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText((uint)797));
                    return false;
                }
            }
        }

        return true;
    }

    // 아이템 박스 일경우 사용시 확인
    public ushort TryItemBoxUseCount(CItem Item)
    {
        // Counts distinct reward groups among the box's entries of Type 0; ItemUse compares the
        // result with free inventory slots before opening.
        if (false == Item.ItemDef.HasValue) return 0;
        
        List<SItemBox> BoxDef = IGlobal.DataMgr.GetItemBox(Item.ItemDef.Value.Id);
        // No box data gives 0.
        if (null == BoxDef) return 0;

        int GroupId = -1;
        ushort ItemCount = 0;

        for (int i = 0; i < BoxDef.Count; ++i)
        {
            SItemBox Def = BoxDef[i];
            if (0 != Def.Type)
                continue;

            // A group counts whenever its id differs from the previous counted entry's, and
            // GroupId starts at −1 so the first entry always counts. Equal ids therefore count
            // once only when adjacent. Example: groups 1, 1, 2, 1 count 3.
            if (Def.GroupId != GroupId)
            {
                GroupId = Def.GroupId;
                ItemCount++;
            }
        }

        return ItemCount;
    }

    // 아이템 사용
    public bool ItemUse(ushort SlotPos, ushort Count = 1, bool bNotic = true)
    {
        // Uses the item in a slot: TryItemUse runs with no equip position, then the item type
        // picks a path. Each path either sends a request or refuses with a notice; a true result
        // means a request path was taken, not that the server accepted it.
        CItem Item = FindItem(SlotPos);
        if (null == Item) return false;

        if (false == TryItemUse(Item, EITEM_EQUIP.EQUIP_SLOT_END))
            return false;
        
        // Default notice text from interface text 427; the equip paths replace it.
        string ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(427), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
        
        bool Result = false;
        switch ((EITEM_TYPE)Item.ItemDef.Value.Type)
        {
            // 장비
            case EITEM_TYPE.ITEM_TYPE_EQUIP:
            case EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME:    
            case EITEM_TYPE.ITEM_TYPE_WEAPON:
            case EITEM_TYPE.ITEM_TYPE_WEAPON_COSTUME:
                {
                    // Equipment is handled only when its limit names a real equipment slot;
                    // otherwise Result stays false.
                    if ((int)Item.ItemLimit.Value.Equip < (int)EITEM_EQUIP.EQUIP_SLOT_END)
                    {
                        Result = UseEquip(Item);
                        // UseEquip only sends a request, so m_SlotPos is still the item's old
                        // position: below EQUIP_SLOT_END means it was worn and text 439 is used,
                        // otherwise 426.
                        if ((int)Item.m_SlotPos < (int)EITEM_EQUIP.EQUIP_SLOT_END)
                        {
                            ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(439), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                        }
                        else
                        {
                            ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(426), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                        }

                        // The notice shows only when the request path was taken and bNotic is set.
                        if (ItemName != null && Result == true && bNotic == true)
                        {
                            Global.NoticeMgr.AddPopUpNotice(ItemName);
                        }
                    }
                }
                break;
            // Pet 넣기
            case EITEM_TYPE.ITEM_TYPE_PET:
                {
                    if (Global.HERO == null)
                        break;

                    // Pets cannot be placed while the hero is in the living-contents state; the
                    // notice is interface text 1195.
                    if(Global.HERO.ObjectState.IsLivingContents)
                    {
                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1195));
                        break;
                    }

                    if ((int)Item.ItemLimit.Value.Equip < (int)EITEM_EQUIP.EQUIP_SLOT_END)
                    {
                        Result = UseEquip(Item);
                        if ((int)Item.m_SlotPos < (int)EITEM_EQUIP.EQUIP_SLOT_END)
                        {
                            ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(439), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                        }
                        else
                        {
                            ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(426), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                        }

                        if (ItemName != null && Result == true && bNotic == true)
                        {
                            Global.NoticeMgr.AddPopUpNotice(ItemName);
                        }
                    }
                }
                break;
            // Pet costumes take the same equip path as pets, without the living-contents check.
            case EITEM_TYPE.ITEM_TYPE_PET_COSTUME:
                {
                    if (Global.HERO == null)
                        break;

                    if ((int)Item.ItemLimit.Value.Equip < (int)EITEM_EQUIP.EQUIP_SLOT_END)
                    {
                        Result = UseEquip(Item);
                        if ((int)Item.m_SlotPos < (int)EITEM_EQUIP.EQUIP_SLOT_END)
                        {
                            ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(439), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                        }
                        else
                        {
                            ItemName = string.Format(IGlobal.DataMgr.GetInterFaceText(426), IGlobal.DataMgr.GetNameText(Item.ItemDef.Value.NameId));
                        }

                        if (ItemName != null && Result == true && bNotic == true)
                        {
                            Global.NoticeMgr.AddPopUpNotice(ItemName);
                        }
                    }
                }
                break;
            // Special items worn in a slot of their own: the living-contents tool (its limit names
            // EQUIP_SLOT_LIVING_CONTENTS) and the VIP item (EQUIP_SLOT_VIP).
            case EITEM_TYPE.ITEM_TYPE_SPECIAL:
                {
                    // HasValue is tested before the limit is read. The living-contents slot is
                    // accepted even though it is not below EQUIP_SLOT_END, and no success notice
                    // is shown on this path.
                    if (Item.ItemLimit.HasValue && (Item.ItemLimit.Value.Equip < (int)EITEM_EQUIP.EQUIP_SLOT_END || Item.ItemLimit.Value.Equip == (int)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS))
                        Result = UseEquip(Item);
                }
                break;
            // 소비품
            case EITEM_TYPE.ITEM_TYPE_POTION:
                {
                    // Recovery potions are refused with interface text 235 when both HP and MP are
                    // at their maximum; otherwise one use is requested.
                    if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_RECOVERY)
                    {
                        if (Global.HERO != null)
                        {
                            CObjectStatus Status = Global.HERO.ObjectStatus;
                            if (Status != null)
                            {
                                if (Status.m_HP >= Status.m_MaxHP && Status.m_MP >= Status.m_MaxMP)
                                {
                                    Result = false;
                                    if (bNotic == true)
                                    {
                                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(235));
                                    }
                                }
                                else
                                {
                                    Result = UseItem(Item, 1);
                                }
                            }
                        }
                    }
                    else if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TRANSFORM)
                    {
                        // Transform potions are refused with interface text 289 while the hero is
                        // already transformed.
                        if (Global.HERO != null)
                        {
                            if (Global.HERO.ObjectState.IsTransform == true)
                            {
                                Result = false;
                                if (bNotic == true)
                                {
                                    Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(289));
                                }
                            }
                            else
                            {
                                Result = UseItem(Item, 1);
                            }
                        }
                    }
                    else if (Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_AUTOSKILL || Item.ItemDef.Value.SubType == (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_AUTOATTACK)
                    {
                        // Auto-skill and auto-attack potions are the only potions that pass the
                        // caller's Count; every other potion requests one use.
                        Result = UseItem(Item, Count);
                    }
                    else
                    {
                        Result = UseItem(Item, 1);
                    }
                }
                break;
            case EITEM_TYPE.ITEM_TYPE_QICKUSE:
                {
                    // A box needs one free inventory slot per reward group. This refusal returns
                    // false directly rather than through Result.
                    if (Global.ItemMgr.TryItemBoxUseCount(Item) > Global.ItemMgr.EmptySlotCount_Inven())
                    {
                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
                        return false;
                    }

                    Result = UseBoxItem(Item, Count);
                }
                break;
        }

        return Result;
    }

    // 아이템 사용
    private bool UseItem(CItem Item, ushort Count)
    {
        // Only items in the inventory range are sent. Outside that range, or under the item
        // network lock, nothing is sent but true is still returned.
        if (Item.m_SlotPos >= (int)EITEM_SLOT_POS.SLOT_INVEN_POS && Item.m_SlotPos < (int)EITEM_SLOT_POS.SLOT_TOTAL_INVEN)
        {
            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
            {
                // The item is locked before the request, so TryItemUse and ItemRemove refuse it
                // until SetLock or SetLockItem clears the lock.
                Item.SetLock(true);
                Global.NetworkMgr.ReqUseItem(Item.m_SlotPos, Count);
            }
        }
        return true;
    }

    /// <summary>
    /// Same request as UseItem with a count of 0.
    /// </summary>
    private bool TryNetItemUse(CItem Item)
    {
        if (Item.m_SlotPos >= (int)EITEM_SLOT_POS.SLOT_INVEN_POS && Item.m_SlotPos < (int)EITEM_SLOT_POS.SLOT_TOTAL_INVEN)
        {
            if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
            {
                Item.SetLock(true);
                Global.NetworkMgr.ReqUseItem(Item.m_SlotPos, 0);
            }
        }

        return true;
    }

    // 박스 ItemLimit, Value
    // 아이템 박스 사용 (아이템 만들어 오픈해줘야 함)
    public bool UseBoxItem(CItem Item, ushort Amount)
    {
        // Refuses anything that is not a quick-use type; otherwise it behaves like UseItem but
        // sends ReqUseBoxItem with the caller's Amount.
        if (Item.ItemDef.Value.Type != (int)EITEM_TYPE.ITEM_TYPE_QICKUSE)
            return false;

        if (Item.m_SlotPos >= (int)EITEM_SLOT_POS.SLOT_INVEN_POS && Item.m_SlotPos < (int)EITEM_SLOT_POS.SLOT_TOTAL_INVEN)
        {
			if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
			{
				Item.SetLock(true);
                Global.NetworkMgr.ReqUseBoxItem(Item.m_SlotPos, Amount);
            }
        }

        return true;
    }

    /////////////////////////////////////////////////////////////////////////////////

    // 아이템을 착용시킴
    public bool UseEquip(CItem Item)
    {
        // Runs the gate again, this time with the item's own equip slot, so every TryItemUse
        // refusal also applies to a direct call.
        if (false == TryItemUse(Item, (EITEM_EQUIP)Item.ItemLimit.Value.Equip))
            return false;

        // 착용안하고 있는 녀석이면?
        if (Item.m_SlotPos < (int)EITEM_EQUIP.EQUIP_SLOT_END)
        {
            // The item sits in an equipment slot, so taking it off needs a free destination: the
            // pet range for an item in EQUIP_SLOT_PET, the inventory otherwise.
            ushort EmptySlot = 0;

            bool Result = false;
            if (Item.m_SlotPos == (int)EITEM_EQUIP.EQUIP_SLOT_PET)
            {
                Result = EmptySlot_Pet(out EmptySlot);
            }
            else
            {
                Result = EmptySlot_Inven(out EmptySlot);
            }

            // With no free destination a notice shows and nothing is locked or sent.
            if (false == Result)
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
                // 자리가 없다
                return false;
            }

			if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
			{
				// Requests a move from the worn slot into the free slot.
				Global.NetworkMgr.ReqEquipItem(Item.m_SlotPos, EmptySlot);
			}
        }
        else    // 착용한 녀석이면?
        {
            // The item is outside the equipment range, so it goes into the slot its limit names;
            // whatever is worn there is locked too, since the request moves it.
            CItem EquipItem = FindItem(Item.ItemLimit.Value.Equip);
            if(null != EquipItem)
            {
                EquipItem.SetLock(true);
            }

			if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM) == false)
			{
				// Source is the equipment slot and destination the item's own slot, the reverse
				// order from the unequip request.
				Global.NetworkMgr.ReqEquipItem(Item.ItemLimit.Value.Equip, Item.m_SlotPos);
			}
        }

        // The lock is set whether or not a request went out above.
        Item.SetLock(true);
        return true;
    }

    // 아이템 드랍
    public bool ItemRemove(ushort SlotPos)
    {
        // A slot with no item returns false without contacting the network.
        CItem Item = FindItem(SlotPos);
        if (null == Item) return false;

        return ItemRemove(Item);
    }

    public bool ItemRemove(CItem Item)
    {
        // Calls IsNetLock without a lock kind, where the use paths pass ENET_LOCK.ITEM.
        if (Global.NetworkMgr.IsNetLock())
            return false;

        if (null == Item)
            return false;

        if (Item.IsLock() == true)
            return false;

        // Locks the item and asks for its removal; the slot array is not changed here.
        Item.SetLock(true);
        Global.NetworkMgr.ReqRemoveItem(Item.m_SlotPos);
        return true;
    }

    // 바닥 아이템
    public void ClearDropItem()
    {
        // Ends each stored drop's effect and then empties the dictionary. An entry can hold a null
        // effect when creation failed, hence the null check.
        Dictionary<uint, SDropItem?>.Enumerator Enumerator1 = this.m_DropItem.GetEnumerator();
        while (Enumerator1.MoveNext() == true)
        {
            CEffect Effect = Enumerator1.Current.Value.Value.ItemObject;
            if (null != Effect)
                Effect.EffectEnd();
        }

        m_DropItem.Clear();
    }

    /////////////////////////////////////////////////////////////////////////////////
    // 습득할 아이템의 형태에 따라 다르게 결정
    public uint SelectDropObjectId(EPROPERTY_TYPE Type, ushort ItemId)
    {
        // Maps an item, point or booty id to the ground object shown for it through the matching
        // definition's DropObjId. Unknown ids and other property types give 0, which AddDropItem
        // takes as showing nothing.
        uint ObjectId = 0;
        switch (Type)
        {
            case EPROPERTY_TYPE.ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(ItemId);
                    if (false == Def.HasValue)
                        return ObjectId;

                    ObjectId = Def.Value.DropObjId;
                }
                break;
            case EPROPERTY_TYPE.POINT:
                {
                    SPointDEF? Def = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)ItemId);
                    if (false == Def.HasValue)
                        return ObjectId;

                    ObjectId = Def.Value.DropObjId;
                }
                break;
            case EPROPERTY_TYPE.BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(ItemId);
                    if (false == Def.HasValue)
                        return ObjectId;

                    ObjectId = Def.Value.DropObjId;
                }
                break;
        }

        return ObjectId;
    }

    public void AddDropItem(CMonster Monster, uint Id, ushort Type, ushort ItemId, int Amount, Vector3 Pos, uint LifeTime)
    {
        // Defaults when no monster is given: the drop lands on Pos itself from height 1.
        float Height = 1.0f;
        Vector3 DestPos = Pos;

        if (null != Monster)
        {
            // A random angle in radians. The offset length is taken from the vector (r, r), but y
            // is computed after x has changed, from the length of (new x, r). Example: radius 1
            // and angle 0 give (1.414, 0); angle 90 gives (0, 1).
            float radian = UnityEngine.Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;

            Vector2 n2RandomPos;
            n2RandomPos.x = n2RandomPos.y = Monster.ObjectRadius();

            n2RandomPos.x = n2RandomPos.magnitude * Mathf.Cos(radian);
            n2RandomPos.y = n2RandomPos.magnitude * Mathf.Sin(radian);

            // The offset lands on the ground plane (x and z). The start stays at Pos, so the drop
            // travels from the monster's position to DestPos.
            DestPos.x = DestPos.x + n2RandomPos.x;
            DestPos.z = DestPos.z + n2RandomPos.y;

            // The monster's height is passed on as the drop's motion height.
            Height = Monster.GetHeight();
        }
        AddDropItem(Id, Type, ItemId, Amount, Pos, DestPos, Height, LifeTime);
    }

    public void AddDropItem(uint Id, ushort Type, ushort ItemId, int Amount, Vector3 StartPos, Vector3 DestPos, float Height, uint LifeTime)
    {
        // Removes any drop already stored under this id, ending its effect, before a new one is
        // requested.
        DeleteDropItem(Id);

        uint ObjectId = SelectDropObjectId((EPROPERTY_TYPE)Type, ItemId);
        if (0 != ObjectId)
        {
            // The start point is snapped onto the navigation mesh before the effect is created
            // there.
            Navigation.CPathFinder.SnapPointToCell(ref Global.NaviMap.m_NaviMesh, ref StartPos);

            // The entry is stored only inside this creation callback, so GetDropItem returns null
            // for the id until the effect has loaded.
            Global.EffectMgr.CreateEffect(ObjectId, StartPos, delegate (CEffect eff)
            { 
                if (null != eff)
                {
                    // The lifetime goes to the effect; its end callback, DropTimeOut, removes the
                    // dictionary entry when it expires.
                    eff.m_LifeTime = LifeTime;
                    eff.Play();
                }

                // A local struct captured by the nested delegate; the dictionary keeps a copy, so
                // later changes to the stored value do not reach the delegate.
                SDropItem DropItem;
                DropItem.Id         = Id;
                DropItem.ItemObject = eff;
                DropItem.Type       = Type;
                DropItem.ItemId     = ItemId;
                DropItem.Amount     = Amount;

                if ( null != DropItem.ItemObject)
                {
                    // Faces the effect along Vector3.back and parents it under the shared DropItem
                    // root.
                    DropItem.ItemObject.transform.localRotation = Quaternion.LookRotation(Vector3.back);
                    DropItem.ItemObject.transform.parent = DropParents();
                    // The drop id is registered as the end callback's argument, and the completion
                    // callback reads it back through GetCallBackRtn.
                    DropItem.ItemObject.SetEffectEndCallBack(DropTimeOut, DropItem.Id);

                    // The drop's motion component moves it from StartPos to DestPos; the delegate
                    // passed to Init is its completion callback, and the pickup request is made
                    // inside it.
                    CDropObject MoveObject = DropItem.ItemObject.GetComponent<CDropObject>() as CDropObject;
                    MoveObject.Init(StartPos, DestPos, delegate ()
                    {
                        CEffect _Effect = MoveObject.gameObject.GetComponent<CEffect>();
                        if (null != _Effect)
                        {
                            _Effect.Play();

                            // The drop is looked up again by id, so one already removed by timeout
                            // or DeleteDropItem sends no request.
                            SDropItem? _DropItem = Global.ItemMgr.GetDropItem((uint)_Effect.GetCallBackRtn());
                            if (true == _DropItem.HasValue)
                            {
                                if (DropItem.Type == (int)EPROPERTY_TYPE.ITEM)
                                {
                                    // 인벤이 꼭차있는지 미리 검사해서
                                    ushort EmptySlot;
                                    // Item drops need room for the whole amount, on one existing
                                    // stack or in an empty slot. Otherwise a notice shows, the
                                    // collider is turned back on, and nothing is sent. Point and
                                    // booty drops skip this test.
                                    if (false == EmptySlot_Inven(_DropItem.Value.ItemId, (uint)_DropItem.Value.Amount, out EmptySlot))
                                    {
                                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
                                        MoveObject.EnableCollider(true);
                                        return;
                                    }
                                }

                                // 아니면 보낸다.
                                Global.NetworkMgr.ReqPickItem(DropItem.Id);

                                // 효과도 지워주지만 Dic 은 지우고 네트워크가 주면 지우지 않고 유지
                                Global.ItemMgr.DeleteDropItem(DropItem.Id);
                            }
                        }

                    });
                    // Moves with the caller's height, which is 1 when no monster supplied one.
                    MoveObject.Move(Height);
                }
                else
                {
                    Debug.LogWarning("eff==null");
                }

                // Stored even when the effect is null, which is why ClearDropItem and
                // DeleteDropItem check ItemObject before ending it.
                m_DropItem.Add(DropItem.Id, DropItem);

            });
        }        
    }

    public void DropTimeOut(object CallBackRtn)
    {
        // Only the dictionary entry is removed; this runs as the effect's end callback, so the
        // effect itself has already ended.
        uint ItemDropId = (uint)CallBackRtn;
        if(this.m_DropItem.ContainsKey(ItemDropId) == true)
        {
            this.m_DropItem.Remove(ItemDropId);
        }
    }

    public void DeleteDropItem(uint Id)
    {
        // Ends the effect when there is one and forgets the id; unknown ids are ignored.
        if (this.m_DropItem.ContainsKey(Id) == true)
        {
            if (this.m_DropItem[Id].Value.ItemObject != null)
                this.m_DropItem[Id].Value.ItemObject.EffectEnd();
            this.m_DropItem.Remove(Id);
        }
    }

    public SDropItem? GetDropItem(uint Id)
    {
        // Null for ids not stored, including drops whose effect has not finished loading.
        if (this.m_DropItem.ContainsKey(Id) == true)
        {
            return this.m_DropItem[Id];
        }

        return null;
    }

    private Transform DropParents()
    {
        // Created on first use and kept across scene loads with DontDestroyOnLoad; the field holds
        // it afterwards.
        if (null == this.m_DropItemParent)
        {
            GameObject DropItem = new GameObject("DropItem");
            GameObject.DontDestroyOnLoad(DropItem);
            this.m_DropItemParent = DropItem.transform;
        }

        return this.m_DropItemParent;
    }

    // 인벤토리 아이템 잠금
    public void SetLockItem(ushort SlotPos, bool bLock)
    {
        // A position at or past SLOT_TOTAL_CNT means every slot, and all stored items get the same
        // lock state. Otherwise only that slot changes, and an empty slot is ignored.
        if (SlotPos >= (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT)
        {
            for (ushort i = 0; i < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_CNT; ++i)
            {
                if(null != this.m_Items[i])
                {
                    this.m_Items[i].SetLock(bLock, true);
                }
            }
            return;
        }

        if (null != this.m_Items[SlotPos])
        {
            this.m_Items[SlotPos].SetLock(bLock, true);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////
    // 해당 아이템과 그룹된 아이템을 쿨타임 시킨다.
    public void SetItemCoolTimeGroup(ushort ItemDefID, ushort GroupId, float CoolTime)
    {
        // Group 0 and non-positive cooldowns are ignored.
        if (GroupId == 0)
            return;

        if (CoolTime <= 0)
            return;

        // An existing group gets new start and end times and keeps the ItemDefId it was created
        // with; a new group records the item that started it. Example: Time.time 100 and CoolTime
        // 5 give start 100 and end 105.
        if(this.m_GroupCoolTime.ContainsKey(GroupId) == true)
        {
            // SGroupCoolTime is a value type, so it is copied out, changed and written back;
            // changing the copy alone would leave the dictionary unchanged.
            SGroupCoolTime GroupTime = this.m_GroupCoolTime[GroupId].Value;
            GroupTime.StartCoolTime = Time.time;
            GroupTime.EndCoolTime = GroupTime.StartCoolTime + CoolTime;
            this.m_GroupCoolTime[GroupId] = GroupTime;
        }
        else
        {
            SGroupCoolTime GroupTime = new SGroupCoolTime();
            GroupTime.GroupId = GroupId;
            GroupTime.ItemDefId = ItemDefID;
            GroupTime.StartCoolTime = Time.time;
            GroupTime.EndCoolTime = GroupTime.StartCoolTime + CoolTime;
            this.m_GroupCoolTime.Add(GroupId, GroupTime); 
        }

        // Every inventory item in the group gets the cooldown, not only the one used; equipment
        // and pet slots are not touched.
        for (ushort i = (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS; i < (ushort)(EITEM_SLOT_POS.SLOT_TOTAL_INVEN); ++i)
        {
            if (null != this.m_Items[i])
            {
                if (this.m_Items[i].ItemDef.Value.GroupId == GroupId)
                {
                    this.m_Items[i].SetCoolTime( CoolTime );
                }
            }
        }

    }

    // 해당 쿨타임ID가 쿨타임인지
    public bool GetItemGroupCoolTime(ushort GroupId, out float StartCoolTime, out float EndCoolTime)
    {
        // Returns the stored times whether or not the cooldown has run out; IsItemGroupCoolTime is
        // the method that compares with the clock. Both outs are 0 when the group is unknown.
        StartCoolTime = 0;
        EndCoolTime = 0;
        if(this.m_GroupCoolTime.ContainsKey(GroupId) == true)
        {
            StartCoolTime = this.m_GroupCoolTime[GroupId].Value.StartCoolTime;
            EndCoolTime = this.m_GroupCoolTime[GroupId].Value.EndCoolTime;
            return true;
        }

        return false;
    }

    // 해당 쿨타임ID가 쿨타임인지
    public bool IsItemGroupCoolTime(ushort GroupId)
    {
        if (this.m_GroupCoolTime.ContainsKey(GroupId) == true)
        {
            // Still cooling while EndCoolTime is at or after Time.time. Example: an end of 105
            // answers true at 105 and false at 105.1.
            if(this.m_GroupCoolTime[GroupId].Value.EndCoolTime >= Time.time)
            {
                return true;
            }
        }

        return false;
    }

    /////////////////////////////////////////////////////////////////////////////////
    // 해당 아이템의 구분자가 맞는가 체크한다
    public static bool CompItemType(SItemDEF? ItemDef, EITEM_TYPE Type, EITEM_SUBTYPE SubType)
    {
        // A missing definition never matches.
        if (false == ItemDef.HasValue)
            return false;

        // ITEM_SUBTYPE_NONE works as a wildcard, so only the type is compared; any other subtype
        // requires both to match.
        if (EITEM_SUBTYPE.ITEM_SUBTYPE_NONE != SubType)
        {
            if (ItemDef.Value.Type == (ushort)Type && ItemDef.Value.SubType == (ushort)SubType)
            {
                return true;
            }
        }
        else
        {
            if (ItemDef.Value.Type == (ushort)Type)
            {
                return true;
            }
        }

        return false;
    }

    // 무기가 장착되어 있는지
    public bool IsEquipWeapon(CBaseObject BaseObject, ushort Weapon)
    {
        // NPCs and monsters never count as armed.
        if (null == BaseObject) return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC) return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) return false;

        // Weapon 0 asks for no weapon and answers true at once; a nonzero value is a set of class
        // attribute bits checked against the weapon slots.
        if (Weapon > 0)
        {
            // Walks the enum values from EQUIP_SLOT_RWEAPON through EQUIP_SLOT_LWEAPON inclusive.
            for (int i = (int)EITEM_EQUIP.EQUIP_SLOT_RWEAPON; i <= (int)EITEM_EQUIP.EQUIP_SLOT_LWEAPON; i++)
            {
                EITEM_EQUIP Type = (EITEM_EQUIP)i;
                if (null != BaseObject.EquipItemInfo[Type])
                {
                    // A value at or above ITEM_CLASS_ATTRIB_ALL accepts any weapon-type item;
                    // below it each bit accepts only its own subtype. Example: only the sword bit
                    // set with a bow in the slot answers false.
                    if (Weapon >= (int)EITEM_CLASS_ATTRIB.ITEM_CLASS_ATTRIB_ALL)
                    {
                        if (CItemManager.CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON, EITEM_SUBTYPE.ITEM_SUBTYPE_NONE) == true)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((Weapon & (int)EITEM_CLASS_ATTRIB.ITEM_CLASS_ATTRIB_SWORD) > 0 && CItemManager.CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON, EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_SWORD) == true)
                        {
                            return true;
                        }
                        else if ((Weapon & (int)EITEM_CLASS_ATTRIB.ITEM_CLASS_ATTRIB_STAFF) > 0 && CItemManager.CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON, EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_STAFF) == true)
                        {
                            return true;
                        }
                        else if ((Weapon & (int)EITEM_CLASS_ATTRIB.ITEM_CLASS_ATTRIB_BOW) > 0 && CItemManager.CompItemType(BaseObject.EquipItemInfo[Type].Def, EITEM_TYPE.ITEM_TYPE_WEAPON, EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_BOW) == true)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        return true;
    }

    // 무기가 장착되어 있는지
    public bool IsEquipWeapon(CBaseObject BaseObject)
    {
        // NPCs and monsters answer false, as does an object without equip info.
        if (null == BaseObject) return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC) return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) return false;

        if (null == BaseObject.EquipItemInfo) return false;

        // Any filled weapon slot in the range counts, whatever its item type.
        for (int i = (int)EITEM_EQUIP.EQUIP_SLOT_RWEAPON; i <= (int)EITEM_EQUIP.EQUIP_SLOT_LWEAPON; i++)
        {
            EITEM_EQUIP Type = (EITEM_EQUIP)i;
            if (null != BaseObject.EquipItemInfo[Type])
            {
                return true;
            }
        }
        return false;
    }

    // 의상 무기가 장착되어 있는지
    public bool IsEquipCostumeWeapon(CBaseObject BaseObject)
    {
        if (null == BaseObject) return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_NPC) return false;
        if (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_MONSTER) return false;

        // Same test over the costume weapon slots, from EQUIP_SLOT_COS_RWEAPON through
        // EQUIP_SLOT_COS_LWEAPON.
        for (int i = (int)EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON; i <= (int)EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON; i++)
        {
            EITEM_EQUIP Type = (EITEM_EQUIP)i;
            if (null != BaseObject.EquipItemInfo[Type])
            {
                return true;
            }
        }
        return false;
    }

    public bool IsTrySubGrade(SItemDEF? Def)
    {
        if (!Def.HasValue) return false;

        // Only unique and supremacy grades qualify, and then only weapons, equipment costumes, and
        // equipment whose subtype is not artifact.
        if (Def.Value.Grade != (int)EITEM_GRADE.ITEM_GRADE_UNIQUE && Def.Value.Grade != (int)EITEM_GRADE.ITEM_GRADE_SUPREMACY)
            return false;

        switch ((EITEM_TYPE)Def.Value.Type)
        {
            case EITEM_TYPE.ITEM_TYPE_WEAPON: return true;
            case EITEM_TYPE.ITEM_TYPE_EQUIP_COSTUME: return true;
            case EITEM_TYPE.ITEM_TYPE_EQUIP:
                if (Def.Value.SubType != (int)EITEM_SUBTYPE.ITEM_SUBTYPE_WEAPON_ARTIFACT)
                {
                    return true;
                }
                break;
        }
        return false;
    }
    public void SetSubGradeSprite(SItemDEF? Def, byte Lev, UISprite Sprite)
    {
        if (null == Sprite) return;
        if (!Def.HasValue) return;

        bool Result = true;
        // Levels 1 to 5 each select one atlas sprite and show it; any other level, including 0,
        // hides the sprite. The definition must have a value but is not otherwise read.
        switch (Lev)
        {
            case 1: IGlobal.DataMgr.SetAtlasSprite((uint)EUI_ATLAS_LIST.Atlas_Icon_EnhanceGrade_Weapon_01, Sprite); break;
            case 2: IGlobal.DataMgr.SetAtlasSprite((uint)EUI_ATLAS_LIST.Atlas_Icon_EnhanceGrade_Weapon_02, Sprite); break;
            case 3: IGlobal.DataMgr.SetAtlasSprite((uint)EUI_ATLAS_LIST.Atlas_Icon_EnhanceGrade_Weapon_03, Sprite); break;
            case 4: IGlobal.DataMgr.SetAtlasSprite((uint)EUI_ATLAS_LIST.Atlas_Icon_EnhanceGrade_Weapon_04, Sprite); break;
            case 5: IGlobal.DataMgr.SetAtlasSprite((uint)EUI_ATLAS_LIST.Atlas_Icon_EnhanceGrade_Weapon_05, Sprite); break;
            default: Result = false; break;
        }

        if ( true == Result)
        {
            // activeSelf is tested first, so SetActive is called only when the state actually
            // changes.
            if (false == Sprite.gameObject.activeSelf)
            {
                Sprite.gameObject.SetActive(true);
            }
        }
        else
        {
            if (true == Sprite.gameObject.activeSelf)
            {
                Sprite.gameObject.SetActive(false);
            }
        }
    }

    // 특화창에 표시합니까
    public bool IsTrySpecialView(SItemDEF? Def)
    {
        if (false == Def.HasValue) return false;
        // Only quick-use items with a positive definition Value are shown.
        if (Def.Value.Value <= 0) return false;

        switch ((EITEM_TYPE)Def.Value.Type)
        {
            case EITEM_TYPE.ITEM_TYPE_QICKUSE: return true;
        }
        return false;
    }

    public ECHAR_PARTS GetCharParts(EITEM_EQUIP Type)
    {
        // The regular and costume slots of one body area map to the same part; unlisted slots give
        // NONE. EquipItem uses this to recognise hair parts.
        switch (Type)
        {
            case EITEM_EQUIP.EQUIP_SLOT_HEAD:
            case EITEM_EQUIP.EQUIP_SLOT_COS_HEAD:
                return ECHAR_PARTS.hair;
            case EITEM_EQUIP.EQUIP_SLOT_BODY:
            case EITEM_EQUIP.EQUIP_SLOT_COS_BODY:
                return ECHAR_PARTS.body;
            case EITEM_EQUIP.EQUIP_SLOT_RWEAPON:
            case EITEM_EQUIP.EQUIP_SLOT_COS_RWEAPON:
                return ECHAR_PARTS.R_Weapon_Dummy;
            case EITEM_EQUIP.EQUIP_SLOT_LWEAPON:
            case EITEM_EQUIP.EQUIP_SLOT_COS_LWEAPON:
                return ECHAR_PARTS.L_Weapon_Dummy;
            case EITEM_EQUIP.EQUIP_SLOT_LEG:
            case EITEM_EQUIP.EQUIP_SLOT_COS_LEG:
                return ECHAR_PARTS.foot;
            case EITEM_EQUIP.EQUIP_SLOT_HAND:
            case EITEM_EQUIP.EQUIP_SLOT_COS_HAND:
                return ECHAR_PARTS.hand;
        }
        return ECHAR_PARTS.NONE;
    }
    /////////////////////////////////////////////////////////////////////////////////
    // 최종 능력치를 만든다
    public float Calculate_ItemAllAbility(EITEMABILITY_TYPE Type, Dictionary<EITEMABILITY_TYPE, float> ItemAbility, Dictionary<EITEMABILITY_TYPE, float> EnhancedAbility, EITEM_REFORGE_TYPE ReforgeType, Dictionary<EITEMABILITY_TYPE, float> ReforgeAbility, Dictionary<EITEMABILITY_TYPE, float> PolishingAbility, Dictionary<EITEMABILITY_TYPE, float> CraftAbility)
    {
        // Total for one ability: base, enhancement, polishing, reforge and craft parts are added,
        // and a null dictionary counts its part as 0.
        float Ability = (null != ItemAbility) ? ItemAbility[Type] : 0;
        // Enhancement scales the item's base value by the enhance table's rate and adds its flat
        // part; 0 when either dictionary is null.
        float Enh = Calculate_Ability(Type, EnhancedAbility, ItemAbility);

        // 연마컴은 인챈트 능력치의 영향을 받지 않는다.
        float Polishing = (null != PolishingAbility) ? PolishingAbility[Type] : 0;

        // 제작 능력치
        float Craft = (null != CraftAbility) ? CraftAbility[Type] : 0;

        float Reforge = 0.0f;
        // Reforge scales base plus enhancement for ITEM reforge, or the polishing values for
        // POLISHING reforge; any other type leaves it 0. Example: base 100, enhancement 20, and
        // for physical attack a reforge rate of 10 with flat 5 give 120 × 0.10 + 5 = 17, so the
        // total is 137 plus polishing and craft.
        switch (ReforgeType)
        {
            case EITEM_REFORGE_TYPE.ITEM_REFORGE_TYPE_ITEM:
                Reforge = Calculate_Ability(Type, ReforgeAbility, Ability + Enh);
                break;
            case EITEM_REFORGE_TYPE.ITEM_REFORGE_TYPE_POLISHING:
                Reforge = Calculate_Ability(Type, ReforgeAbility, PolishingAbility);
                break;
        }

        return Ability + Enh + Polishing + Reforge + Craft;
    }

    // 추가 능력치를 계산
    public float Calculate_Ability(EITEMABILITY_TYPE Type, Dictionary<EITEMABILITY_TYPE, float> AbilityBase, Dictionary<EITEMABILITY_TYPE, float> AbilityList)
    {
        // Both dictionaries are needed; otherwise the result is 0.
        if (null != AbilityBase && null != AbilityList)
        {
            float Ability = 0.0f;
            // Eight abilities have a rate entry and a flat entry: the list value times rate ÷ 100,
            // plus the flat entry; ITEMABILITY_TYPE_BEGIN uses MAXHPRATE as its rate. Example for
            // physical attack: value 200, rate 15 and flat 10 give 200 × 0.15 + 10 = 40.
            switch (Type)
            {
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN];
                    break;
            	case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE:
                    Ability = AbilityList[Type] * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSERATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE];
                    break;
                default:
                    // Other abilities have a rate only: the list value times the base entry of the
                    // same type ÷ 100, and a zero value stays 0. Example: 50 with 20 gives 10.
                    Ability = (AbilityList[Type] != 0) ? AbilityList[Type] * (AbilityBase[Type] / 100.0f) : 0;
                    break;
            }

            return Ability;
        }
        return 0;
    }

    // 추가 능력치를 계산
    public float Calculate_Ability(EITEMABILITY_TYPE Type, Dictionary<EITEMABILITY_TYPE, float> AbilityBase, float Ability)
    {
        // Same formulas with one supplied value instead of a list lookup; Calculate_ItemAllAbility
        // uses it to scale base plus enhancement.
        if (null != AbilityBase)
        {
            switch (Type)
            {
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATTRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATTRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEFRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEFRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXHPRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMPRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAXMP];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACKRATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK];
                    break;
                case EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE:
                    Ability = Ability * (AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSERATE] / 100.0f) + AbilityBase[EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE];
                    break;
                default:
                    // Rate-only case: a zero input stays 0, otherwise the input times the type's
                    // entry ÷ 100.
                    Ability = (Ability != 0) ? Ability * (AbilityBase[Type] / 100.0f) : 0;
                    break;
            }

            return Ability;
        }
        return 0;
    }

    /////////////////////////////////////////////////////////////////////////////////
    // Gearscore
    public float Calculate_ItemGearscore(CItem Item, SItemOwner? ItemOwner)
    {
        // Gear score of a live item from its final abilities; the generic attack and defence
        // values are added into both the physical and the magical parts before weighting.
        if (null == Item) return 0.0f;

        float AdditionalAttackPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK);
        float AdditionalDefendPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE);

        float PhyAttackPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT) + AdditionalAttackPower;
        float MagAttackPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT) + AdditionalAttackPower;

        float PhyDefendPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF) + AdditionalDefendPower;
        float MagDefendPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF) + AdditionalDefendPower;
        float HP = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN);

        float PVPPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGE);
        float PVPDefend = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGEBLOCK);

        float Speed = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MOVESPEED);
        
        float CriticalPower2 = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL);

        float HitPower = Item.GetItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT);

        // 캐릭터 정보..
        if (false == ItemOwner.HasValue) return 0.0f;
        // The class and level row supplies the physical and magical attack weights; a missing
        // owner or row gives 0, after the abilities have already been read.
        SCharacterLevDEF? ClassLevDef = IGlobal.DataMgr.GetCharacterClassLevDEF(ItemOwner.Value.Class, ItemOwner.Value.Level);
        if (false == ClassLevDef.HasValue) return 0.0f;

        // Weights: HP 0.8, attacks by the class factors, both defences 1.5, speed 5, PvP damage
        // times PvP block times 5, hit 2.5, critical 100. The PvP term is 0 unless both are
        // nonzero. Example: HP 1000 and defences 50 and 30 with nothing else give 800 + 80 × 1.5 =
        // 920.
        return
             HP * 0.8f
            + (PhyAttackPower * ClassLevDef.Value.PhyScoreFactor + MagAttackPower * ClassLevDef.Value.MagScoreFactor)
            + (PhyDefendPower + MagDefendPower) * 1.5f
            + Speed * 5.0f
            + PVPPower * PVPDefend * 5.0f
            + HitPower * 2.5f
            + CriticalPower2 * 100f;
    }

    /// <summary>
    /// Same formula over GetItemAllAbility_Default values instead of GetItemAllAbility.
    /// </summary>
    public float Calculate_ItemGearscore_Default(CItem Item, SItemOwner? ItemOwner)
    {
        if (null == Item) return 0.0f;

        float AdditionalAttackPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK);
        float AdditionalDefendPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE);

        float PhyAttackPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT) + AdditionalAttackPower;
        float MagAttackPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT) + AdditionalAttackPower;
        float PhyDefendPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF) + AdditionalDefendPower;
        float MagDefendPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF) + AdditionalDefendPower;
        float HP = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN);

        float PVPPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGE);
        float PVPDefend = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGEBLOCK);

        float Speed = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MOVESPEED);

        float CriticalPower2 = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL);

        float HitPower = Item.GetItemAllAbility_Default(EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT);

        // 캐릭터 정보..
        if (false == ItemOwner.HasValue) return 0.0f;
        SCharacterLevDEF? ClassLevDef = IGlobal.DataMgr.GetCharacterClassLevDEF(ItemOwner.Value.Class, ItemOwner.Value.Level);
        if (false == ClassLevDef.HasValue) return 0.0f;

        return
             HP * 0.8f
            + (PhyAttackPower * ClassLevDef.Value.PhyScoreFactor + MagAttackPower * ClassLevDef.Value.MagScoreFactor)
            + (PhyDefendPower + MagDefendPower) * 1.5f
            + Speed * 5.0f
            + PVPPower * PVPDefend * 5.0f
            + HitPower * 2.5f
            + CriticalPower2 * 100f;
    }

    public float Calculate_ItemGearscore(SItemDEF? ItemDef, SItemOwner? ItemOwner)
    {
        // Comparing a nullable with null tests HasValue.
        if (null == ItemDef) return 0.0f;

        // Gear score for a bare definition: with no enhancement, reforge, polishing or craft
        // dictionaries, every Calculate_ItemAllAbility call below reduces to the definition
        // table's own value, so the score uses only that table.
        Dictionary<EITEMABILITY_TYPE, float> Ability = IGlobal.DataMgr.GetItemAbilitybyDic(ItemDef.Value.AbilityId);
        if (null == Ability) return 0.0f;

        EITEM_REFORGE_TYPE ReforgeType = EITEM_REFORGE_TYPE.ITEM_REFORGE_TYPE_ITEM;

        float AdditionalAttackPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_ATTACK, Ability, null, ReforgeType, null, null, null);
        float AdditionalDefendPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_DEFENSE, Ability, null, ReforgeType, null, null, null);

        float PhyAttackPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYATT, Ability, null, ReforgeType, null, null, null) + AdditionalAttackPower;
        float MagAttackPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGATT, Ability, null, ReforgeType, null, null, null) + AdditionalAttackPower;
        float PhyDefendPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_PHYDEF, Ability, null, ReforgeType, null, null, null) + AdditionalDefendPower;
        float MagDefendPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MAGDEF, Ability, null, ReforgeType, null, null, null) + AdditionalDefendPower;
        float HP = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_BEGIN, Ability, null, ReforgeType, null, null, null);

        float PVPPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGE, Ability, null, ReforgeType, null, null, null);        
        float PVPDefend = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_OBJECTDAMAGEBLOCK, Ability, null, ReforgeType, null, null, null);

        float Speed = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_MOVESPEED, Ability, null, ReforgeType, null, null, null);

        float CriticalPower2 = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_CRITICAL, Ability, null, ReforgeType, null, null, null);

        float HitPower = this.Calculate_ItemAllAbility(EITEMABILITY_TYPE.ITEMABILITY_TYPE_HIT, Ability, null, ReforgeType, null, null, null);

        // 캐릭터 정보..
        if (false == ItemOwner.HasValue) return 0.0f;
        SCharacterLevDEF? ClassLevDef = IGlobal.DataMgr.GetCharacterClassLevDEF(ItemOwner.Value.Class, ItemOwner.Value.Level);
        if (false == ClassLevDef.HasValue) return 0.0f;

        return
              HP * 0.8f
            + (PhyAttackPower * ClassLevDef.Value.PhyScoreFactor + MagAttackPower * ClassLevDef.Value.MagScoreFactor)
            + (PhyDefendPower + MagDefendPower) * 1.5f
            + Speed * 5.0f
            + PVPPower * PVPDefend * 5.0f
            + HitPower * 2.5f
            + CriticalPower2 * 100f;
    }

    /////////////////////////////////////////////////////////////////////////////////
    // 날개 장착
    public void EquipWing(CBaseObject BaseObject, uint ModelId, bool bAsync, bool bVisible)
    {
        if (null == BaseObject)
            return;

        // A model file entry is required; without one nothing is attached. The model id feeds only
        // this lookup and the base-part flag and is not passed to WingEquip.
        SModelFileList? File = IGlobal.DataMgr.GetModelFileList( ModelId );
        if (false == File.HasValue)
            return;

        bool Active = false;
        Active = IGlobal.DataMgr.GetModelBasePartsActive(ModelId, (ECHARACTER_GENDER)BaseObject.ObjectInfo.m_Gender);

        BaseObject.WingEquip(Active, bAsync, bVisible);
    }

    // 날개 장착 해지
    public void UnEquipWing(CBaseObject BaseObject)
    {
        if (null == BaseObject)
            return;

        // Passes false to the wing removal.
        BaseObject.WingRemoveEquip(false);
    }


    /////////////////////////////////////////////////////////////////////////////////
    // 툴팁에 출력할 내용들

    private string SetItemGrade(EITEM_GRADE Grade)
    {
        uint NameId = 0;

        // Maps the four grades to interface text; any other grade gives an empty string, which
        // leaves an empty grade tag in the tooltip.
        switch (Grade)
        {
            case EITEM_GRADE.ITEM_GRADE_COMMON:
                NameId = (uint)EInterface.iText_Item_Grade_Common;
                break;
            case EITEM_GRADE.ITEM_GRADE_RARE:
                NameId = (uint)EInterface.iText_Item_Grade_Rare;
                break;
            case EITEM_GRADE.ITEM_GRADE_UNIQUE:
                NameId = (uint)EInterface.iText_Item_Grade_Unique;
                break;
            case EITEM_GRADE.ITEM_GRADE_SUPREMACY:
                NameId = (uint)EInterface.iText_Item_Grade_Supremacy;
                break;
            default:
                return string.Empty;
        }

        return IGlobal.DataMgr.GetInterFaceText(NameId);
    }

    public void ShowSimpleToolTip(SItemDEF? Def, bool bIcon = false, float Time = 0)
    {
        // Builds the tooltip line by line: name and a closing colour tag, type and, for types up
        // to ITEM_TYPE_EQUIP, grade, then class and level limits, then the tooltip texts.
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(IGlobal.DataMgr.GetNameText(Def.Value.NameId));
        sb.AppendFormat("[-]");
        sb.AppendLine();
        // Subtype names are interface text 120000 plus the subtype.
        sb.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Item_Type), IGlobal.DataMgr.GetInterFaceText((uint)(120000 + Def.Value.SubType)));
        if (Def.Value.Type <= (ushort)EITEM_TYPE.ITEM_TYPE_EQUIP)
            sb.AppendFormat("   [#{0}[FFFFFF]]", SetItemGrade((EITEM_GRADE)Def.Value.Grade));
        sb.AppendLine();
        

        // ItemLimit
        SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(Def.Value.LimitId);
        if (true == Limit.HasValue)
        {
            if (Limit.Value.Class != 0)
            {
                // Class names are name text 100 × class + 10000; class 2 reads name 10200.
                sb.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Item_Limit_Class), IGlobal.DataMgr.GetNameText((uint)(100 * Limit.Value.Class + 10000)));
                sb.AppendLine();
            }

            // Level limits print as "min", "~ max" or "min ~ max" depending on which bounds are
            // nonzero; nothing prints when both are 0.
            if (Limit.Value.MinLev != 0 && Limit.Value.MaxLev == 0)
            {
                sb.AppendFormat("{0} : {1}", IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Item_Limit_Level), Limit.Value.MinLev);
                sb.AppendLine();
            }
            else if (Limit.Value.MinLev == 0 && Limit.Value.MaxLev != 0)
            {
                sb.AppendFormat("{0} : ~ {1}", IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Item_Limit_Level), Limit.Value.MaxLev);
                sb.AppendLine();
            }
            else if (Limit.Value.MinLev != 0 && Limit.Value.MaxLev != 0)
            {
                sb.AppendFormat("{0} : {1} ~ {2}", IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Item_Limit_Level), Limit.Value.MinLev, Limit.Value.MaxLev);
                sb.AppendLine();
            }
        }
        
        // ToolTip
        sb.AppendFormat(IGlobal.DataMgr.GetGameText(Def.Value.ToolTipId));

        // The second tooltip text is added on its own line only when its id is nonzero.
        if (Def.Value.SubToolTipId != 0)
        {
            sb.AppendLine();
            sb.AppendFormat(IGlobal.DataMgr.GetGameText(Def.Value.SubToolTipId));
        }

        // bIcon picks the overloads that show the definition's icon, and a nonzero Time the ones
        // that take a display time.
        if (bIcon == true)
        {
            if(0 != Time)
            {
                CGameToolTip.Show(sb.ToString(), Def.Value.IconId, Time);
            }
            else
            {
                CGameToolTip.Show(sb.ToString(), Def.Value.IconId);
            }
        }
        else
        {
            if (0 != Time)
            {
                CGameToolTip.Show(sb.ToString(), Time);
            }
            else
            {
                CGameToolTip.Show(sb.ToString());
            }
        }
    }

    public void ShowToolTipDef(SItemDEF? Def, bool bCloseCollider = false, int Depth = 0)
    {
        // Builds an owner from the hero's class and level and shows through the owner overload.
        SItemOwner ItemOwner;
        ItemOwner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
        ItemOwner.Level = Global.HERO.ObjectInfo.m_Lev;

        ShowToolTipDef(Def, ItemOwner, bCloseCollider, Depth);
    }

    public void ShowToolTipDef(SItemDEF? Def, SItemOwner? ItemOwner, bool bCloseCollider = false, int Depth = 0)
    {
        // The info window is fetched dynamically, activated when inactive, given a depth only when
        // Depth is nonzero, then filled centred; with no window nothing is shown.
        CItemInfoWindow Window = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
        if (null != Window)
        {
            if (Window.IsActive() == false)
            {
                Window.SetActiveWindow(true);
            }

            if (Depth != 0)
            {
                Window.SetDepth(Depth);
            }

            Window.SetItemToolTip(Def, ItemOwner, CItemInfoWindow.EType.Center, bCloseCollider);
        }
    }

    public void ShowToolTip(CItem Item, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false, int Depth = 0)
    {
        // Same hero-owner wrapper for a live item.
        SItemOwner ItemOwner;
        ItemOwner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
        ItemOwner.Level = Global.HERO.ObjectInfo.m_Lev;

        ShowToolTip(Item, ItemOwner, Type, bCloseCollider, Depth);
    }

    public void ShowToolTip(CItem Item, SItemOwner? ItemOwner, EITEM_TOOL_TIP_TYPE Type, bool bCloseCollider = false, int Depth = 0)
    {
        // Same window handling as ShowToolTipDef, but the caller's tooltip type decides the
        // layout.
        CItemInfoWindow Window = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
        if (null != Window)
        {
            if (Window.IsActive() == false)
            {
                Window.SetActiveWindow(true);
            }

            if (Depth != 0)
            {
                Window.SetDepth(Depth);
            }

            Window.SetItemToolTip(Item, ItemOwner, Type, bCloseCollider);
        }
    }

    public void ShowToolTipView(CItem Item, CItemInfoWindow.EType Type, bool bCloseCollider = false, int Depth = 0)
    {
        // Same hero-owner wrapper for the view form.
        SItemOwner ItemOwner;
        ItemOwner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
        ItemOwner.Level = Global.HERO.ObjectInfo.m_Lev;

        ShowToolTipView(Item, ItemOwner, Type, bCloseCollider, Depth);
    }

    public void ShowToolTipView(CItem Item, SItemOwner? ItemOwner, CItemInfoWindow.EType Type, bool bCloseCollider = false, int Depth = 0)
    {
        CItemInfoWindow Window = Global.WindowMgr.GetDynamicWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
        if (null != Window)
        {
            if (Window.IsActive() == false)
            {
                Window.SetActiveWindow(true);
            }

            if (Depth != 0)
            {
                Window.SetDepth(Depth);
            }

            // Uses the view form of the item tooltip with the caller's window type.
            Window.SetItemToolTipView(Item, ItemOwner, Type, bCloseCollider);
        }
    }

    //툴팁 통합
    public void ShowSimpleToolTip(EPROPERTY_TYPE Type, ushort Id, long Amount = 0)
    {
        // Routes to the item tooltip above, the currency manager or the booty manager by property
        // type; unknown ids show nothing, and Amount is used only for points.
        switch (Type)
        {
            case EPROPERTY_TYPE.ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Id);
                    if (true == Def.HasValue)
                    {
                        Global.ItemMgr.ShowSimpleToolTip(Def);
                    }
                }
                break;

            case EPROPERTY_TYPE.POINT:
                SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Id);
                if (null != PointDef)
                {
                    CCurrencyManager.ShowToolTip((EPOINT_TYPE)Id, Amount);
                }
                break;

            case EPROPERTY_TYPE.BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(Id);
                    if (true == Def.HasValue)
                    {
                        Global.BootyMgr.ShowToolTip(Def);
                    }
                }
                break;
        }
    }

    public void HideToolTip()
    {
        // Closes the info window only when one is active.
        CItemInfoWindow Window = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.WINDOW_ITEM_INFO);
        if (null != Window)
        {
            Window.Close();
        }
    }

    //캐시 인벤토리 부족확인
    public bool CheckInvenforCashShop(ushort iCashProductID)
    {
        // The product must exist and have an item list; otherwise false, with no notice.
        if (false == IGlobal.DataMgr.GetCashProduct(iCashProductID).HasValue)
            return false;


        List<SCashProductitemList> ProductItemData = IGlobal.DataMgr.GetCashProductItemList(iCashProductID);
        if (null == ProductItemData)
            return false;

        return CheckInvenforCashShop(ProductItemData);
    }

    //캐시 인벤토리 부족확인
    public bool CheckInvenforCashShop(List<SCashProductitemList> ProductItemData)
    {
        // Each item entry adds one to the need only when EmptySlot_Inven finds neither a fitting
        // stack nor any empty slot; points and other property types are skipped.
        ushort NeedSlotCount = 0;
        for (int i = 0; i < ProductItemData.Count; i++)
        {
            if (ProductItemData[i].Type == (byte)EPROPERTY_TYPE.ITEM)
            {
                ushort EmptySlot;
                if (false == EmptySlot_Inven(ProductItemData[i].Id, ProductItemData[i].Amount, out EmptySlot))
                {
                    NeedSlotCount++;
                }
            }
        }

        // On shortage a notice shows and false is returned.
        if (NeedSlotCount > Global.ItemMgr.EmptySlotCount_Inven())
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((uint)Math.Abs((int)EResultCode.RESULT_ERROR_NOT_ENOUGH_INVENTORY)));
            return false;
        }

        return true;
    }

    /////////////////////////////////////////////////////////////////////////////////
// 네트워크 확인후

    // 아이템 획득(상자에서 나오는 획득시 사용하는 Net_GetItem과 UI 박스 컨텐츠를 활용해서 호출)
    public CMsgItemBoxDataMake Net_GetBoxItem(ITEM_INFO[] ItemInfo, POINT_INFO[] PointInfo, BOOTY_INFO[] BootyInfo, bool bShowMagBox, bool bShowNotic, bool bBoxEff)
    {
        // Applies a network result of items, points and booty to local state and collects the
        // gains into box data. The returned box data stays null when nothing was gained, which
        // also suppresses the message box.
        CMsgItemBoxDataMake ItemBoxData = null;
        int Count = 0;
        uint NameId = 0;

        bool BoxEff = false;
        SItemDEF? Def = null;
        

        if (null != ItemInfo)
        {
            for (int i = 0; i < ItemInfo.Length; i++)
            {
                short AddAmount = 0;
                // Each record carries the final state of one slot: an existing item takes the new
                // count or is deleted when the count is 0 or less, and a missing one is created.
                // AddAmount is the change. Example: 10 held and a record amount of 15 give +5.
                CItem Item = Global.ItemMgr.FindItem(ItemInfo[i].Pos);
                if (null != Item)
                {
                    Def = Item.ItemDef;
                    AddAmount = (short)(ItemInfo[i].Amount - Item.GetItemCount());
                    if (ItemInfo[i].Amount > 0)
                    {
                        Item.SetItemCount((uint)ItemInfo[i].Amount);
                    }
                    else
                    {
                        Global.ItemMgr.DeletItem(ItemInfo[i].Idx, ItemInfo[i].Pos);
                        Global.ItemMgr.HideToolTip();
                    }
                }
                else
                {
                    AddAmount = (short)ItemInfo[i].Amount;
                    Item = Global.ItemMgr.CreatItem(ItemInfo[i]);
                    // Def tracks the last touched item's definition; a failed CreatItem leaves it
                    // null.
                    Def = (null != Item) ? Item.ItemDef : null;
                }

                if (0 < AddAmount && null != Item)
                {
                    if (bShowNotic)
                    {
                        // Only the last record passes true as the notice's final flag.
                        Global.NoticeMgr.AddMsgNotice_Item(Item.ItemDef, (ushort)AddAmount, Item.m_SlotPos, (i == ItemInfo.Length - 1) ? true : false);
                    }

                    if (null == ItemBoxData)
                    {
                        ItemBoxData = new CMsgItemBoxDataMake();
                    }

                    // A gain goes into the box with the item id, amount and the item's reforge
                    // level.
                    ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, ItemInfo[i].ItemId, AddAmount, Item.GetReforgeLev());
                }
                else if (0 > AddAmount) // 차감되는 아이템일 경우..창출윈도우에 쓸수 있음..
                {
                    // 마지막 정보를 넣는다..
                    if (null != Def)
                    {
                        // For a decrease, the name and absolute amount are kept for the box
                        // message, later records overwriting earlier ones. A MAG_CREATE attribute
                        // on the item turns on the box effect when bBoxEff allows it.
                        NameId = Def.Value.NameId;
                        Count = Mathf.Abs(AddAmount);

                        SItemDEF? DefVal = Item.ItemDef;
                        if (0 != (DefVal.Value.Attrib & (int)EITEM_ATTRIB.ITEM_ATTRIB_MAG_CREATE))
                        {
                            BoxEff = bBoxEff ? true : false;
                        }
                    }
                }
            }

            // Windows are redrawn once after all item records, not per record.
            Global.ItemMgr.UIReset(false, true);
        }

        if (null != PointInfo)
        {
            for (int i = 0; i < PointInfo.Length; i++)
            {
                // Points arrive as balances: the gain is the new balance minus the current one,
                // and the balance is stored either way. Example: 1000 held and a balance of 1200
                // give +200; a balance of 900 is stored but not listed.
                long AddAmount = PointInfo[i].Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo[i].Type);
                Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo[i].Type, PointInfo[i].Balance);
                if (0 < AddAmount)
                {
                    if (null == ItemBoxData)
                    {
                        ItemBoxData = new CMsgItemBoxDataMake();
                    }

                    ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, PointInfo[i].Type, AddAmount, 0);
                }
            }        
        }

        if (null != BootyInfo)
        {
            for (int i = 0; i < BootyInfo.Length; i++)
            {
                // The booty gain comes from NoticBootyCount, read before AddBooty applies the
                // record.
                int AddAmount = Global.BootyMgr.NoticBootyCount(BootyInfo[i], bShowNotic);
                Global.BootyMgr.AddBooty(BootyInfo[i]);
                if (0 < AddAmount)
                {
                    if (null == ItemBoxData)
                    {
                        ItemBoxData = new CMsgItemBoxDataMake();
                    }

                    ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_BOOTY, BootyInfo[i].BootyId, AddAmount, 0);
                }
            }
        }

        // Nothing gained leaves ItemBoxData null: no box then.
        if (true == bShowMagBox && null != ItemBoxData)
        {
            string str = "";
            // With a consumed item remembered, the message names it and its count; otherwise the
            // plain message text is used.
            if (0 != NameId)
            {
                str = string.Format(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Mag_Item_Message), IGlobal.DataMgr.GetNameText(NameId), Count);
            }
            else
            {
                str = IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Mag_Item_Message_Nomal);
            }

            CWindow Parent = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            // With BoxEff the box opens from the effect's completion callback; otherwise at once.
            // Either way it is parented to the active hero menu window.
            if (BoxEff)
            {
                Global.WindowMgr.CreateMsgItemBoxEffect(Parent, EMsgItemBoxEffectType.NONE,
                     delegate()
                    {
                         Global.WindowMgr.CreateMsgItemBox(str, Parent, ItemBoxData.Get());
                    });
            }
            else
            {
                Global.WindowMgr.CreateMsgItemBox(str, Parent, ItemBoxData.Get());
            }
        }

        return ItemBoxData;
    }

    // 아이템 획득
    public void Net_GetItem(ITEM_INFO[] ItemInfo, POINT_INFO[] PointInfo, bool bShowNotic, bool bShowMagBox, string ShowMagBoxText)
    {
        // Get 요청은 Item, Point, Booty 모두 할 수도있고
        // 하나만 할 수도 있고
        // 둘만 할수도 있다.
        // 하지만 모두 들어오지 않는데 배열이 비워있는 것은 없다.
        // 혹시나 fake 로 비우고 항상 체크할 수도 있기에 모두 체크하다.
        if (null == ItemInfo && null == PointInfo)
            return;

        // 보내줄 아이템 목록을 만들어.. UI 박스로
        CMsgItemBoxDataMake ItemBoxData = new CMsgItemBoxDataMake();

        // 아이템 처리입니다.
        // 서버에서는 지금 아이템 정보로 주지만
        // 실제 아이템 정보는 없고 자리의 뿐이다.


        if (null != ItemInfo)
        {
            // Same slot update as Net_GetBoxItem, but decreases are not remembered and the box
            // data is created up front, so the box shows only when ItemBoxData.Get() is non-null.
            for (int i = 0; i < ItemInfo.Length; i++)
            {
                short AddAmount = 0;
                CItem Item = Global.ItemMgr.FindItem(ItemInfo[i].Pos);
                if (null != Item)
                {
                    AddAmount = (short)(ItemInfo[i].Amount - Item.GetItemCount());
                    if (ItemInfo[i].Amount > 0)
                    {
                        Item.SetItemCount((uint)ItemInfo[i].Amount);
                    }
                    else
                    {
                        Global.ItemMgr.DeletItem(ItemInfo[i].Idx, ItemInfo[i].Pos);
                        Global.ItemMgr.HideToolTip();
                    }
                }
                else
                {
                    AddAmount = (short)ItemInfo[i].Amount;
                    Item = Global.ItemMgr.CreatItem(ItemInfo[i]);
                }

                if(0 < AddAmount && null != Item)
                {
                    if (bShowNotic)
                    {
                        Global.NoticeMgr.AddMsgNotice_Item(Item.ItemDef, (ushort)AddAmount, Item.m_SlotPos, (i == ItemInfo.Length - 1) ? true : false);
                    }

                    ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, ItemInfo[i].ItemId, AddAmount, Item.GetReforgeLev());
                }
            }
            // UIReset with default flags after all records.
            Global.ItemMgr.UIReset();
        }

        if (null != PointInfo)
        {
            for(int i = 0; i < PointInfo.Length; i++)
            {
                // Points work as in Net_GetBoxItem: the gain is the new balance minus the current
                // one, and the balance is stored either way.
                long AddAmount = PointInfo[i].Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo[i].Type);
                Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo[i].Type, PointInfo[i].Balance);
                if(0 < AddAmount)
                {
                    ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, PointInfo[i].Type, AddAmount);
                }
            }        
        }

        // The message box uses the caller's text and the active hero menu window as parent.
        if(true == bShowMagBox)
        {
            CWindow Parent = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            if (null != ItemBoxData.Get())
            {
                Global.WindowMgr.CreateMsgItemBox(ShowMagBoxText, Parent, ItemBoxData.Get());
            }

        }
    }

    /// <summary>
    /// Single-record form of the array overload; it has no early return, and the notice's final
    /// flag is always true.
    /// </summary>
    public void Net_GetItem(ITEM_INFO? ItemInfo, POINT_INFO? PointInfo, bool bShowNotic, bool bShowMagBox, string ShowMagBoxText)
    {
        // Get 요청은 Item, Point, Booty 모두 할 수도있고
        // 하나만 할 수도 있고
        // 둘만 할수도 있다.
        // 하지만 모두 들어오지 않는데 배열이 비워있는 것은 없다.
        // 혹시나 fake 로 비우고 항상 체크할 수도 있기에 모두 체크하다.

        // 보내줄 아이템 목록을 만들어.. UI 박스로
        CMsgItemBoxDataMake ItemBoxData = new CMsgItemBoxDataMake();

        // 아이템 처리입니다.
        // 서버에서는 지금 아이템 정보로 주지만
        // 실제 아이템 정보는 없고 자리의 뿐이다.
        short AddAmount = 0;
        if (null != ItemInfo)
        {
            CItem Item = Global.ItemMgr.FindItem(ItemInfo.Value.Pos);
            if (null != Item)
            {
                // Change in the slot: record amount minus the current count, or the whole amount
                // for a new item.
                AddAmount = (short)(ItemInfo.Value.Amount - Item.GetItemCount());
                if (ItemInfo.Value.Amount > 0)
                {
                    Item.SetItemCount((uint)ItemInfo.Value.Amount);
                }
                else
                {
                    Global.ItemMgr.DeletItem(ItemInfo.Value.Idx, ItemInfo.Value.Pos);
                    Global.ItemMgr.HideToolTip();
                }
            }
            else
            {
                AddAmount = (short)ItemInfo.Value.Amount;
                Item = Global.ItemMgr.CreatItem(ItemInfo.Value);
            }

            if (0 < AddAmount && null != Item)
            {
                if (bShowNotic)
                {
                    Global.NoticeMgr.AddMsgNotice_Item(Item.ItemDef, (ushort)AddAmount, Item.m_SlotPos, true);
                }

                ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_ITEM, ItemInfo.Value.ItemId, AddAmount, Item.GetReforgeLev());
            }

            // Windows are redrawn after the single item record.
            Global.ItemMgr.UIReset();
        }

        if (null != PointInfo)
        {
            // Point gain is the new balance minus the current one; the balance is stored even when
            // it went down.
            long iAddAmount = PointInfo.Value.Balance - Global.HERO.Money.GetCurrency((EPOINT_TYPE)PointInfo.Value.Type);
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Value.Type, PointInfo.Value.Balance);
            if (0 < iAddAmount)
            {
                ItemBoxData.Insert(EMSGITEMBOX_TYPE.EMSGITEMBOX_TYPE_POINT, PointInfo.Value.Type, iAddAmount);
            }

        }

        if (true == bShowMagBox)
        {
            CWindow Parent = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.WINDOW_HERO_MENU);
            if (null != ItemBoxData.Get())
            {
                Global.WindowMgr.CreateMsgItemBox(ShowMagBoxText, Parent, ItemBoxData.Get());
            }

        }

    }

    /////////////////////////////////////////////////////////////////////////////////
    // 출력용으로 만들어주는 Item 의 정보
    protected StringBuilder SB = new StringBuilder();

    // 기본 능력치
    public string Str_GetItemAbility(SItemDEF? Def)
    {
        // All Str_ methods share the SB builder and clear it first, so only the returned string
        // survives the next call.
        SB.Clear();

        Dictionary<EITEMABILITY_TYPE, float> ITEM_DEF_ABILITY = IGlobal.DataMgr.GetItemAbilitybyDic(Def.Value.AbilityId);
        if (null != ITEM_DEF_ABILITY)
        {
            // Walks every ability index below ITEM_ABILITY_TYPE_MAX; a nonzero value prints with
            // that ability's format text, scaled by a factor read from interface text
            // iText_Ability_RatioView_Base plus the index.
            for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEM_ABILITY_TYPE_MAX; i++)  // 최대값
            {
                float Value = ITEM_DEF_ABILITY[(EITEMABILITY_TYPE)i];
                if(Value != 0)
                {
                    // Convert.ToSingle parses that text in the current culture and throws when it
                    // is not a number.
                    float NeedFloat = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_RatioView_Base + (uint)i));

                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Base + (uint)i), Value * NeedFloat);
                    // A newline follows each printed line unless its index is the last one.
                    if (i + 1 < (int)EITEMABILITY_TYPE.ITEM_ABILITY_TYPE_MAX)
                    {
                        SB.Append("\n");
                    }
                }
            }
        }

        return SB.ToString();
    }

    // 기본 능력치, 추가 능력치, 인챈트 능력치
    public string Str_GetItemAbility(CItem Item)
    {
        SB.Clear();

        // Per ability, the base alone is printed, or when enhancement adds something, the total,
        // then the base part and the enhancement part, each behind its own colour tag and format
        // text.
        for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEM_ABILITY_TYPE_MAX; i++)  // 최대값
        {
            float Base      = Item.GetItemBaseAbility((EITEMABILITY_TYPE)i);
            float Enhance   = Item.GetItemEnhanceAbility((EITEMABILITY_TYPE)i);
            if (Base != 0)
            {
                float NeedFloat = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_RatioView_Base + (uint)i));

                if (Enhance != 0)
                {
                    // Example: base 100, enhancement 20 and factor 1 print 120, then 100 and 20.
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Base + (uint)i), (Base + Enhance) * NeedFloat);
                    SB.Append("[FFFFFF] ");
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Reforge_Base + (uint)i), Base * NeedFloat);
                    SB.Append("[00FF00] ");
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Reforge_Enhanced + (uint)i), Enhance * NeedFloat);
                }
                else
                {
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Base + (uint)i), Base * NeedFloat);
                }
                SB.AppendFormat("\n");
            }
        }

        return SB.ToString();
    }

    // 추가 능력치
    public string Str_GetAddAbility(CItem Item)
    {
        SB.Clear();

        // Lists polishing abilities; where reforge adds to a polishing value the total is shown,
        // then the polishing part and the reforge part.
        Dictionary<EITEMABILITY_TYPE, float> Polish = Item.GetItemPolishingAbility();
        if (null != Polish)
        {
            for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEM_ABILITY_TYPE_MAX; ++i)  // 최대값
            {
                float Value = Polish[(EITEMABILITY_TYPE)i];
                float Add   = Item.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE)i);
                if (0 != Value)
                {
                    float NeedFloat = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_RatioView_Base + (uint)i));

                    if (Add != 0)
                    {
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Base + (uint)i), (Value + Add) * NeedFloat);
                        SB.Append("[FFFFFF] ");
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Reforge_Base + (uint)i), Value * NeedFloat);
                        SB.Append("[5CD1E5]");
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Reforge_Enhanced + (uint)i), Add * NeedFloat);
                    }
                    else
                    {
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Base + (uint)i), Value * NeedFloat);
                    }
                    SB.AppendFormat("\n");
                }
            }
        }

        return SB.ToString();
    }
    // 계산된 최종 능력치
    public string Str_GetAllAbility(CItem Item)
    {
        SB.Clear();

        // 이 값이 0 이 아니면 연마 능력치가 잡힌 것이다.
        Dictionary<EITEMABILITY_TYPE, float> Polish = Item.GetItemPolishingAbility();
        // Nothing is listed when the item has no polishing dictionary, even if it has other
        // abilities.
        if (null != Polish)
        {
            for (int i = 0; i < (int)EITEMABILITY_TYPE.ITEM_ABILITY_TYPE_MAX; ++i)  // 최대값
            {
                // Final values from GetItemAllAbility, scaled by the same per-ability display
                // factor as the other Str_ methods.
                float Value = Item.GetItemAllAbility((EITEMABILITY_TYPE)i);
                float NeedFloat = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_RatioView_Base + (uint)i));
                if (Value != 0)
                {
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)EInterface.iText_Ability_Item_Base + (uint)i), Value * NeedFloat);
                    SB.AppendFormat("\n");
                }
            }
        }

        // 연마 요구치 가져오기
        if (Item.GetPolishingAbilityCount() > 0)
        {
            // With a positive polishing count, a line with interface text 330 and that count is
            // added behind the [FFFF00] tag.
            SB.AppendLine();
            SB.AppendFormat("[FFFF00]{0}: {1}", IGlobal.DataMgr.GetInterFaceText((uint)330), Item.GetPolishingAbilityCount());
        }

        return SB.ToString();
    }

    public string GetPropertyName(EPROPERTY_TYPE Type, ushort Id)
    {
        // Name text for an item, point or booty id; null for unknown ids and other property types,
        // so callers must handle null.
        switch (Type)
        {
            case EPROPERTY_TYPE.ITEM:
                {
                    SItemDEF? Def = IGlobal.DataMgr.GetItemDef(Id);
                    if (null != Def)
                    {
                        return IGlobal.DataMgr.GetNameText(Def.Value.NameId);
                    }
                }
                break;
            case EPROPERTY_TYPE.POINT:
                {
                    if (null != IGlobal.DataMgr.GetPointDef((EPOINT_TYPE)Id))
                    {
                        return CCurrencyManager.GetPointName((EPOINT_TYPE)Id);
                    }
                }
                break;
            case EPROPERTY_TYPE.BOOTY:
                {
                    SBootyDEF? Def = IGlobal.DataMgr.GetBootyDef(Id);
                    if (null != Def)
                    {
                        return IGlobal.DataMgr.GetNameText(Def.Value.NameId);
                    }
                }
                break;
        }

        return null;
    }
}
