// Stands in for the game's server: the server stand-in's item market (list, sell, buy, collect,
// history) and the push a seller gets when its item is bought.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        public const ushort MARKET_MAX_ITEMS = 10;
        /// <summary>How long a listing is on sale (the console program's GAME_SERVER_MARKET_SECONDS); after it the seller takes it back.</summary>
        public uint MarketRegSeconds = 24 * 3600;
        public const int MARKET_PAGE = 20;
        /// <summary>A listing is priced in its item's SItemMarket PriceId (gold when the item has no row).</summary>
        ushort PriceType(Listing L)
        {
            long Type = Table.Num(State.ItemMarket.Find("ItemId", L.Item.ItemId), "PriceId");
            return Type == 0 ? (ushort)EPOINT_TYPE.GOLD : (ushort)Type;
        }

        /// <summary>What the seller collects: the price less the fee (BuyFreeRate percent in float, at least 1), as the client shows it.</summary>
        long SellerPay(Listing L)
        {
            long Rate = Table.Num(State.ItemMarket.Find("ItemId", L.Item.ItemId), "BuyFreeRate");
            return L.Price - Math.Max(1, (long)MathF.Floor(L.Price * (Rate * 0.01f)));
        }

        void RegisterMarket()
        {
            On(EPAKCETCMD.REQ_ITEMMARKET, ItemMarket);
            On(EPAKCETCMD.REQ_ITEMLIST_INMARKET, ItemListInMarket);
            On(EPAKCETCMD.REQ_SELLITEM_INMARKET, SellItemInMarket);
            On(EPAKCETCMD.REQ_BUYITEM_INMARKET, BuyItemInMarket);
            On(EPAKCETCMD.REQ_RECVITEM_INMARKET, RecvItemInMarket);
            On(EPAKCETCMD.REQ_ITEMLOGLIST_INMARKET, ItemLogListInMarket);
        }

        static DATETIME_INFO Date(DateTime T)
        {
            return new DATETIME_INFO { Year = (ushort)T.Year, Month = (byte)T.Month, Day = (byte)T.Day, Hour = (byte)T.Hour, Min = (byte)T.Minute, Sec = (byte)T.Second };
        }

        /// <summary>The seconds a listing's sale has left (below 0: its time is over, it is no longer for sale).</summary>
        double LeftSeconds(Listing L) { return MarketRegSeconds - (DateTime.UtcNow - L.RegDt).TotalSeconds; }

        MARKETITEM_INFO MarketInfo(Listing L)
        {
            double Left = LeftSeconds(L);
            return new MARKETITEM_INFO
            {
                Idx = L.Idx, CharacterIdx = L.BuyerIdx, ItemId = L.Item.ItemId, Amount = L.Item.Amount, Enhanced = L.Item.Enhanced,
                Lev = L.Item.Lev, PriceId = (byte)PriceType(L), Price = (int)L.Price, RegDt = Date(L.RegDt),
                LeftTime = L.State == 0 ? (int)Math.Floor(Left) : 0
            };
        }

        void ItemMarket(Connection C, byte[] P)
        {
            Character Ch = C.Character;
            ANS_ITEMMARKET Ans = new ANS_ITEMMARKET { MaxItemCount = MARKET_MAX_ITEMS, RegTime = (MarketRegSeconds + 59) / 60 };
            if (Ch == null)
            {
                Ans.Header = H(EPAKCETCMD.ANS_ITEMMARKET, ERR_FAIL);
                Send(C, Ans);
                return;
            }
            foreach (Listing L in State.Market.Values)
            {
                if (L.SellerIdx != Ch.Idx) continue;
                if (L.State == 0) Ans.ItemCount++;
                else if (L.State == 1) Ans.SoldCount++;
            }
            Ans.Header = H(EPAKCETCMD.ANS_ITEMMARKET);
            Send(C, Ans);
        }

        /// <summary>ItemId 0: the asker's own listings (on sale and sold); else the listings on sale of ItemId (Lev/Enhanced 0 match any), after Idx.</summary>
        void ItemListInMarket(Connection C, byte[] P)
        {
            REQ_ITEMLISTINMARKET Req = Read<REQ_ITEMLISTINMARKET>(P);
            Character Ch = C.Character;
            List<MARKETITEM_INFO> L = new List<MARKETITEM_INFO>();
            if (Ch != null)
            {
                List<ulong> Keys = new List<ulong>(State.Market.Keys);
                Keys.Sort();
                foreach (ulong K in Keys)
                {
                    Listing M = State.Market[K];
                    if (M.Idx <= Req.Idx || L.Count >= MARKET_PAGE) continue;
                    if (Req.ItemId == 0)
                    {
                        if (M.SellerIdx == Ch.Idx && M.State < 2) L.Add(MarketInfo(M));
                    }
                    else if (M.State == 0 && LeftSeconds(M) >= 0 && M.Item.ItemId == Req.ItemId && (Req.Lev == 0 || M.Item.Lev == Req.Lev) && (Req.Enhanced == 0 || M.Item.Enhanced == Req.Enhanced))
                        L.Add(MarketInfo(M));
                }
            }
            Send(C, new ANS_ITEMLISTINMARKET { Header = H(EPAKCETCMD.ANS_ITEMLIST_INMARKET, Ch == null ? ERR_FAIL : (short)0), MarketItemNum = (ushort)L.Count }, L);
        }

        /// <summary>REQ_SELLITEM_INMARKET: the whole stack in Pos goes on sale for Price gold.</summary>
        void SellItemInMarket(Connection C, byte[] P)
        {
            REQ_SELLITEMINMARKET Req = Read<REQ_SELLITEMINMARKET>(P);
            Character Ch = C.Character;
            Item I = Ch == null ? null : Ch.ItemAt(Req.Pos);
            int OnSale = 0;
            if (Ch != null) foreach (Listing M in State.Market.Values) if (M.SellerIdx == Ch.Idx && M.State == 0) OnSale++;
            short Rtn = I == null || !IsBagPos(Ch, Req.Pos) ? ERR_NOT_FOUND : (Req.Price <= 0 || Req.Price > int.MaxValue ? ERR_FAIL : (OnSale >= MARKET_MAX_ITEMS ? ERR_FULL : (short)0));
            if (Rtn < 0)
            {
                Send(C, new ANS_SELLITEMINMARKET { Header = H(EPAKCETCMD.ANS_SELLITEM_INMARKET, Rtn) });
                return;
            }
            Ch.Items.Remove(Req.Pos);
            Listing L = new Listing { Idx = State.NewListingIdx(), SellerIdx = Ch.Idx, Item = I, Price = Req.Price, RegDt = DateTime.UtcNow };
            State.Market[L.Idx] = L;
            ITEM_INFO Gone = I.Info(); Gone.Amount = 0;
            Send(C, new ANS_SELLITEMINMARKET { Header = H(EPAKCETCMD.ANS_SELLITEM_INMARKET), Idx = L.Idx, ItemInfo = Gone });
        }

        /// <summary>REQ_BUYITEM_INMARKET: the buyer pays the price and gets the item; the seller (if online) hears of the sale.</summary>
        void BuyItemInMarket(Connection C, byte[] P)
        {
            REQ_BUYITEMINMARKET Req = Read<REQ_BUYITEMINMARKET>(P);
            Character Ch = C.Character;
            Listing L;
            short Rtn = 0;
            if (Ch == null || !State.Market.TryGetValue(Req.Idx, out L) || L.State != 0 || LeftSeconds(L) < 0) { Rtn = ERR_NOT_FOUND; L = null; }
            else if (L.SellerIdx == Ch.Idx) Rtn = ERR_FAIL;
            else if (Ch.Point(PriceType(L)) < L.Price) Rtn = ERR_NOT_ENOUGH;
            else if (State.FreeSlot(Ch) == 0) Rtn = ERR_FULL;
            if (Rtn < 0)
            {
                Send(C, new ANS_BUYITEMINMARKET { Header = H(EPAKCETCMD.ANS_BUYITEM_INMARKET, Rtn), Idx = Req.Idx });
                return;
            }
            ushort Type = PriceType(L);
            Ch.Points[Type] = Ch.Point(Type) - L.Price;
            List<Item> Got = State.AddItem(Ch, L.Item.ItemId, L.Item.Amount);
            L.State = 1;
            L.BuyerIdx = Ch.Idx;
            State.MarketLogs.Add(new MarketLog { Idx = L.Idx, CharacterIdx = L.SellerIdx, Listing = L, State = 1 });
            State.MarketLogs.Add(new MarketLog { Idx = L.Idx, CharacterIdx = Ch.Idx, Listing = L, State = 2 });
            List<ITEM_INFO> Items = Got.ConvertAll(x => x.Info());
            Send(C, new ANS_BUYITEMINMARKET { Header = H(EPAKCETCMD.ANS_BUYITEM_INMARKET), Idx = L.Idx, ItemNum = (ushort)Items.Count, PointNum = 1 }, Items, Ch.PointInfo(Type));
            Connection Seller = ConnectionOf(L.SellerIdx);
            if (Seller != null)
                Send(Seller, new SYN_BUYITEMINMARKET { Header = H(EPAKCETCMD.SYN_BUYITEM_INMARKET), Idx = L.Idx, ItemId = L.Item.ItemId });
        }

        /// <summary>REQ_RECVITEM_INMARKET: the seller collects: the pay of a sold listing, or the item of one still on sale (taken off).</summary>
        void RecvItemInMarket(Connection C, byte[] P)
        {
            REQ_RECVITEMINMARKET Req = Read<REQ_RECVITEMINMARKET>(P);
            Character Ch = C.Character;
            Listing L;
            if (Ch == null || !State.Market.TryGetValue(Req.Idx, out L) || L.SellerIdx != Ch.Idx || L.State > 1)
            {
                Send(C, new ANS_RECVITEMINMARKET { Header = H(EPAKCETCMD.ANS_RECVITEM_INMARKET, ERR_NOT_FOUND), Idx = Req.Idx });
                return;
            }
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            if (L.State == 1)
            {
                ushort Type = PriceType(L);
                Ch.Points[Type] = Ch.Point(Type) + SellerPay(L);
                Points.Add(Ch.PointInfo(Type));
            }
            else
            {
                List<Item> Got = State.AddItem(Ch, L.Item.ItemId, L.Item.Amount);
                if (Got == null)
                {
                    Send(C, new ANS_RECVITEMINMARKET { Header = H(EPAKCETCMD.ANS_RECVITEM_INMARKET, ERR_FULL), Idx = Req.Idx });
                    return;
                }
                Items = Got.ConvertAll(x => x.Info());
            }
            L.State = 2;
            State.Market.Remove(L.Idx);
            Send(C, new ANS_RECVITEMINMARKET { Header = H(EPAKCETCMD.ANS_RECVITEM_INMARKET), Idx = L.Idx, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count }, Items, Points);
        }

        void ItemLogListInMarket(Connection C, byte[] P)
        {
            REQ_ITEMLOGLISTINMARKET Req = Read<REQ_ITEMLOGLISTINMARKET>(P);
            Character Ch = C.Character;
            List<MARKETITEMLOG_INFO> L = new List<MARKETITEMLOG_INFO>();
            if (Ch != null)
            {
                foreach (MarketLog Log_ in State.MarketLogs)
                {
                    if (Log_.CharacterIdx != Ch.Idx || Log_.Idx <= Req.Idx || L.Count >= MARKET_PAGE) continue;
                    Listing M = Log_.Listing;
                    L.Add(new MARKETITEMLOG_INFO
                    {
                        Idx = M.Idx, CharacterIdx = M.BuyerIdx, ItemId = M.Item.ItemId, Amount = M.Item.Amount,
                        Enhanced = M.Item.Enhanced, Lev = M.Item.Lev, PriceId = (byte)PriceType(M), Price = (int)M.Price, RegDt = Date(M.RegDt), State = Log_.State
                    });
                }
            }
            Send(C, new ANS_ITEMLOGLISTINMARKET { Header = H(EPAKCETCMD.ANS_ITEMLOGLIST_INMARKET, Ch == null ? ERR_FAIL : (short)0), MarketItemLogNum = (ushort)L.Count }, L);
        }
    }
}
