using System;

/// <summary>
/// What a character wears, per equip slot (EITEM_EQUIP): the item definition, its enhance level,
/// the enhance glow effect and the loaded model part. An empty slot holds null.
/// </summary>
public class CEquipItemInfo
{
    public class CItemInfo : ICloneable
    {
        public SItemDEF? Def;
        public byte Enhance;
        public CEffect EnhanceEff;          // the glow of this model's weapon
        public CPartsInfo PartsInfo;        // the model part loaded for this slot
        public bool bBasePartsActive;       // keep the body's base part visible under it

        /// <summary>
        /// A copy of what is worn (definition, enhance, base part), without this model's effect
        /// and part, for dressing another model.
        /// </summary>
        public object Clone()
        {
            CItemInfo Copy = new CItemInfo();
            Copy.Def = Def;
            Copy.Enhance = Enhance;
            Copy.bBasePartsActive = bBasePartsActive;
            return Copy;
        }
    }

    public CItemInfo[] ItemInfo = new CItemInfo[(int)EITEM_EQUIP.MAX_EQUIP];

    public CItemInfo this[EITEM_EQUIP Type]
    {
        get { return ItemInfo[(int)Type]; }
    }

    /// <summary>Wears Def in the slot; a null Def empties it (its glow ends).</summary>
    public void SetItem(EITEM_EQUIP Type, byte Enhance, SItemDEF? Def = null, bool bBasePartsActive = false)
    {
        if (Def.HasValue == false)
        {
            Clear(Type);
            return;
        }

        CItemInfo Info = ItemInfo[(int)Type];
        if (Info == null)
        {
            Info = new CItemInfo();
            ItemInfo[(int)Type] = Info;
        }
        Info.Def = Def;
        Info.Enhance = Enhance;
        Info.bBasePartsActive = bBasePartsActive;
    }

    public bool IsEquipment(EITEM_EQUIP Type)
    {
        CItemInfo Info = ItemInfo[(int)Type];
        return Info != null && Info.Def.HasValue;
    }

    /// <summary>True when the slot's model part is loaded.</summary>
    public bool IsLoadModel(EITEM_EQUIP Type)
    {
        return IsEquipment(Type) && ItemInfo[(int)Type].PartsInfo != null;
    }

    /// <summary>True when the item in slot Index has a model to load (counts towards the model's load total).</summary>
    public bool IsLoadModelCnt(int Index)
    {
        if (Index < 0 || Index >= ItemInfo.Length)
            return false;
        CItemInfo Info = ItemInfo[Index];
        return Info != null && Info.Def.HasValue && Info.Def.Value.ModelId != 0;
    }

    /// <summary>Drops the slot's enhance level and ends its glow.</summary>
    public void SetEnchantZero(EITEM_EQUIP Type)
    {
        CItemInfo Info = ItemInfo[(int)Type];
        if (Info == null)
            return;
        Info.Enhance = 0;
        if (Info.EnhanceEff != null)
        {
            Info.EnhanceEff.EffectEnd();
            Info.EnhanceEff = null;
        }
    }

    public void Clear(EITEM_EQUIP Type)
    {
        SetEnchantZero(Type);
        ItemInfo[(int)Type] = null;
    }

    public void ClearAll()
    {
        for (int i = 0; i < ItemInfo.Length; ++i)
            Clear((EITEM_EQUIP)i);
    }
}
