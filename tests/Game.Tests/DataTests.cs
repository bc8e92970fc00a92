/*
 * Checks that the game's data tables, patch texts, sound effects, window prefabs and text-bearing
 * UI controls work once World has set up a scene. Each fact first builds its own scene with
 * World.LoadedScene or World.NewScene, which fills the shared IGlobal managers that the assertions
 * read. Because facts share those globals, none can rely on state left by another. Work that
 * finishes on later frames is awaited with EngineHost.RunUntil or RunFrames. The last fact also
 * scans the game's sources for literal interface text ids and checks that every one resolves in
 * each offered language.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The data manager, the resource manager, sound and the interface-text controls, as the game
// reaches them through IGlobal.
public class DataTests
{
    [Fact]
    public void TablesLoadFromTheBundlesAndAnswerLookups()
    {
        // Lookups below need loaded tables; m_bIsLoad confirms that this scene setup loaded them.
        World.LoadedScene();
        CDataManager Data = IGlobal.DataMgr;
        Assert.True(Data.m_bIsLoad);

        // GetItemDef returns a nullable struct, so an unknown id such as 65000 gives null rather
        // than a default row.
        SItemDEF? Sword = Data.GetItemDef(1);
        Assert.True(Sword.HasValue);
        Assert.Equal(1001u, Sword.Value.NameId);
        Assert.Equal(100u, Sword.Value.Price);
        Assert.Equal((ushort)99, Data.GetItemDef(2).Value.Amount);
        Assert.Null(Data.GetItemDef(65000));

        // The item row holds only NameId, and GetNameText turns that id into the display string.
        Assert.Equal("Iron Sword", Data.GetNameText(Sword.Value.NameId));
        Assert.Equal("Quit the game?", Data.GetInterFaceText(103));
        // An unknown interface id gives an "Err-INTERFACE-" string carrying the id rather than
        // null. The last fact finds missing ids by that "Err-" prefix.
        Assert.Equal("Err-INTERFACE-777", Data.GetInterFaceText(777));
        // Id 0 is the exception: it gives null, not the error string.
        Assert.Null(Data.GetInterFaceText(0));
        Assert.Equal("sfx_ui_click", Data.GetFileListPath(1));
    }

    [Fact]
    public void PatchTextsLoadFromResources()
    {
        World.NewScene();
        // Patch texts come from their own list, which must be loaded for a language before
        // GetPatchText answers. Here id 103 words the same as interface text 103.
        IGlobal.DataMgr.LoadPatchTextList(ELANGUAGE_TYPE.eng);
        Assert.Equal("Quit the game?", IGlobal.DataMgr.GetPatchText(103));
    }

    [Fact]
    public void SoundPlaysAnEffectByFileListId()
    {
        GameObject GameMgr = World.LoadedScene();
        // Adding the component is enough to make it IGlobal.SoundAction, as the Same check shows.
        CSoundAction Sound = GameMgr.AddComponent<CSoundAction>();
        Assert.Same(Sound, IGlobal.SoundAction);

        Sound.PlaySFX(1u);
        // Playback happens on a later frame, and m_SESource is checked for null before playCount
        // is read. The clip played for id 1 is the one GetFileListPath(1) names.
        Assert.True(EngineHost.RunUntil(() => Sound.m_SESource != null && Sound.m_SESource.playCount == 1, 100));
        Assert.Equal("sfx_ui_click", Sound.m_SESource.lastPlayedClip.name);

        // With effects off nothing is played.
        Sound.IsSE = false;
        Sound.PlaySFX(1u);
        // Five frames give any play time to happen; playCount staying at 1 shows that IsSE gates
        // PlaySFX.
        EngineHost.RunFrames(5);
        Assert.Equal(1, Sound.m_SESource.playCount);
    }

    [Fact]
    public void AWindowPrefabLoadsByIdUnderItsParent()
    {
        World.NewScene();
        GameObject Root = new GameObject("UI Root");
        // LoadWindow returns an object, so the cast is needed; the prefab named after the window
        // id is created under Root.
        GameObject Window = IGlobal.ResMgr.LoadWindow(EWINDOW_ID.EWINDOW_14, Root) as GameObject;
        Assert.NotNull(Window);
        Assert.Same(Root.transform, Window.transform.parent);
        Assert.NotNull(Window.transform.Find("m_Label").GetComponent<UILabel>());
        // The same name under path kind 200 finds nothing, and Resources_Load answers null instead
        // of throwing.
        Assert.Null(IGlobal.ResMgr.Resources_Load((ERESOURCE_PATH)200, "EWINDOW_14"));
    }

    [Fact]
    public void ButtonsAndLabelsTakeTheirInterfaceText()
    {
        World.LoadedScene();
        GameObject Button = new GameObject("Button");
        // The object stays inactive while components are added, so the control's setup runs only
        // after m_InterfaceTextID is set; activating it fills the child label at once.
        Button.SetActive(false);
        UILabel Caption = NGUITools.AddChild(Button).AddComponent<UILabel>();
        Button.AddComponent<UIButton>();
        Button.AddComponent<CButtonControl>().m_InterfaceTextID = 103;
        Button.SetActive(true);
        Assert.Equal("Quit the game?", Caption.text);

        GameObject Label = new GameObject("Label");
        Label.SetActive(false);
        UILabel Text = Label.AddComponent<UILabel>();
        Label.AddComponent<CLabelControl>().m_InterfaceTextID = 2;
        Label.SetActive(true);
        // The label control sets its text and then removes itself within these frames, which the
        // final null check confirms.
        EngineHost.RunFrames(2);
        Assert.Equal("Cancel", Text.text);
        Assert.Null(Label.GetComponent<CLabelControl>());
    }

    [Fact]
    public void EveryTableLoadsAndEveryLiteralTextIdResolvesInEachOfferedLanguage()
    {
        List<string> Missing = new List<string>();
        // A missing table shows only as a log line starting "TextAsset == null" whose last word is
        // the asset name, so the handler collects those names.
        Application.LogCallback Log = (Text, Stack, Type) => { if (Text.StartsWith("TextAsset == null")) Missing.Add(Text.Split(' ').Last()); };
        Application.logMessageReceived += Log;
        // The finally block detaches the handler even if loading throws, so later logging cannot
        // feed this list.
        try { World.LoadedScene(); }
        finally { Application.logMessageReceived -= Log; }
        Assert.Empty(Missing);

        // Every id the code passes to the interface text lookup as a number (also through a button's text or a menu entry).
        HashSet<uint> Ids = new HashSet<uint>();
        // The regex captures the digits after GetInterFaceText(, SetText( or "InterfaceMsgID =",
        // allowing a (uint) cast, parentheses and a u suffix. For example,
        // "GetInterFaceText((uint)103u)" yields 103. Ids passed through variables are not caught.
        foreach (string File_ in Directory.GetFiles(Path.Combine(World.Root, "001_part", "src"), "*.cs", SearchOption.AllDirectories))
            foreach (Match M in Regex.Matches(File.ReadAllText(File_), @"(?:GetInterFaceText|SetText|InterfaceMsgID =)\s*\(?\s*\(?(?:uint\))?\s*(\d+)u?\b"))
                Ids.Add(uint.Parse(M.Groups[1].Value));
        // The floor on the count keeps a scan that matches too little from passing with nothing
        // checked.
        Assert.True(Ids.Count > 250);

        CDataManager Data = IGlobal.DataMgr;
        foreach (ELANGUAGE_TYPE Language in GlobalLocal.GetLanguageList().Reverse())
        {
            // The current text for id 2 is kept so that the wait can tell when the new language's
            // table has taken over; each offered language must word it differently.
            string Cancel = Data.GetInterFaceText(2);
            foreach (EDATA_IN_ASSET_NAME Table in new[] { EDATA_IN_ASSET_NAME.interfacetextlist, EDATA_IN_ASSET_NAME.nametextlist, EDATA_IN_ASSET_NAME.gametextlist })
                Data.LoadAssetDynamicText(Table, Language);
            Assert.True(EngineHost.RunUntil(() => Data.GetInterFaceText(2) != Cancel, 300));
            // The extra frames give the two other tables, whose change is not watched, time to
            // finish loading.
            EngineHost.RunFrames(5);
            Data.LoadPatchTextList(Language);
            Assert.NotNull(Data.GetPatchText(30000));
            Assert.Empty(Ids.Select(Data.GetInterFaceText).Where(Text => Text.StartsWith("Err-")));
            // Field 1000's name is checked through its NameId in each language as well.
            Assert.DoesNotContain("Err-", Data.GetNameText(Data.GetFieldDef(1000).Value.NameId));
        }
    }
}
