using System;
using UnityEngine;

/// <summary>
/// The model shown in the hero menu, the making window and the character-info popup
/// (Global.ViewCharacter): a character dressed from equip info, with wing, vehicle, transform and
/// a pet model, placed in front of a UI camera between two corner transforms.
/// </summary>
public class CViewModel
{
    const string VIEW_LAYER = "UI3D";
    static readonly Vector3 VIEW_POS = new Vector3(-100f, -1f, -100f);

    CCharacter m_Model;
    GameObject m_Pet;
    Animation m_PetAnimation;
    float m_Zoom = 60f;
    Camera m_Camera;
    ECHARACTER_CLASS m_Class;

    public CCharacter Model { get { return m_Model; } }
    public CBaseModelControl ModelUnit { get { return (m_Model != null) ? m_Model.Unit : null; } }

    // ---- model -------------------------------------------------------------------------

    /// <summary>Makes the hero's model (race, gender, class, face and hair) once per login.</summary>
    public void CreateHeroModel(ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, byte Face, byte Hair)
    {
        DeleteModel();

        m_Model = new CCharacter();
        CreateModelData Data = new CreateModelData();
        Data.m_Name = "ViewCharacter";
        Data.m_ModelId = (uint)Race;
        Data.m_Gender = Gender;
        Data.m_ModelType = EMODEL_TYPE.MODEL_PLAYER;
        Data.m_Pos = VIEW_POS;
        m_Model.Init(ref Data);
        CBaseModelControl.Create(m_Model, Data, VIEW_LAYER);
        UnityEngine.Object.DontDestroyOnLoad(m_Model.Unit.gameObject);
        SetDefaultParts(Gender, Race, Class, Face, Hair);
    }

    /// <summary>Sets the body the equipment goes on (the viewed character's look).</summary>
    public void SetDefaultParts(ECHARACTER_GENDER Gender, ECHARACTER_RACE Race, ECHARACTER_CLASS Class, byte Face, byte Hair)
    {
        if (m_Model == null)
            CreateHeroModel(Gender, Race, Class, Face, Hair);
        m_Class = Class;
        m_Model.ObjectInfo.m_Gender = (byte)Gender;
        m_Model.ObjectInfo.m_Race = (ushort)Race;
        m_Model.ObjectInfo.m_Class = (ushort)Class;
        m_Model.ObjectInfo.m_Face = Face;
        m_Model.ObjectInfo.m_Hair = Hair;
    }

    public void DeleteModel()
    {
        if (m_Model == null)
            return;
        m_Model.ModelDestroy();
        if (m_Model.Unit != null)
            UnityEngine.Object.Destroy(m_Model.Unit.gameObject);
        m_Model = null;
    }

    /// <summary>Places the model between the corners LeftTop and RightBottom, seen by Cam.</summary>
    public void ShowModel(Camera Cam, Transform LeftTop, Transform RightBottom)
    {
        if (ModelUnit == null)
            return;
        m_Camera = Cam;
        Vector3 Center = (LeftTop.position + RightBottom.position) * 0.5f;
        ModelUnit.UnitTransform.position = Center + new Vector3(0f, 0f, m_Zoom * 0.01f);
        ModelUnit.gameObject.SetActive(true);
    }

    public void HideModel()
    {
        if (ModelUnit != null)
            ModelUnit.gameObject.SetActive(false);
        m_Camera = null;
    }

    /// <summary>Distance of the view (a field-of-view like value: larger is farther).</summary>
    public void SetModelZoom(float Zoom)
    {
        m_Zoom = Zoom;
        if (ModelUnit != null)
            ModelUnit.UnitTransform.localScale = Vector3.one * (60f / Mathf.Max(1f, Zoom));
    }

    /// <summary>Turns the model by the given angles (a drag on the view).</summary>
    public static void SetModelRotation(ref CBaseModelControl Unit, float X, float Y, float Z)
    {
        if (Unit == null)
            return;
        Transform T = (Unit.m_ModelTransform != null) ? Unit.m_ModelTransform : Unit.UnitTransform;
        T.localEulerAngles = T.localEulerAngles + new Vector3(X, Y, Z);
    }

    public void SetCharacterOption(ECHARACTER_OPTION Option)
    {
        if (m_Model != null)
            m_Model.ObjectState.SetCharacterOption(Option);
    }

