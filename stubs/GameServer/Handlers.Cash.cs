// Stands in for the game's server: the server stand-in's cash shop (list, buy with a game currency),
// store payments (payload, purchase, cancel, log, withdraw: a store that never paid gets no goods)
// and coupons.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;

namespace GameServer
{
    public partial class Server
    {
        public const short ERR_NOT_PAID = -7;
        public const long COUPON_CRISTALS = 100;

        void RegisterCash()
        {
            On(EPAKCETCMD.REQ_CASHITEMLIST, CashItemList);
            On(EPAKCETCMD.REQ_BUYCASHITEM, BuyCashItem);
            On(EPAKCETCMD.REQ_PAYMENT_PAYLOAD, PaymentPayload);
            On(EPAKCETCMD.REQ_PAYMENT_PURCHASE_PRODUCT, PaymentPurchaseProduct);
            On(EPAKCETCMD.REQ_CANCEL_PAYMENT_PURCHASE, CancelPaymentPurchase);
            On(EPAKCETCMD.REQ_PAYMENT_LOG_LIST, PaymentLogList);
            On(EPAKCETCMD.REQ_WITHDRAW_PAYMENT, WithdrawPayment);
            On(EPAKCETCMD.REQ_RECV_COUPON, RecvCoupon);
        }

        ushort Bought(Character Ch, ushort ProductId)
        {
            ushort N;
            return Ch.CashBuyCount.TryGetValue(ProductId, out N) ? N : (ushort)0;
        }

        void CashItemList(Connection C, byte[] P)
        {
            REQ_CASHITEMLIST Req = Read<REQ_CASHITEMLIST>(P);
            Character Ch = C.Character;
            List<CASHSHOPITEM> L = new List<CASHSHOPITEM>();
            if (Ch != null)
                foreach (Product Pr in State.Products)
                    if (Req.Category == 0 || Pr.Category == Req.Category)
                        L.Add(new CASHSHOPITEM { Category = Pr.Category, ProductId = Pr.ProductId, BuyCount = Bought(Ch, Pr.ProductId), LeftTime = 0 });
            Send(C, new ANS_CASHITEMLIST { Header = H(EPAKCETCMD.ANS_CASHITEMLIST, Ch == null ? ERR_FAIL : (short)0), ShopType = Req.ShopType, Category = Req.Category, CashItemNum = (ushort)L.Count }, L);
        }

        /// <summary>Gives a product's goods (items into the bag, points onto the balance); the changed slots go to Items, the changed balances to Points.</summary>
        bool Deliver(Character Ch, Product Pr, List<ITEM_INFO> Items, List<POINT_INFO> Points)
        {
            foreach (SCashProductitemList G in Pr.Goods)
            {
                if (G.Type == (byte)EPROPERTY_TYPE.POINT)
                {
                    Ch.Points[G.Id] = Ch.Point(G.Id) + G.Amount;
                    Points.Add(Ch.PointInfo(G.Id));
                    continue;
                }
                List<Item> Got = State.AddItem(Ch, G.Id, Math.Max(1u, G.Amount));
                if (Got == null)
                    return false;
                foreach (Item I in Got) Items.Add(I.Info());
            }
            Ch.CashBuyCount[Pr.ProductId] = (ushort)(Bought(Ch, Pr.ProductId) + 1);
            return true;
        }

