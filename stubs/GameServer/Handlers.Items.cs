// Stands in for the game's server: the server stand-in's item answers (equip, use, move between
// inventory and warehouse, remove, boxes, making, extracting, decomposing, the workshop's enhance, reforge,
// craft, polishing and descent, life time, booty, gifts, NPC shop).
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        void RegisterItems()
        {
            On(EPAKCETCMD.REQ_EQUIP_ITEM, EquipItem);
            On(EPAKCETCMD.REQ_MOVE_ITEM, MoveItem);
            On(EPAKCETCMD.REQ_USE_ITEM, UseItem);
            On(EPAKCETCMD.REQ_USEBOX_ITEM, UseBoxItem);
            On(EPAKCETCMD.REQ_REMOVE_ITEM, RemoveItem);
            On(EPAKCETCMD.REQ_EXTRACTING_ITEM, ExtractingItem);
            On(EPAKCETCMD.REQ_MAKING_ITEM, MakingItem);
            On(EPAKCETCMD.REQ_DECOMPOSE_ITEM, DecomposeItem);
            On(EPAKCETCMD.REQ_ALCHEMY_ITEM, AlchemyItem);
            On(EPAKCETCMD.REQ_ENHANCE_ITEM, EnhanceItem);
            On(EPAKCETCMD.REQ_REFORGE_ITEM, ReforgeItem);
            On(EPAKCETCMD.REQ_CRAFT_ITEM, CraftItem);
            On(EPAKCETCMD.REQ_POLISHING_ITEM, PolishingItem);
            On(EPAKCETCMD.REQ_DESCENT_ITEM, DescentItem);
            On(EPAKCETCMD.REQ_UPDATE_ITEM_LIFETIME, UpdateItemLifeTime);
            On(EPAKCETCMD.REQ_LEVELUPBOOTY, LevelUpBooty);
            On(EPAKCETCMD.REQ_NPC_SHOP_ITEMLIST, NpcShopItemList);
            On(EPAKCETCMD.REQ_SELL_ITEM, SellItem);
            On(EPAKCETCMD.REQ_BUY_ITEM, BuyItem);
        }

        static bool IsEquipPos(ushort Pos) { return Pos < (ushort)EITEM_EQUIP.EQUIP_SLOT_END; }

        bool IsBagPos(Character Ch, ushort Pos)
        {
            return Pos >= (ushort)EITEM_SLOT_POS.SLOT_INVEN_POS && Pos < Ch.InvenMaxSize;
        }

        /// <summary>A slot of the pet slots, where a pet (a horse) is kept when not worn.</summary>
        static bool IsPetPos(ushort Pos) { return Pos >= (ushort)EITEM_SLOT_POS.SLOT_PET_POS && Pos < (ushort)EITEM_SLOT_POS.SLOT_TOTAL_PET; }

        /// <summary>The slot where a living-contents tool (fishing rod, pick) is held.</summary>
        const ushort TOOL_POS = (ushort)EITEM_EQUIP.EQUIP_SLOT_LIVING_CONTENTS;

        /// <summary>An equip slot or the tool slot.</summary>
        static bool IsWornPos(ushort Pos) { return IsEquipPos(Pos) || Pos == TOOL_POS; }

        bool FitsSlot(Item I, ushort Pos)
        {
            if (I == null || !IsWornPos(Pos))
                return true;
            if (Pos == TOOL_POS)
                return State.LivingContents.Find("ItemId", I.ItemId) != null;
            return State.EquipSlotOf(I.ItemId) == Pos;
        }

        /// <summary>REQ_EQUIP_ITEM: the items in SrcPos and DestPos swap (put on, take off, or change, a pet from and to the pet slots; a living-contents tool into the tool slot); the map sees the change of what is worn.</summary>
        void EquipItem(Connection C, byte[] P)
        {
            REQ_EQUIPITEM Req = Read<REQ_EQUIPITEM>(P);
            Character Ch = C.Character;
            ANS_EQUIPITEM Ans = new ANS_EQUIPITEM { SrcPos = Req.SrcPos, DestPos = Req.DestPos };
            short Rtn = 0;
            if (Ch == null) Rtn = ERR_FAIL;
            else
            {
                bool SrcOk = IsWornPos(Req.SrcPos) || IsBagPos(Ch, Req.SrcPos) || IsPetPos(Req.SrcPos);
                bool DestOk = IsWornPos(Req.DestPos) || IsBagPos(Ch, Req.DestPos) || IsPetPos(Req.DestPos);
                Item Src = Ch.ItemAt(Req.SrcPos), Dest = Ch.ItemAt(Req.DestPos);
                if (!SrcOk || !DestOk || Req.SrcPos == Req.DestPos || (Src == null && Dest == null)) Rtn = ERR_FAIL;
                else if (!IsWornPos(Req.SrcPos) && !IsWornPos(Req.DestPos)) Rtn = ERR_FAIL; // not an equip move
                else if (!FitsSlot(Src, Req.DestPos) || !FitsSlot(Dest, Req.SrcPos)) Rtn = ERR_FAIL;
                else
                {
                    Ch.Items.Remove(Req.SrcPos);
                    Ch.Items.Remove(Req.DestPos);
                    if (Src != null) { Src.Pos = Req.DestPos; Ch.Items[Src.Pos] = Src; }
                    if (Dest != null) { Dest.Pos = Req.SrcPos; Ch.Items[Dest.Pos] = Dest; }
                }
            }
            Ans.Header = H(EPAKCETCMD.ANS_EQUIP_ITEM, Rtn);
            Send(C, Ans);
            if (Rtn < 0)
                return;
            SendGearScore(C);
            foreach (ushort Pos in new[] { Req.SrcPos, Req.DestPos })
            {
                if (!IsEquipPos(Pos))
                    continue;
                Item Now = Ch.ItemAt(Pos);
                EQUIPITEM_INFO E = new EQUIPITEM_INFO { Pos = Pos, ItemId = Now == null ? (ushort)0 : Now.ItemId, Enhanced = Now == null ? (byte)0 : Now.Enhanced };
                if (C.InMap)
                    SendToMap(C, Pack(new SYN_EQUIPITEM { Header = H(EPAKCETCMD.SYN_EQUIP_ITEM), Id = Ch.Id, EquipInfo = E }), false);
            }
        }

        /// <summary>REQ_MOVE_ITEM: Type 1 puts the bag slot Idx into the warehouse, Type 0 takes the warehouse item Idx out.</summary>
        void MoveItem(Connection C, byte[] P)
        {
            REQ_MOVEITEM Req = Read<REQ_MOVEITEM>(P);
            Character Ch = C.Character;
            ANS_MOVEITEM Ans = new ANS_MOVEITEM { Type = Req.Type };
            List<ITEM_INFO> Bag = new List<ITEM_INFO>(), House = new List<ITEM_INFO>();
            short Rtn = 0;
            if (Ch == null) Rtn = ERR_FAIL;
            else if (Req.Type == 1)
            {
                Item I = Req.Idx <= ushort.MaxValue ? Ch.ItemAt((ushort)Req.Idx) : null;
                if (I == null || !IsBagPos(Ch, I.Pos)) Rtn = ERR_NOT_FOUND;
                else if (Ch.Warehouse.Count >= Ch.WareHouseMaxSize) Rtn = ERR_FULL;
                else
                {
                    Ch.Items.Remove(I.Pos);
                    ITEM_INFO Gone = I.Info(); Gone.Amount = 0;
                    Bag.Add(Gone);
                    I.Pos = (ushort)Ch.Warehouse.Count;
                    Ch.Warehouse.Add(I);
                    House.Add(I.Info());
                }
            }
            else
            {
                Item I = Ch.Warehouse.Find(x => x.Idx == (long)Req.Idx);
                ushort Slot = State.FreeSlot(Ch);
                if (I == null) Rtn = ERR_NOT_FOUND;
                else if (Slot == 0) Rtn = ERR_FULL;
                else
                {
                    Ch.Warehouse.Remove(I);
                    ITEM_INFO Gone = I.Info(); Gone.Amount = 0;
                    House.Add(Gone);
                    I.Pos = Slot;
                    Ch.Items[Slot] = I;
                    Bag.Add(I.Info());
                }
            }
            Ans.Header = H(EPAKCETCMD.ANS_MOVE_ITEM, Rtn);
            Ans.ItemNum = (ushort)Bag.Count;
            Ans.WarehouseItemNum = (ushort)House.Count;
            Send(C, Ans, Bag, House);
        }

        /// <summary>Takes Amount from the bag item in Pos; null (and nothing changes) when there is not enough.</summary>
        Item TakeFromSlot(Character Ch, ushort Pos, uint Amount)
        {
            Item I = Ch.ItemAt(Pos);
            if (I == null || !IsBagPos(Ch, Pos) || I.Amount < Amount)
                return null;
            I.Amount -= Amount;
            if (I.Amount == 0)
                Ch.Items.Remove(Pos);
            return I;
        }

        /// <summary>REQ_USE_ITEM: one use (or Amount) of the item is spent; its influences go on; a potion restores HP by its Value (else its price).</summary>
        void UseItem(Connection C, byte[] P)
        {
            REQ_USEITEM Req = Read<REQ_USEITEM>(P);
            Character Ch = C.Character;
            uint Amount = Math.Max(1u, Req.Amount);
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            ANS_USEITEM Ans = new ANS_USEITEM();
            if (I == null || IsEquipPos(Req.Pos) || State.EquipSlotOf(I.ItemId) >= 0 || TakeFromSlot(Ch, Req.Pos, Amount) == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_USE_ITEM, I == null ? ERR_NOT_FOUND : ERR_FAIL);
                Send(C, Ans);
                return;
            }
            Ans.Header = H(EPAKCETCMD.ANS_USE_ITEM);
            Ans.ItemInfo = I.Info();
            Send(C, Ans);
            ApplyInfluences(C, "ItemId", I.ItemId, null);
            if ((EITEM_TYPE)State.Row(I.ItemId).Type == EITEM_TYPE.ITEM_TYPE_POTION)
            {
                ItemRow Def = State.Row(I.ItemId);
                Ch.Hp = Math.Min(Ch.MaxHp, Ch.Hp + (Def.Value > 0 ? Def.Value : Math.Max(10, Def.Price)) * (int)Amount);
                SYN_CHARACTERHP Hp = new SYN_CHARACTERHP { Header = H(EPAKCETCMD.SYN_UPDATE_CHARACTER_HP), Id = Ch.Id, CurHp = Ch.Hp, MaxHp = Ch.MaxHp };
                if (C.InMap) SendToMap(C, Pack(Hp), true); else Send(C, Hp);
            }
        }

        /// <summary>REQ_USEBOX_ITEM: a box (SItemBox row) is opened Amount times; each gives one of every item of its GroupId.</summary>
        void UseBoxItem(Connection C, byte[] P)
        {
            REQ_USEBOXITEM Req = Read<REQ_USEBOXITEM>(P);
            Character Ch = C.Character;
            uint Amount = Math.Max(1u, Req.Amount);
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            Dictionary<string, string> Box = I == null ? null : State.ItemBox.Find("BoxId", I.ItemId);
            if (I == null || Box == null || I.Amount < Amount)
            {
                Send(C, new ANS_USEBOXITEM { Header = H(EPAKCETCMD.ANS_USEBOX_ITEM, I == null ? ERR_NOT_FOUND : ERR_FAIL) });
                return;
            }
            TakeFromSlot(Ch, Req.Pos, Amount);
            List<ITEM_INFO> Got = new List<ITEM_INFO> { I.Info() };
            long Group = Table.Num(Box, "GroupId");
            foreach (ItemRow Row in new List<ItemRow>(State.ItemTable.Values))
            {
                if (Row.GroupId != Group || Group == 0)
                    continue;
                List<Item> Changed = State.AddItem(Ch, Row.Id, Amount);
                if (Changed != null) foreach (Item X in Changed) Got.Add(X.Info());
            }
            Send(C, new ANS_USEBOXITEM { Header = H(EPAKCETCMD.ANS_USEBOX_ITEM), ItemNum = (ushort)Got.Count }, Got);
        }

        /// <summary>REQ_REMOVEITEM: the item in Pos, in the bag or worn, is thrown away; a worn one changes the gear score and the map sees it taken off.</summary>
        void RemoveItem(Connection C, byte[] P)
        {
            REQ_REMOVEITEM Req = Read<REQ_REMOVEITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            if (I == null || !(IsBagPos(Ch, Req.Pos) || IsWornPos(Req.Pos)))
            {
                Send(C, new ANS_REMOVEITEM { Header = H(EPAKCETCMD.ANS_REMOVE_ITEM, ERR_NOT_FOUND), Pos = Req.Pos });
                return;
            }
            Ch.Items.Remove(Req.Pos);
            Send(C, new ANS_REMOVEITEM { Header = H(EPAKCETCMD.ANS_REMOVE_ITEM), Idx = I.Idx, Pos = Req.Pos });
            TakenOff(C, Req.Pos);
        }

        /// <summary>A worn item at Pos is gone: the new gear score, and the map sees the slot empty.</summary>
        void TakenOff(Connection C, ushort Pos)
        {
            if (!IsEquipPos(Pos))
                return;
            SendGearScore(C);
            if (C.InMap)
                SendToMap(C, Pack(new SYN_EQUIPITEM { Header = H(EPAKCETCMD.SYN_EQUIP_ITEM), Id = C.Character.Id, EquipInfo = new EQUIPITEM_INFO { Pos = Pos } }), false);
        }

        /// <summary>
        /// REQ_EXTRACTING_ITEM: a worn-type item, in the bag or worn (the client offers it from the
        /// worn item's tooltip; the gear score changes and the map sees it taken off), is broken down
        /// for half its price in gold.
        /// </summary>
        void ExtractingItem(Connection C, byte[] P)
        {
            REQ_EXTRACTINGITEM Req = Read<REQ_EXTRACTINGITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            if (I == null || !(IsBagPos(Ch, Req.Pos) || IsEquipPos(Req.Pos)) || State.EquipSlotOf(I.ItemId) < 0)
            {
                Send(C, new ANS_EXTRACTINGITEM { Header = H(EPAKCETCMD.ANS_EXTRACTING_ITEM, I == null ? ERR_NOT_FOUND : ERR_FAIL) });
                return;
            }
            Ch.Items.Remove(Req.Pos);
            ITEM_INFO Gone = I.Info(); Gone.Amount = 0;
            ushort Gold = (ushort)EPOINT_TYPE.GOLD;
            Ch.Points[Gold] = Ch.Point(Gold) + Math.Max(1, State.Row(I.ItemId).Price / 2) * I.Amount;
            Send(C, new ANS_EXTRACTINGITEM { Header = H(EPAKCETCMD.ANS_EXTRACTING_ITEM), ItemNum = 1, PointNum = 1 }, Gone, Ch.PointInfo(Gold));
            TakenOff(C, Req.Pos);
        }

        /// <summary>How many of ItemId the bag holds.</summary>
        long HeldInBag(Character Ch, ushort ItemId)
        {
            long Held = 0;
            foreach (Item I in Ch.Items.Values)
                if (I.ItemId == ItemId && IsBagPos(Ch, I.Pos))
                    Held += I.Amount;
            return Held;
        }

        /// <summary>Takes Amount (no more than the bag holds) of ItemId out of its stacks; the stacks changed (0: emptied, gone).</summary>
        List<ITEM_INFO> TakeFromBag(Character Ch, ushort ItemId, long Amount)
        {
            List<ITEM_INFO> Changed = new List<ITEM_INFO>();
            foreach (Item I in new List<Item>(Ch.Items.Values))
            {
                if (Amount == 0)
                    break;
                if (I.ItemId != ItemId || !IsBagPos(Ch, I.Pos))
                    continue;
                uint Take = (uint)Math.Min(Amount, I.Amount);
                TakeFromSlot(Ch, I.Pos, Take);
                Amount -= Take;
                Changed.Add(I.Info());
            }
            return Changed;
        }

        /// <summary>
        /// REQ_DECOMPOSE_ITEM: the bag item in Pos is gone; each of its SItemDecompose rows (by its
        /// DecomposeId) gives an amount between MinAmount and MaxAmount of an item, a currency or a booty.
        /// </summary>
        void DecomposeItem(Connection C, byte[] P)
        {
            REQ_DECOMPOSEITEM Req = Read<REQ_DECOMPOSEITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            long DecomposeId = I == null ? 0 : State.Row(I.ItemId).DecomposeId;
            List<Dictionary<string, string>> Rows = State.ItemDecompose.Rows.FindAll(R => DecomposeId != 0 && Table.Num(R, "Id") == DecomposeId);
            if (I == null || !IsBagPos(Ch, Req.Pos) || Rows.Count == 0)
            {
                Send(C, new ANS_DECOMPOSEITEM { Header = H(EPAKCETCMD.ANS_DECOMPOSE_ITEM, I == null ? ERR_NOT_FOUND : ERR_FAIL) });
                return;
            }
            Ch.Items.Remove(Req.Pos);
            ITEM_INFO Gone = I.Info(); Gone.Amount = 0;
            List<ITEM_INFO> Items = new List<ITEM_INFO> { Gone };
            List<POINT_INFO> Points = new List<POINT_INFO>();
            List<BOOTY_INFO> Booty = new List<BOOTY_INFO>();
            Random Rng = new Random();
            foreach (Dictionary<string, string> R in Rows)
            {
                ushort Id = (ushort)Table.Num(R, "RewardId");
                long Min = Table.Num(R, "MinAmount"), Max = Math.Max(Min, Table.Num(R, "MaxAmount"));
                Pay(Ch, (int)Table.Num(R, "RewardType"), Id, Rng.NextInt64(Min, Max + 1), Items, Points, Booty);
            }
            Send(C, new ANS_DECOMPOSEITEM { Header = H(EPAKCETCMD.ANS_DECOMPOSE_ITEM), ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count, BootyNum = (ushort)Booty.Count }, Items, Points, Booty);
        }

        /// <summary>
        /// REQ_ALCHEMY_ITEM: the bag stack in Pos names the SItemAlchemy row (by its ItemId): Amount of
        /// that item is taken from the bag for one ItemIdEx.
        /// </summary>
        void AlchemyItem(Connection C, byte[] P)
        {
            REQ_ALCHEMYITEM Req = Read<REQ_ALCHEMYITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            Dictionary<string, string> Row = I == null ? null : State.ItemAlchemy.Find("ItemId", I.ItemId);
            short Err = I == null || !IsBagPos(Ch, Req.Pos) ? ERR_NOT_FOUND : Row == null ? ERR_FAIL
                : HeldInBag(Ch, I.ItemId) < Table.Num(Row, "Amount") ? ERR_NOT_ENOUGH : (short)0;
            List<Item> Made = Err == 0 ? State.AddItem(Ch, (ushort)Table.Num(Row, "ItemIdEx"), 1) : null;
            if (Made == null)
            {
                Send(C, new ANS_ALCHEMYITEM { Header = H(EPAKCETCMD.ANS_ALCHEMY_ITEM, Err == 0 ? ERR_FULL : Err) });
                return;
            }
            List<ITEM_INFO> Items = TakeFromBag(Ch, I.ItemId, Table.Num(Row, "Amount"));
            Items.AddRange(Made.ConvertAll(x => x.Info()));
            Send(C, new ANS_ALCHEMYITEM { Header = H(EPAKCETCMD.ANS_ALCHEMY_ITEM), ItemNum = (ushort)Items.Count }, Items);
        }

        /// <summary>
        /// REQ_ENHANCE_ITEM: the item in Pos (worn or in the bag) goes one level up: the SItemEnhance row of
        /// its EnhanceId at Enhanced+1 names the materials (SItemEnhanceMaterial: points of Type), which are
        /// paid. The table holds no rate, so a paid try succeeds. No next row: the item is at its last
        /// level (ERR_FULL); a missing material: ERR_NOT_ENOUGH.
        /// </summary>
        void EnhanceItem(Connection C, byte[] P)
        {
            REQ_ENHANCEITEM Req = Read<REQ_ENHANCEITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            long EnhanceId = I == null ? 0 : State.Row(I.ItemId).EnhanceId;
            Dictionary<string, string> Next = EnhanceId == 0 ? null
                : State.ItemEnhance.Rows.Find(R => Table.Num(R, "Id") == EnhanceId && Table.Num(R, "Enhance") == I.Enhanced + 1);
            List<Dictionary<string, string>> Materials = Next == null ? null
                : State.ItemEnhanceMaterial.Rows.FindAll(R => Table.Num(R, "Id") == Table.Num(Next, "MaterialListId"));
            short Err = I == null ? ERR_NOT_FOUND : EnhanceId == 0 ? ERR_FAIL : Next == null ? ERR_FULL
                : Materials.Exists(R => Ch.Point((ushort)Table.Num(R, "Type")) < Table.Num(R, "Amount")) ? ERR_NOT_ENOUGH : (short)0;
            if (Err != 0)
            {
                Send(C, new ANS_ENHANCEITEM { Header = H(EPAKCETCMD.ANS_ENHANCE_ITEM, Err) });
                return;
            }
            List<POINT_INFO> Points = new List<POINT_INFO>();
            foreach (Dictionary<string, string> R in Materials)
            {
                ushort Type = (ushort)Table.Num(R, "Type");
                Ch.Points[Type] = Ch.Point(Type) - Table.Num(R, "Amount");
                Points.Add(Ch.PointInfo(Type));
            }
            I.Enhanced++;
            AchieveDeed(Ch, "enhance", 1);
            Send(C, new ANS_ENHANCEITEM { Header = H(EPAKCETCMD.ANS_ENHANCE_ITEM), bSuccess = 1, ItemInfo = I.Info(), PointNum = (ushort)Points.Count }, Points);
            EnhancedWorn(C, I);
        }

        /// <summary>The item's enhance level changed: when worn, the gear score follows and the map sees it.</summary>
        void EnhancedWorn(Connection C, Item I)
        {
            if (!IsEquipPos(I.Pos))
                return;
            SendGearScore(C);
            if (C.InMap)
                SendToMap(C, Pack(new SYN_ENHANCEITEM { Header = H(EPAKCETCMD.SYN_ENHANCE_ITEM), Id = C.Character.Id, ItemId = I.ItemId, Pos = I.Pos, Enhanced = I.Enhanced }), false);
        }

        /// <summary>Whether the character holds the Price of the row (a workshop price row) in its PriceType.</summary>
        static bool CanPay(Character Ch, Dictionary<string, string> Row)
        {
            return Ch.Point((ushort)Table.Num(Row, "PriceType")) >= Table.Num(Row, "Price");
        }

        /// <summary>Pays the Price of the row in its PriceType; the balance after.</summary>
        static POINT_INFO Pay(Character Ch, Dictionary<string, string> Row)
        {
            ushort Type = (ushort)Table.Num(Row, "PriceType");
            Ch.Points[Type] = Ch.Point(Type) - Table.Num(Row, "Price");
            return Ch.PointInfo(Type);
        }

        /// <summary>
        /// REQ_REFORGE_ITEM: the item in Pos (worn or in the bag) is fed one material: the first
        /// SItemReforgeExp row of its ReforgeId whose ItemId the bag holds gives its Exp for its Price,
        /// and the exp reaching the SItemReforge Exp of its level takes it to the next level. No rows:
        /// ERR_FAIL; at the last level: ERR_FULL; no material or too little of the price: ERR_NOT_ENOUGH.
        /// </summary>
        void ReforgeItem(Connection C, byte[] P)
        {
            REQ_REFORGEITEM Req = Read<REQ_REFORGEITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            long ReforgeId = I == null ? 0 : State.Row(I.ItemId).ReforgeId;
            Dictionary<string, string> Feed = State.ItemReforgeExp.Rows.Find(R => Table.Num(R, "Id") == ReforgeId && HeldInBag(Ch, (ushort)Table.Num(R, "ItemId")) > 0);
            short Err = I == null ? ERR_NOT_FOUND : State.ItemReforge.Find("Id", ReforgeId, "Lev", I.Lev) == null ? ERR_FAIL
                : State.ItemReforge.Find("Id", ReforgeId, "Lev", I.Lev + 1) == null ? ERR_FULL
                : Feed == null || !CanPay(Ch, Feed) ? ERR_NOT_ENOUGH : (short)0;
            if (Err != 0)
            {
                Send(C, new ANS_REFORGEITEM { Header = H(EPAKCETCMD.ANS_REFORGE_ITEM, Err) });
                return;
            }
            List<ITEM_INFO> Items = TakeFromBag(Ch, (ushort)Table.Num(Feed, "ItemId"), 1);
            POINT_INFO Price = Pay(Ch, Feed);
            I.Exp += (uint)Table.Num(Feed, "Exp");
            for (Dictionary<string, string> Lev = State.ItemReforge.Find("Id", ReforgeId, "Lev", I.Lev);
                 I.Exp >= Table.Num(Lev, "Exp") && State.ItemReforge.Find("Id", ReforgeId, "Lev", I.Lev + 1) != null;
                 Lev = State.ItemReforge.Find("Id", ReforgeId, "Lev", I.Lev))
            {
                I.Exp -= (uint)Table.Num(Lev, "Exp");
                I.Lev++;
            }
            Send(C, new ANS_REFORGEITEM { Header = H(EPAKCETCMD.ANS_REFORGE_ITEM), ItemInfo = I.Info(), ItemNum = (ushort)Items.Count, PointNum = 1 }, Items, Price);
        }

        /// <summary>
        /// REQ_CRAFT_ITEM: the first empty socket of the item in Pos (worn or in the bag) that the
        /// SItemCraftPrice rows of its CraftId price takes that row's Amount of its ItemId from the bag
        /// material put in (MaterialPos; the socket holds that item then) for its Price. Its grade without
        /// an SItemCraft row, or a material of another item or not in the bag: ERR_FAIL; no socket left:
        /// ERR_FULL; no material put in, too few of it or too little of the price: ERR_NOT_ENOUGH.
        /// </summary>
        void CraftItem(Connection C, byte[] P)
        {
            REQ_CRAFTITEM Req = Read<REQ_CRAFTITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            ItemRow Def = State.Row(I == null ? (ushort)0 : I.ItemId);
            int Socket = I == null ? -1 : Array.IndexOf(I.Options, (ushort)0);
            Dictionary<string, string> Row = Socket < 0 ? null : State.ItemCraftPrice.Find("Id", Def.CraftId, "Pos", Socket);
            Item M = I == null ? null : Ch.ItemAt(Req.MaterialPos);
            short Err = I == null ? ERR_NOT_FOUND : Def.CraftId == 0 || State.ItemCraft.Find("Id", Def.CraftId, "Grade", Def.Grade) == null ? ERR_FAIL
                : Row == null ? ERR_FULL
                : M != null && (M.ItemId != Table.Num(Row, "ItemId") || !IsBagPos(Ch, M.Pos)) ? ERR_FAIL
                : M == null || M.Amount < Table.Num(Row, "Amount") || !CanPay(Ch, Row) ? ERR_NOT_ENOUGH : (short)0;
            if (Err != 0)
            {
                Send(C, new ANS_CRAFTITEM { Header = H(EPAKCETCMD.ANS_CRAFT_ITEM, Err) });
                return;
            }
            I.Options[Socket] = M.ItemId;
            TakeFromSlot(Ch, M.Pos, (uint)Table.Num(Row, "Amount"));
            Send(C, new ANS_CRAFTITEM { Header = H(EPAKCETCMD.ANS_CRAFT_ITEM), ItemNum = 2, PointNum = 1 }, I.Info(), M.Info(), Pay(Ch, Row));
        }

        /// <summary>
        /// REQ_POLISHING_ITEM: the item in Pos (worn or in the bag) is polished: one of the SItemPolishing
        /// rows of its PolishingId, by chance, gives its Ability, for the SItemPolishingPrice row of the
        /// times it was polished (past the last row, the last). No rows: ERR_FAIL; too little of the price: ERR_NOT_ENOUGH.
        /// </summary>
        void PolishingItem(Connection C, byte[] P)
        {
            REQ_POLISHINGITEM Req = Read<REQ_POLISHINGITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            long PolishingId = I == null ? 0 : State.Row(I.ItemId).PolishingId;
            List<Dictionary<string, string>> Rows = State.ItemPolishing.Rows.FindAll(R => PolishingId != 0 && Table.Num(R, "Id") == PolishingId);
            List<Dictionary<string, string>> Prices = State.ItemPolishingPrice.Rows.FindAll(R => PolishingId != 0 && Table.Num(R, "Id") == PolishingId);
            Dictionary<string, string> Price = Prices.Count == 0 ? null : Prices[Math.Min(I.PolishingCount, Prices.Count - 1)];
            short Err = I == null ? ERR_NOT_FOUND : Rows.Count == 0 || Price == null ? ERR_FAIL : !CanPay(Ch, Price) ? ERR_NOT_ENOUGH : (short)0;
            if (Err != 0)
            {
                Send(C, new ANS_POLISHINGITEM { Header = H(EPAKCETCMD.ANS_POLISHING_ITEM, Err) });
                return;
            }
            I.Ability = (ushort)Table.Num(Rows[new Random().Next(Rows.Count)], "Ability");
            I.PolishingCount = (byte)Math.Min(byte.MaxValue, I.PolishingCount + 1);
            Send(C, new ANS_POLISHINGITEM { Header = H(EPAKCETCMD.ANS_POLISHING_ITEM), ItemInfo = I.Info(), PointNum = 1 }, Pay(Ch, Price));
        }

        /// <summary>
        /// REQ_DESCENT_ITEM: the item in Pos (worn or in the bag) devours the bag item of its kind put in
        /// (MaterialPos) and takes the higher of their two levels, one up, for the
        /// SItemDescent row of its EnhanceId at that level. No EnhanceId: ERR_FAIL; the material put in
        /// worn or of another kind: ERR_FAIL; no row for the level: ERR_FULL; no material or too little of
        /// the price: ERR_NOT_ENOUGH.
        /// </summary>
        void DescentItem(Connection C, byte[] P)
        {
            REQ_DESCENTITEM Req = Read<REQ_DESCENTITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            Item M = I == null ? null : Ch.ItemAt(Req.MaterialPos);
            long EnhanceId = I == null ? 0 : State.Row(I.ItemId).EnhanceId;
            Dictionary<string, string> Row = M == null ? null : State.ItemDescent.Find("EnhanceId", EnhanceId, "Enhance", Math.Max(I.Enhanced, M.Enhanced));
            short Err = I == null ? ERR_NOT_FOUND : EnhanceId == 0 || (M != null && (M == I || M.ItemId != I.ItemId || !IsBagPos(Ch, M.Pos))) ? ERR_FAIL
                : M == null ? ERR_NOT_ENOUGH : Row == null ? ERR_FULL : !CanPay(Ch, Row) ? ERR_NOT_ENOUGH : (short)0;
            if (Err != 0)
            {
                Send(C, new ANS_DESCENTITEM { Header = H(EPAKCETCMD.ANS_DESCENT_ITEM, Err) });
                return;
            }
            Ch.Items.Remove(M.Pos);
            ITEM_INFO Gone = M.Info(); Gone.Amount = 0;
            I.Enhanced = (byte)(Math.Max(I.Enhanced, M.Enhanced) + 1);
            Send(C, new ANS_DESCENTITEM { Header = H(EPAKCETCMD.ANS_DESCENT_ITEM), ItemInfo = I.Info(), ItemNum = 1, PointNum = 1 }, Gone, Pay(Ch, Row));
            EnhancedWorn(C, I);
        }

        /// <summary>
        /// REQ_MAKING_ITEM: Count times the SItemMaking recipe: its materials (SItemMakingRecipe rows of
        /// its RecipeId) are taken from the bag, its Price in PriceType is paid, its ItemId made.
        /// </summary>
        void MakingItem(Connection C, byte[] P)
        {
            REQ_MAKINGITEM Req = Read<REQ_MAKINGITEM>(P);
            Character Ch = C.Character;
            Dictionary<string, string> Recipe = State.ItemMaking.Find("Id", Req.MakingId);
            ANS_MAKINGITEM Ans = new ANS_MAKINGITEM { MakingId = Req.MakingId, Count = Req.Count };
            if (Ch == null || Recipe == null || Req.Count == 0)
            {
                Ans.Header = H(EPAKCETCMD.ANS_MAKING_ITEM, Recipe == null ? ERR_NOT_FOUND : ERR_FAIL);
                Send(C, Ans);
                return;
            }
            ushort PriceType = (ushort)Table.Num(Recipe, "PriceType", (long)EPOINT_TYPE.GOLD);
            long Cost = Table.Num(Recipe, "Price") * Req.Count;
            if (Ch.Point(PriceType) < Cost)
            {
                Ans.Header = H(EPAKCETCMD.ANS_MAKING_ITEM, ERR_NOT_ENOUGH);
                Send(C, Ans);
                return;
            }
            long RecipeId = Table.Num(Recipe, "RecipeId");
            List<Dictionary<string, string>> Materials = State.ItemMakingRecipe.Rows.FindAll(R => Table.Num(R, "Id") == RecipeId);
            if (Materials.Exists(R => Table.Num(R, "Type") != (long)EPROPERTY_TYPE.ITEM || HeldInBag(Ch, (ushort)Table.Num(R, "ItemId")) < Table.Num(R, "Amount") * Req.Count))
            {
                Ans.Header = H(EPAKCETCMD.ANS_MAKING_ITEM, ERR_NOT_ENOUGH);
                Send(C, Ans);
                return;
            }
            List<Item> Made = State.AddItem(Ch, (ushort)Table.Num(Recipe, "ItemId"), Req.Count);
            if (Made == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_MAKING_ITEM, ERR_FULL);
                Send(C, Ans);
                return;
            }
            Ch.Points[PriceType] = Ch.Point(PriceType) - Cost;
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            foreach (Dictionary<string, string> R in Materials)
                Items.AddRange(TakeFromBag(Ch, (ushort)Table.Num(R, "ItemId"), Table.Num(R, "Amount") * Req.Count));
            Items.AddRange(Made.ConvertAll(x => x.Info()));
            Ans.Header = H(EPAKCETCMD.ANS_MAKING_ITEM);
            Ans.ItemNum = (ushort)Items.Count;
            Ans.PointNum = 1;
            Send(C, Ans, Items, Ch.PointInfo(PriceType));
        }

        public const long LIFETIME_PRICE = 10;
        public const uint LIFETIME_SECONDS = 30 * 24 * 3600;

        /// <summary>REQ_UPDATE_ITEM_LIFETIME: a timed item gets 30 more days for LIFETIME_PRICE crystals.</summary>
        void UpdateItemLifeTime(Connection C, byte[] P)
        {
            REQ_UPDATEITEMLIFETIME Req = Read<REQ_UPDATEITEMLIFETIME>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            ushort Cristal = (ushort)EPOINT_TYPE.CRISTAL;
            short Rtn = I == null ? ERR_NOT_FOUND : (I.LifeTime == 0 ? ERR_FAIL : (Ch.Point(Cristal) < LIFETIME_PRICE ? ERR_NOT_ENOUGH : (short)0));
            if (Rtn < 0)
            {
                Send(C, new ANS_UPDATEITEMLIFETIME { Header = H(EPAKCETCMD.ANS_UPDATE_ITEM_LIFETIME, Rtn) });
                return;
            }
            Ch.Points[Cristal] = Ch.Point(Cristal) - LIFETIME_PRICE;
            I.LifeTime += LIFETIME_SECONDS;
            Send(C, new ANS_UPDATEITEMLIFETIME { Header = H(EPAKCETCMD.ANS_UPDATE_ITEM_LIFETIME), ItemInfo = I.Info(), PointNum = 1 }, Ch.PointInfo(Cristal));
        }

        /// <summary>
        /// REQ_LEVELUPBOOTY: a booty (one not yet collected counts as level 0) goes up a level for the
        /// SBootyExpPrice row of its exp table at its level, paid in its PriceType (EPOINT_TYPE), while
        /// its exp table has a next level.
        /// </summary>
        void LevelUpBooty(Connection C, byte[] P)
        {
            REQ_LEVELUPBOOTY Req = Read<REQ_LEVELUPBOOTY>(P);
            Character Ch = C.Character;
            BOOTY_INFO B;
            ushort PriceType = Req.PriceType;
            Dictionary<string, string> Def = State.BootyDef.Find("Id", Req.BootyId);
            if (Ch == null || Def == null)
            {
                Send(C, new ANS_LEVELUPBOOTY { Header = H(EPAKCETCMD.ANS_LEVELUPBOOTY, ERR_NOT_FOUND) });
                return;
            }
            if (!Ch.Booty.TryGetValue(Req.BootyId, out B) || B.Amount <= 0)
                B = new BOOTY_INFO { BootyId = Req.BootyId, Amount = 1, Lev = 0 };
            long ExpTable = Table.Num(Def, "ExpTableId");
            Dictionary<string, string> Price = State.BootyExpPrice.Rows.Find(r => Table.Num(r, "Id") == ExpTable && Table.Num(r, "Lev") == B.Lev && Table.Num(r, "PriceType") == Req.PriceType);
            bool bNext = State.BootyExpTable.Rows.Exists(r => Table.Num(r, "Id") == ExpTable && Table.Num(r, "Lev") == B.Lev + 1);
            long Cost = Table.Num(Price, "Price");
            short Rtn = Price == null || !bNext ? ERR_FULL : (Ch.Point(PriceType) < Cost ? ERR_NOT_ENOUGH : (short)0);
            if (Rtn < 0)
            {
                Send(C, new ANS_LEVELUPBOOTY { Header = H(EPAKCETCMD.ANS_LEVELUPBOOTY, Rtn), BootyInfo = B });
                return;
            }
            Ch.Points[PriceType] = Ch.Point(PriceType) - Cost;
            B.Lev++;
            Ch.Booty[Req.BootyId] = B;
            Send(C, new ANS_LEVELUPBOOTY { Header = H(EPAKCETCMD.ANS_LEVELUPBOOTY), BootyInfo = B, PointNum = 1 }, Ch.PointInfo(PriceType));
        }

        /// <summary>The goods of the shop ShopId (World/shop.tsv), each one a buy for its item's price in gold.</summary>
        List<NPCSHOPITEM_INFO> ShopGoods(ushort ShopId)
        {
            List<NPCSHOPITEM_INFO> Goods = new List<NPCSHOPITEM_INFO>();
            foreach (Dictionary<string, string> R in State.Shops.Rows.FindAll(r => Table.Num(r, "ShopId") == ShopId))
                Goods.Add(new NPCSHOPITEM_INFO { ItemId = (ushort)Table.Num(R, "ItemId"), Amount = 1, PriceType = (ushort)EPOINT_TYPE.GOLD, Price = Math.Max(1, State.Row((ushort)Table.Num(R, "ItemId")).Price) });
            return Goods;
        }

        /// <summary>REQ_NPC_SHOP_ITEMLIST: the goods of the shop.</summary>
        void NpcShopItemList(Connection C, byte[] P)
        {
            REQ_NPCSHOPITEMLIST Req = Read<REQ_NPCSHOPITEMLIST>(P);
            List<NPCSHOPITEM_INFO> Goods = ShopGoods(Req.ShopId);
            Send(C, new ANS_NPCSHOPITEMLIST { Header = H(EPAKCETCMD.ANS_NPC_SHOP_ITEMLIST, C.Character == null ? ERR_FAIL : (short)0), NpcId = Req.NpcId, ShopId = Req.ShopId, ItemNum = (ushort)Goods.Count }, Goods);
        }

        /// <summary>
        /// REQ_BUY_ITEM: Count buys of a good of the shop go into the bag for Count times its price.
        /// Not a good of the shop: ERR_NOT_FOUND; too little of its currency: ERR_NOT_ENOUGH; the bag
        /// cannot hold them: ERR_FULL.
        /// </summary>
        void BuyItem(Connection C, byte[] P)
        {
            REQ_BUYITEM Req = Read<REQ_BUYITEM>(P);
            Character Ch = C.Character;
            NPCSHOPITEM_INFO Good = ShopGoods(Req.ShopId).Find(g => g.ItemId == Req.ItemId);
            uint Amount = (uint)Good.Amount * Req.Count;
            long Cost = Good.Price * Req.Count;
            short Rtn = Ch == null || Good.ItemId == 0 || Req.Count == 0 ? ERR_NOT_FOUND
                : Ch.Point(Good.PriceType) < Cost ? ERR_NOT_ENOUGH : !State.Fits(Ch, Good.ItemId, Amount) ? ERR_FULL : (short)0;
            if (Rtn < 0)
            {
                Send(C, new ANS_BUYITEM { Header = H(EPAKCETCMD.ANS_BUY_ITEM, Rtn) });
                return;
            }
            Ch.Points[Good.PriceType] = Ch.Point(Good.PriceType) - Cost;
            List<ITEM_INFO> Items = State.AddItem(Ch, Good.ItemId, Amount).ConvertAll(x => x.Info());
            Send(C, new ANS_BUYITEM { Header = H(EPAKCETCMD.ANS_BUY_ITEM), ItemNum = (ushort)Items.Count, PointNum = 1 }, Items, Ch.PointInfo(Good.PriceType));
        }

        /// <summary>REQ_SELL_ITEM: the NPC store buys the whole stack in the bag slot Pos for its price (itemdef Price) a piece in gold.</summary>
        void SellItem(Connection C, byte[] P)
        {
            REQ_SELLITEM Req = Read<REQ_SELLITEM>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            long Pay = I == null ? 0 : (long)State.Row(I.ItemId).Price * I.Amount;
            if (I == null || TakeFromSlot(Ch, Req.Pos, I.Amount) == null)
            {
                Send(C, new ANS_SELLITEM { Header = H(EPAKCETCMD.ANS_SELL_ITEM, ERR_NOT_FOUND) });
                return;
            }
            ushort Gold = (ushort)EPOINT_TYPE.GOLD;
            Ch.Points[Gold] = Ch.Point(Gold) + Pay;
            Send(C, new ANS_SELLITEM { Header = H(EPAKCETCMD.ANS_SELL_ITEM), ItemNum = 1, PointNum = 1 }, I.Info(), Ch.PointInfo(Gold));
        }
    }
}