    /// <summary>The class's select-screen idle animation.</summary>
    public void SetSelectAni(ECHARACTER_CLASS Class)
    {
        m_Class = Class;
        if (ModelUnit != null && ModelUnit.m_AniContorl != null)
            ModelUnit.m_AniContorl.Play(ModelUnit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
    }

    // ---- equipment ---------------------------------------------------------------------

    /// <summary>Wears one slot's item as the hero wears it.</summary>
    public void ItemEquip(CEquipItemInfo.CItemInfo Info)
    {
        if (m_Model == null || Info == null || Info.Def.HasValue == false)
            return;
        SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit(Info.Def.Value.LimitId);
        if (Limit.HasValue == false)
            return;
        m_Model.ItemEquip((EITEM_EQUIP)Limit.Value.Equip, Info.bBasePartsActive, true, true, Info.Enhance, Info.Def, true);
    }

    /// <summary>
    /// Wears a whole set; Only limits it to one slot (MAX_EQUIP: all), bHelmet shows the head piece.
    /// </summary>
    public void ItemEquip(CEquipItemInfo.CItemInfo[] Infos, bool bHelmet, EITEM_EQUIP Only)
    {
        if (Infos == null)
            return;
        for (int i = 0; i < Infos.Length; ++i)
        {
            if (Only != EITEM_EQUIP.MAX_EQUIP && i != (int)Only)
                continue;
            if (bHelmet == false && (i == (int)EITEM_EQUIP.EQUIP_SLOT_HEAD || i == (int)EITEM_EQUIP.EQUIP_SLOT_COS_HEAD))
                continue;
            ItemEquip(Infos[i]);
        }
    }

    /// <summary>Dresses the model in a viewed character's items (by their slot).</summary>
    public void ItemEquip(CItem[] Items)
    {
        if (m_Model == null || Items == null)
            return;
        for (int i = 0; i < Items.Length; ++i)
        {
            CItem Item = Items[i];
            if (Item == null || Item.ItemDef.HasValue == false || Item.ItemLimit.HasValue == false)
                continue;
            m_Model.ItemEquip((EITEM_EQUIP)Item.ItemLimit.Value.Equip, false, true, true, Item.GetEnhanced(), Item.ItemDef, true);
        }
    }

    /// <summary>Re-dresses the model from the hero's equip info.</summary>
    public void ChangeItemEquip(CEquipItemInfo.CItemInfo[] Infos)
    {
        RemoveEquipmentAll();
        ItemEquip(Infos, true, EITEM_EQUIP.MAX_EQUIP);
    }

    public void RemoveEquipmentModel(EITEM_EQUIP Type)
    {
        if (m_Model != null)
            m_Model.ItemRemoveEquip(Type, false);
    }

    public void RemoveEquipmentAll()
    {
        if (m_Model == null)
            return;
        for (int i = 0; i < (int)EITEM_EQUIP.EQUIP_SLOT_END; ++i)
        {
            if (m_Model.EquipItemInfo.IsEquipment((EITEM_EQUIP)i))
                m_Model.ItemRemoveEquip((EITEM_EQUIP)i, false);
        }
    }

    // ---- wing, vehicle, transform --------------------------------------------------------

    /// <summary>Shows a wing of that grade and costume (NONE removes it).</summary>
    public void AddWing(EWING_STATE State, ushort Grade, ushort CostumeId = 0, bool bAsync = true)
    {
        if (m_Model == null)
            return;
        if (State == EWING_STATE.NONE || Grade == 0)
        {
            m_Model.WingRemoveEquip(true);
            return;
        }
        if (m_Model.Wing == null)
            m_Model.CreateWing();
        m_Model.Wing.State = State;
        m_Model.Wing.m_WingDef = IGlobal.DataMgr.GetWing(Grade);
        m_Model.Wing.CostumeID = CostumeId;
        m_Model.WingEquip(false, bAsync, true);
    }

    public void SetVehicle(SItemDEF? VehicleItem)
    {
        if (m_Model != null && m_Model.Vehicle != null)
            m_Model.Vehicle.SetVehicle(VehicleItem);
    }

    public void VehicleStart()
    {
        if (m_Model != null && m_Model.Vehicle != null)
            m_Model.Vehicle.VehicleStart();
    }

    public void VehicleEnd()
    {
        if (m_Model != null && m_Model.Vehicle != null)
            m_Model.Vehicle.VehicleEnd();
    }

    public void SetVehicleIdle()
    {
        if (m_Model != null && m_Model.Vehicle != null)
            m_Model.Vehicle.VehicleIdle();
    }

    /// <summary>The second idle of the preview's idle cycle; the vehicle model has one idle clip.</summary>
    public void SetVehicleIdle1()
    {
        SetVehicleIdle();
    }

    public void MoveStartCall()
    {
        if (m_Model != null && m_Model.Vehicle != null)
            m_Model.Vehicle.MoveStartCall();
    }

    /// <summary>Shows a transform (0: back to the character).</summary>
    public void TransformEquip(ushort TransformId, byte Lev)
    {
        if (m_Model == null)
            return;
        if (TransformId == 0)
        {
            m_Model.TransformMgr.UnTransform();
            return;
        }
        m_Model.TransformMgr.SetTransform(IGlobal.DataMgr.GetTransformDef(TransformId, Lev));
        m_Model.TransformMgr.Transform();
    }

    // ---- pet ---------------------------------------------------------------------------

    /// <summary>Loads the pet model beside the view; Loaded runs once it is there.</summary>
    public void CreatePetModel(ushort ModelId, Vector3 Pos, Action Loaded)
    {
        DeletePetModel();
        GameObject Prefab = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_PREFABS, IGlobal.DataMgr.GetModelFileName(ModelId, false)) as GameObject;
        if (Prefab == null)
            return;
        m_Pet = UnityEngine.Object.Instantiate(Prefab);
        m_Pet.transform.position = Pos;
        m_PetAnimation = m_Pet.GetComponentInChildren<Animation>();
        if (Loaded != null)
            Loaded();
    }

    public void PetAni(ECommonAnimationID Ani, WrapMode Mode)
    {
        if (m_PetAnimation == null)
            return;
        m_PetAnimation.wrapMode = Mode;
        m_PetAnimation.Play(Ani.ToString());
    }

    public void DeletePetModel()
    {
        if (m_Pet != null)
            UnityEngine.Object.Destroy(m_Pet);
        m_Pet = null;
        m_PetAnimation = null;
    }
}