        /// <summary>REQ_BUYCASHITEM: the product's price is paid in its currency and its goods given; a product sold for cash (real money) only goes through the store.</summary>
        void BuyCashItem(Connection C, byte[] P)
        {
            REQ_BUYCASHITEM Req = Read<REQ_BUYCASHITEM>(P);
            Character Ch = C.Character;
            Product Pr = State.Products.Find(x => x.ProductId == Req.ProductId);
            short Rtn = Ch == null || Pr == null ? ERR_NOT_FOUND
                : (Pr.PriceType == (ushort)EPOINT_TYPE.CASH ? ERR_FAIL
                : (Pr.MaxBuy != 0 && Bought(Ch, Pr.ProductId) >= Pr.MaxBuy ? ERR_EXISTS
                : (Ch.Point(Pr.PriceType) < Pr.Price ? ERR_NOT_ENOUGH
                : (State.FreeSlot(Ch) == 0 ? ERR_FULL : (short)0))));
            if (Rtn < 0)
            {
                Send(C, new ANS_BUYCASHITEM { Header = H(EPAKCETCMD.ANS_BUYCASHITEM, Rtn), ProductId = Req.ProductId });
                return;
            }
            Ch.Points[Pr.PriceType] = Ch.Point(Pr.PriceType) - Pr.Price;
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO> { Ch.PointInfo(Pr.PriceType) };
            Deliver(Ch, Pr, Items, Points);
            Send(C, new ANS_BUYCASHITEM { Header = H(EPAKCETCMD.ANS_BUYCASHITEM), ProductId = Pr.ProductId, InitTime = 0, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count }, Items, Points);
            CountEventBuy(C, Pr.Category);
        }

        /// <summary>REQ_PAYMENT_PAYLOAD: an order for the product is opened; its payload goes to the store.</summary>
        void PaymentPayload(Connection C, byte[] P)
        {
            REQ_PAYMENTPAYLOAD Req = Read<REQ_PAYMENTPAYLOAD>(P);
            Character Ch = C.Character;
            Product Pr = State.Products.Find(x => x.ProductId == Req.ProductId);
            if (Ch == null || Pr == null)
            {
                Send(C, new ANS_PAYMENTPAYLOAD { Header = H(EPAKCETCMD.ANS_PAYMENT_PAYLOAD, ERR_NOT_FOUND), ProductId = Req.ProductId });
                return;
            }
            Order O = new Order { Idx = State.NewOrderIdx(), CharacterIdx = Ch.Idx, ProductId = Pr.ProductId, Payload = "LB" + Guid.NewGuid().ToString("N").Substring(0, 20), RegDt = DateTime.UtcNow };
            State.Orders.Add(O);
            Send(C, new ANS_PAYMENTPAYLOAD { Header = H(EPAKCETCMD.ANS_PAYMENT_PAYLOAD), ProductId = Pr.ProductId, szPayload = O.Payload });
        }

        /// <summary>
        /// REQ_PAYMENT_PURCHASE_PRODUCT: only an open order of ours with the store's purchase token
        /// counts as paid; then the goods are delivered. Without a token the store did not take the
        /// money, and the answer is ERR_NOT_PAID.
        /// </summary>
        void PaymentPurchaseProduct(Connection C, byte[] P)
        {
            REQ_PAYMENTPURCHASEPRODUCT Req = Read<REQ_PAYMENTPURCHASEPRODUCT>(P);
            Character Ch = C.Character;
            Order O = State.Orders.Find(x => x.Payload == Req.szPayload && Ch != null && x.CharacterIdx == Ch.Idx);
            Product Pr = O == null ? null : State.Products.Find(x => x.ProductId == O.ProductId);
            short Rtn = O == null || Pr == null ? ERR_NOT_FOUND : (O.State != 0 ? ERR_EXISTS : (string.IsNullOrEmpty(Req.szPurchaseToken) ? ERR_NOT_PAID : (short)0));
            List<ITEM_INFO> Items = new List<ITEM_INFO>();
            List<POINT_INFO> Points = new List<POINT_INFO>();
            if (Rtn == 0 && !Deliver(Ch, Pr, Items, Points)) Rtn = ERR_FULL;
            if (Rtn < 0)
            {
                Send(C, new ANS_PAYMENTPURCHASEPRODUCT { Header = H(EPAKCETCMD.ANS_PAYMENT_PURCHASE_PRODUCT, Rtn), ProductId = O == null ? (ushort)0 : O.ProductId });
                return;
            }
            O.State = 1;
            Send(C, new ANS_PAYMENTPURCHASEPRODUCT { Header = H(EPAKCETCMD.ANS_PAYMENT_PURCHASE_PRODUCT), ProductId = Pr.ProductId, ItemNum = (ushort)Items.Count, PointNum = (ushort)Points.Count }, Items, Points);
        }

        void CancelPaymentPurchase(Connection C, byte[] P)
        {
            REQ_CANCELPAYMENTPURCHASE Req = Read<REQ_CANCELPAYMENTPURCHASE>(P);
            Character Ch = C.Character;
            Order O = State.Orders.Find(x => x.Payload == Req.szPayload && Ch != null && x.CharacterIdx == Ch.Idx && x.State == 0);
            if (O != null) O.State = 2;
            Send(C, new ANS_CANCELPAYMENTPURCHASE { Header = H(EPAKCETCMD.ANS_CANCEL_PAYMENT_PURCHASE, O == null ? ERR_NOT_FOUND : (short)0) });
        }

        public const ushort PAYMENT_LOG_PAGE = 20;

        void PaymentLogList(Connection C, byte[] P)
        {
            REQ_PAYMENTLOGLIST Req = Read<REQ_PAYMENTLOGLIST>(P);
            Character Ch = C.Character;
            List<PAYMENTLOG> L = new List<PAYMENTLOG>();
            if (Ch != null)
                foreach (Order O in State.Orders)
                    if (O.CharacterIdx == Ch.Idx && O.Idx > Req.LastIdx && L.Count < PAYMENT_LOG_PAGE)
                        L.Add(new PAYMENTLOG { Idx = O.Idx, CharIdx = O.CharacterIdx, ProductId = O.ProductId, State = O.State, RegDt = Date(O.RegDt), szOrderId = O.Payload });
            Send(C, new ANS_PAYMENTLOGLIST { Header = H(EPAKCETCMD.ANS_PAYMENT_LOG_LIST, Ch == null ? ERR_FAIL : (short)0), PageSize = PAYMENT_LOG_PAGE, PaymentLogNum = (ushort)L.Count }, L);
        }

        /// <summary>REQ_WITHDRAW_PAYMENT: goods of a paid order are delivered on purchase, so only a paid, undelivered order could be withdrawn: none here.</summary>
        void WithdrawPayment(Connection C, byte[] P)
        {
            REQ_WITHDRAWPAYMENT Req = Read<REQ_WITHDRAWPAYMENT>(P);
            Order O = State.Orders.Find(x => x.Idx == Req.Idx && C.Character != null && x.CharacterIdx == C.Character.Idx);
            Send(C, new ANS_WITHDRAWPAYMENT { Header = H(EPAKCETCMD.ANS_WITHDRAW_PAYMENT, O == null ? ERR_NOT_FOUND : (O.State == 1 ? ERR_EXISTS : ERR_NOT_PAID)), Idx = Req.Idx });
        }

        /// <summary>REQ_RECV_COUPON: a known serial pays COUPON_CRISTALS (the premium currency) once per character.</summary>
        void RecvCoupon(Connection C, byte[] P)
        {
            REQ_RECVCOUPON Req = Read<REQ_RECVCOUPON>(P);
            Character Ch = C.Character;
            string Serial = (Req.szSerial ?? "").Trim().ToUpperInvariant();
            short Rtn = Ch == null || !State.Coupons.Contains(Serial) ? ERR_NOT_FOUND : (Ch.UsedCoupons.Contains(Serial) ? ERR_EXISTS : (short)0);
            Send(C, new ANS_RECVCOUPON { Header = H(EPAKCETCMD.ANS_RECV_COUPON, Rtn) });
            if (Rtn < 0)
                return;
            Ch.UsedCoupons.Add(Serial);
            ushort Cristal = (ushort)EPOINT_TYPE.CRISTAL;
            Ch.Points[Cristal] = Ch.Point(Cristal) + COUPON_CRISTALS;
            Send(C, new SYN_UPDATEPOINT { Header = H(EPAKCETCMD.SYN_UPDATE_POINT), Type = Cristal, Balance = Ch.Point(Cristal) });
        }
    }
}
