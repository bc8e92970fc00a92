/*
 * Keeps the game's UI windows in a registry keyed by window id. A window is built on first request
 * from a prefab, placed under a root chosen by the id's range, and hidden, shown or destroyed
 * singly, as fixed groups or by sweeping id ranges. Beside it runs a back-button history: a stack
 * of entries, each an owning window with its own stack of popups, which PopDisplayStack unwinds
 * with per-id rules. Dialog boxes are instantiated under the popup root and registered with a
 * parent window through AddBox, and three of them are kept as reusable single instances. Win_Root
 * and PopUp_Root must be assigned before any window is built, and Init wires MarkCollect to the
 * asset bundle manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;


/// <summary>
/// Implements IMark itself: its MarkCollect forwards the call to every tracked window that also
/// implements IMark.
/// </summary>
public class CWindowManager : IMark {
    CWindowRoot m_WindowRoot;
    CPopUpRoot m_PopUpRoot;
	CNameCardRoot m_NameCardRoot;
	/// <summary>
	/// Filled lazily from PopUp_Root by the WaitingWindow property; while it is active,
	/// PopDisplayStack leaves the history untouched.
	/// </summary>
	CWaitingWindow m_WaitingWindow;
	CLoginWindow m_LoginWindow;

	/// <summary>
	/// This and the two fields below hold single reused instances for their Create methods; Unity's
	/// overloaded null check makes a destroyed box read as null, so the next call builds a fresh
	/// one.
	/// </summary>
	CMsgItemBox m_MsgItemBox;
    CMsgCashShopBox m_MsgCashShopBox;
    CMsgSystemNoticeBox m_MsgSystemNoticeBox;

	/// <summary>
	/// Re-entry guard for the HideSystemWindow pair: set for the duration of a sweep and cleared at
	/// its end, so a nested call made while windows are being hidden returns at once.
	/// </summary>
	bool m_bSystemUIHide = false;

	/// <summary>
	/// Only stored by SetScreenShotMode and read back through ScreenModeIdex; nothing else in this
	/// class uses it.
	/// </summary>
	int m_nScreenModeIndex;
	/// <summary>
	/// The UI camera's event mask saved by UIEventBlockAll; zero means nothing is saved.
	/// </summary>
	LayerMask m_BackupLayerMask;

	/// <summary>
	/// One window per id; windows tracked here are found by GetActiveWindow and built on demand by
	/// GetDynamicWindow.
	/// </summary>
	Dictionary<EWINDOW_ID, CWindow> m_Windows = new Dictionary<EWINDOW_ID, CWindow>(new WindowIdComparer());
    /// <summary>
    /// The subset of registered windows that implement IMark, kept in step with m_Windows by
    /// AddWindows, GetDynamicWindow and DestroyDynamicWindow and emptied together with it by
    /// ClearWindowID.
    /// </summary>
    List<IMark> m_MarkWindows = new List<IMark>();

    /// <summary>
    /// Boxes counted through IncPopupCount and DecPopupCount; a box may appear more than once if
    /// added twice.
    /// </summary>
    List<CWindow> m_BoxWindows = new List<CWindow>();

	/// <summary>
	/// Compares ids by value and hashes each id as its integer value, so lookups don't go through
	/// the default enum comparer.
	/// </summary>
	class WindowIdComparer : IEqualityComparer<EWINDOW_ID>
	{
		#region IEqualityComparer implementation

		public bool Equals (EWINDOW_ID x, EWINDOW_ID y)
		{
			return x == y;
		}

		public int GetHashCode (EWINDOW_ID obj)
		{
			return (int)obj;
		}

		#endregion
	}

	/// <summary>
	/// Only stored for callers; nothing in this class reads it.
	/// </summary>
	public EWINDOW_SELECT WindowSelct { get; set; } 


    /// <summary>
    /// Back-button history; the top entry is the most recently opened window.
    /// </summary>
    Stack<SDisplayStack> m_DisplayStack = new Stack<SDisplayStack>();
    /// <summary>
    /// A class, so Peek hands back the stored entry itself and pushing onto its Popups changes the
    /// history in place.
    /// </summary>
    public class SDisplayStack
    {
        public SDisplayStackPopup Win;
        public Stack<SDisplayStackPopup> Popups;
    }

    /// <summary>
    /// A struct, so entries are copied whenever they are popped, listed or pushed back.
    /// </summary>
    public struct SDisplayStackPopup
    {
        public EWINDOW_ID   WinID;
        public CWindow      Windows;        
    }

    /// <summary>
    /// Does no setup; the roots are assigned through their properties and Init registers the mark
    /// callback.
    /// </summary>
    public CWindowManager( ) 
	{

	}

    /// <summary>
    /// Hands MarkCollect to the asset bundle manager as its mark-texture callback; if the manager
    /// is missing, only an error is logged and the mark windows never receive that callback.
    /// </summary>
    public void Init()
    {
        if (IGlobal.AssetBundleMgr != null)
            IGlobal.AssetBundleMgr.SetCallbackFromCollectMarkTexture(MarkCollect);
        else
            Debug.LogError("<color=red>IGlobal.AssetBundleMgr == null<red>반드시 셋팅되어야 합니다.");
	}

    /// <summary>
    /// Pushes a new entry with no popups; win may be left null, and the entry is then matched by id
    /// alone.
    /// </summary>
    public void AddDisplayWindow(EWINDOW_ID id, CWindow win = null)
    {
        SDisplayStack NewWindow = new SDisplayStack();

        // Win is a struct field of a class instance, so its members can be set directly on the new
        // entry.
        NewWindow.Win.WinID = id;
        NewWindow.Win.Windows = win;
        NewWindow.Popups = null;
		m_DisplayStack.Push(NewWindow);
    }

    /// <summary>
    /// Opens a popup over the top entry. With an empty history the popup becomes a base entry
    /// itself; otherwise it goes onto the top entry's popup stack, which is created on first use.
    /// </summary>
    public void AddDisplayPopup(EWINDOW_ID id, CWindow win = null)
    {
        if(m_DisplayStack.Count == 0) {
            AddDisplayWindow(id, win);
            return;
        }
            
        // Peek returns the stored entry, so the Push below changes the history without a Pop and
        // re-Push.
        SDisplayStack tmpDisplay = m_DisplayStack.Peek();
        if(tmpDisplay.Popups == null) {
            tmpDisplay.Popups = new Stack<SDisplayStackPopup>();
        }       

        // A struct local must have every field assigned before it is pushed.
        SDisplayStackPopup AddWindow;
        AddWindow.WinID = id;
        AddWindow.Windows = win;

        tmpDisplay.Popups.Push(AddWindow);
    }

    /// <summary>
    /// Takes the entry of one window (a message box closed by its own button) off the back-button
    /// history, wherever it is, leaving every other entry in its order. An owning window entry
    /// hands its popups to the entry below, as PopDisplayStack does.
    /// </summary>
    public void RemoveDisplayPopup(CWindow Win)
    {
        // A null window or an empty history leaves everything as it is.
        if (Win == null || m_DisplayStack.Count == 0)
            return;

        SDisplayStack[] stacks = m_DisplayStack.ToArray();      // top first
        // Walks entries from the top; within each entry its popups are checked before its own
        // window, and only the first match found is removed.
        for (int i = 0; i < stacks.Length; i++)
        {
            SDisplayStack entry = stacks[i];
            if (entry.Popups != null)
            {
                // ToArray lists the stack top first, so pushing back from the last index to 0
                // while skipping k keeps the order. For example, with popups C over B over A,
                // removing B (k = 1) pushes A, then C, leaving C over A.
                SDisplayStackPopup[] popups = entry.Popups.ToArray();
                for (int k = 0; k < popups.Length; k++)
                {
                    if (popups[k].Windows != Win)
                        continue;
                    entry.Popups.Clear();
                    for (int j = popups.Length - 1; j >= 0; j--)
                        if (j != k)
                            entry.Popups.Push(popups[j]);
                    return;
                }
            }
            // The match is an owning window: the history is rebuilt without this entry, and its
            // popups move onto the entry below.
            if (entry.Win.Windows == Win)
            {
                // Entries below i are pushed back first, from the bottom up. Their popups are then
                // handed to the new top through AddDisplayPopup, and the entries above i go back
                // last. Example: T over X over B, removing X that owns p2 over p1, gives T over B,
                // with p2 over p1 added onto B's own popups. If X was the bottom entry, its lowest
                // popup becomes a base entry.
                m_DisplayStack.Clear();
                for (int j = stacks.Length - 1; j > i; j--)
                    m_DisplayStack.Push(stacks[j]);
                if (entry.Popups != null)
                {
                    SDisplayStackPopup[] popups = entry.Popups.ToArray();
                    for (int j = popups.Length - 1; j >= 0; j--)
                        AddDisplayPopup(popups[j].WinID, popups[j].Windows);
                }
                for (int j = i - 1; j >= 0; j--)
                    m_DisplayStack.Push(stacks[j]);
                return;
            }
        }
    }

    /// <summary>
    /// Drops the top entry and its popups without hiding or destroying any window; an empty history
    /// is a no-op.
    /// </summary>
    public void RemoveDisplayStack()
    {
        if (m_DisplayStack.Count == 0) {
            return;
        }
        m_DisplayStack.Pop( );
    }

    /// <summary>
    /// Closes one step of the history and returns true only when the history is empty or a
    /// PopWindowId removal was handled by the targeted paths. It returns false when the waiting
    /// window blocks the pop and after every ordinary pop of the top. isAndroidBackBtn decides, in
    /// most branches, whether the window itself is told of the back press or destroyed.
    /// </summary>
    public bool PopDisplayStack(bool isAndroidBackBtn = false, EWINDOW_ID PopWindowId = 0) {
        if(m_WaitingWindow != null && m_WaitingWindow.IsActive()) {
            return false;
        }

        if (m_DisplayStack.Count == 0) {
			return true;
		}

		SDisplayStack tmpDisplayStack = m_DisplayStack.Peek();

		// Targeted removal when the top entry isn't the target: this path only edits the history
		// and never hides, destroys or notifies a window.
		if (PopWindowId != 0 && tmpDisplayStack.Win.WinID != PopWindowId) {
			List<SDisplayStack> tmpStacks = new List<SDisplayStack>();
			// i holds the starting count, so the loop pops exactly that many entries and empties
			// the stack. Entries owned by the target are dropped along with their popups.
			for(int i = m_DisplayStack.Count, j = 0; i > j; j++) {
				SDisplayStack popWindow = m_DisplayStack.Pop();
				if(popWindow.Win.WinID != PopWindowId) {		
					if (popWindow.Popups != null && popWindow.Popups.Count > 0) {
						// A lone popup is removed only when its id is the target.
						if (popWindow.Popups.Count == 1) {
							if (popWindow.Popups.Peek().WinID == PopWindowId) {
								popWindow.Popups.Pop();
							} 
						} else {
							// Several popups are drained top first while skipping the target id,
							// then pushed back from the end of the list so their order is kept.
							List<SDisplayStackPopup> tmpPoupStacks = new List<SDisplayStackPopup>();

							for(int k = popWindow.Popups.Count, l = 0; k > l; l++) {
								SDisplayStackPopup subPopup = popWindow.Popups.Pop();
								if(subPopup.WinID != PopWindowId) {
									tmpPoupStacks.Add(subPopup);
								}
							}

							for(int k = tmpPoupStacks.Count-1; k >= 0; k--) {
								popWindow.Popups.Push(tmpPoupStacks[k]);
							}
						}
					}

					tmpStacks.Add(popWindow);
				}
			}

			// tmpStacks is top first, so pushing from its last element restores the original
			// order.
			for(int i = tmpStacks.Count-1; i >= 0; i--) {
				m_DisplayStack.Push(tmpStacks[i]);
			}

			return true;
		}

        
		// The top entry has no popups, so its own window is the one being closed, and the handling
		// depends on the id range. All range bounds are exclusive: the bound ids themselves fall
		// through to later branches.
		if (tmpDisplayStack.Popups == null || (tmpDisplayStack.Popups != null && tmpDisplayStack.Popups.Count == 0)) {
			// Ids between EWINDOW_101 and EWINDOW_114 are popped and, on a back press, passed to
			// the window. Any other id above EWINDOW_100 is popped with a warning and no window is
			// touched.
			if(tmpDisplayStack.Win.WinID > EWINDOW_ID.EWINDOW_100) {
				if(tmpDisplayStack.Win.WinID > EWINDOW_ID.EWINDOW_101 && tmpDisplayStack.Win.WinID < EWINDOW_ID.EWINDOW_114 ) {
					m_DisplayStack.Pop( );

					if (tmpDisplayStack.Win.Windows != null) {
                        if (isAndroidBackBtn) {
                            tmpDisplayStack.Win.Windows.AndroidBackBtn ();
                        }
					} else {
						Debug.LogWarning("Window == null");
					}
				} else {
					m_DisplayStack.Pop( );
					Debug.LogWarning("PDS Out of Range");
				}
			} else if(tmpDisplayStack.Win.WinID > EWINDOW_ID.EWINDOW_7 && tmpDisplayStack.Win.WinID < EWINDOW_ID.EWINDOW_24 || tmpDisplayStack.Win.WinID == EWINDOW_ID.EWINDOW_102 ) {
                // For EWINDOW_12 the map window receives the back press whenever the minimap
                // exists and its mode is not eNone, whether or not isAndroidBackBtn is set.
                switch(tmpDisplayStack.Win.WinID) {
                    case EWINDOW_ID.EWINDOW_12:
                        {
                            m_DisplayStack.Pop();

                            if (Global.MiniMap != null && Global.MiniMap.MinimapMode != EMinimpMode.eNone)
                            {
                                CMapWindow mapWindow = Global.WindowMgr.GetActiveWindow<CMapWindow>(EWINDOW_ID.EWINDOW_12);
                                if (mapWindow != null)
                                {
                                    mapWindow.AndroidBackBtn();
                                }
                            }
                        } break;
                    // These ids are popped first, and the window receives the back press only when
                    // the call comes from the back button.
                    case EWINDOW_ID.EWINDOW_8:
                    case EWINDOW_ID.EWINDOW_9:
                    case EWINDOW_ID.EWINDOW_18:
                    {
                            m_DisplayStack.Pop();

                            if(isAndroidBackBtn) {
                                tmpDisplayStack.Win.Windows.AndroidBackBtn();
                            }
                        } break;
                    // Only hides the window; the entry is not popped here, so it stays in the
                    // history.
                    default:
                        {
                            HideWindow(tmpDisplayStack.Win.WinID);
                        } break;
                }
                
			} else if(tmpDisplayStack.Win.WinID > EWINDOW_ID.EWINDOW_31 && tmpDisplayStack.Win.WinID < EWINDOW_ID.EWINDOW_75 ) {
                switch(tmpDisplayStack.Win.WinID) {
                    case EWINDOW_ID.EWINDOW_35:
                        {
                            m_DisplayStack.Pop();

                            if(isAndroidBackBtn) {
                                tmpDisplayStack.Win.Windows.AndroidBackBtn();
                            }
                        } break;
                    // On a back press the entry is popped only if the window's AndroidBackBtn
                    // returns true, which lets the window keep itself open; otherwise the entry is
                    // popped outright.
                    case EWINDOW_ID.EWINDOW_38:
                    case EWINDOW_ID.EWINDOW_47:
                        {
                            if(isAndroidBackBtn) {        
                                if(tmpDisplayStack.Win.Windows.AndroidBackBtn()) {
                                    m_DisplayStack.Pop();
                                }
                            } else {
                                m_DisplayStack.Pop();
                            }
                        } break;
					// The window gets the back press first, and the entry is popped whatever
					// AndroidBackBtn returns.
					case EWINDOW_ID.EWINDOW_46:
					case EWINDOW_ID.EWINDOW_71:
					{
						if(isAndroidBackBtn) {
							tmpDisplayStack.Win.Windows.AndroidBackBtn();
						}
						m_DisplayStack.Pop();
					} break;
					// Popped in every case, but the window is destroyed only on a back press;
					// otherwise it stays registered and unchanged.
					default:
						{
							m_DisplayStack.Pop();

							if(isAndroidBackBtn) {
								DestroyDynamicWindow(tmpDisplayStack.Win.WinID);
							}
						} break;
                }
			} else {
                // Ids outside the three ranges above, handled by the same three patterns: pop and
                // forward, pop only when the window agrees, or pop and destroy on a back press.
                switch(tmpDisplayStack.Win.WinID) {
                    case EWINDOW_ID.EWINDOW_88:
                    case EWINDOW_ID.EWINDOW_89:
                    case EWINDOW_ID.EWINDOW_26:
                    case EWINDOW_ID.EWINDOW_27:
                    case EWINDOW_ID.EWINDOW_35:
                    {
                            m_DisplayStack.Pop();
                            if(isAndroidBackBtn) {
                                tmpDisplayStack.Win.Windows.AndroidBackBtn();
                            }
                        } break;
                    case EWINDOW_ID.EWINDOW_92:
                        {
                            if(isAndroidBackBtn) {        
                                if(tmpDisplayStack.Win.Windows.AndroidBackBtn()) {
                                    m_DisplayStack.Pop();
                                }
                            } else {
                                m_DisplayStack.Pop();
                            }
                        } break;
                    default:
                        {
                            m_DisplayStack.Pop();

                            if(isAndroidBackBtn) {
                                DestroyDynamicWindow(tmpDisplayStack.Win.WinID);
                            }
                        } break;
                }
                
			}
		} else {
			// The target is the owning window while it still has popups: the entry is popped, and
			// its popups move to the entry below, or become a new base entry if none is left.
			if(PopWindowId != 0 && tmpDisplayStack.Win.WinID == PopWindowId) {
				// With a single popup it is moved whatever its id; the filtering by PopWindowId
				// happens only in the branch for several popups.
				if(tmpDisplayStack.Popups.Count == 1) {
					m_DisplayStack.Pop();

					SDisplayStackPopup item = tmpDisplayStack.Popups.Pop();	
					AddDisplayPopup(item.WinID, item.Windows);
				} else {
					List<SDisplayStackPopup> tmpPops = new List<SDisplayStackPopup>();

					// Drains the popups top first, dropping those with the target id; re-adding
					// from the end of the list keeps their order.
					for(int i = tmpDisplayStack.Popups.Count, j = 0; i > j; j++) {
						SDisplayStackPopup popDesc = tmpDisplayStack.Popups.Pop();
						if(popDesc.WinID != PopWindowId) {
							tmpPops.Add(popDesc);
						}
					}

					m_DisplayStack.Pop();

					for(int i = tmpPops.Count-1; i >= 0; i--) {
						AddDisplayPopup(tmpPops[i].WinID, tmpPops[i].Windows);
					}
				}

				return true;
			}

			// Ordinary case: only the top popup is closed and its owning entry stays. The popup is
			// removed before its window is handled, so it leaves the history even when the
			// window's AndroidBackBtn returns false.
			SDisplayStackPopup item2 = tmpDisplayStack.Popups.Pop();
			// Popups above EWINDOW_100 get the back press only when their window was stored.
			if(item2.WinID > EWINDOW_ID.EWINDOW_100) {
				if(isAndroidBackBtn && item2.Windows != null) {
					item2.Windows.AndroidBackBtn();
                }
			} else if(EWINDOW_ID.EWINDOW_76 < item2.WinID && item2.WinID < EWINDOW_ID.EWINDOW_99) {
                switch(item2.WinID) {
                    // These popups are destroyed only on a back press; otherwise they stay
                    // registered and visible.
                    case EWINDOW_ID.EWINDOW_85:
                    case EWINDOW_ID.EWINDOW_86:
                    case EWINDOW_ID.EWINDOW_93:
                    case EWINDOW_ID.EWINDOW_95:                      
                    {
                            if(isAndroidBackBtn) {
                                DestroyDynamicWindow(item2.WinID);
                            }
                            
                        } break;
                    case EWINDOW_ID.EWINDOW_83:
                    case EWINDOW_ID.EWINDOW_88:
                    case EWINDOW_ID.EWINDOW_78:
                        {
                            if(isAndroidBackBtn) {
                                item2.Windows.AndroidBackBtn();
                            }
                        } break;
                    // Other popups in this range are hidden only on a back press.
                    default:
                        {
                            if(isAndroidBackBtn) {
                                HideWindow(item2.WinID);
                            }
                        } break;
                }
			} else {
                // These popups receive the back press when it comes from the back button.
                switch(item2.WinID) {
                    case EWINDOW_ID.EWINDOW_8:
                    case EWINDOW_ID.EWINDOW_9:
                    case EWINDOW_ID.EWINDOW_26:
                    case EWINDOW_ID.EWINDOW_27:
                    case EWINDOW_ID.EWINDOW_18:
                    case EWINDOW_ID.EWINDOW_36:
                    case EWINDOW_ID.EWINDOW_41:                                               
                    case EWINDOW_ID.EWINDOW_47:
                    case EWINDOW_ID.EWINDOW_51:
                    case EWINDOW_ID.EWINDOW_119:
                        {
                            if(isAndroidBackBtn) {
                                item2.Windows.AndroidBackBtn();
                            }
                        } break;
                    // Unlike the other defaults, this destroys the popup window even when
                    // isAndroidBackBtn is false.
                    default:
                        {
                            DestroyDynamicWindow(item2.WinID);
                        } break;
                }
			}
		}

        return false;
	}

    /// <summary>
    /// Forgets every registered window without destroying any object, so windows still in the scene
    /// can no longer be reached by id, and the next GetDynamicWindow builds a new copy.
    /// </summary>
    public void ClearWindowID()
    {
        m_Windows.Clear();
        m_MarkWindows.Clear();
    }

    /// <summary>
    /// Destroys every window built through the manager, shown or hidden, and forgets them
    /// (ClearWindowID), so each is built afresh when next asked for: after a language change the
    /// labels and buttons, which take their texts when built, show the new language.
    /// </summary>
    public void DestroyDynamicWindowAll()
    {
        // Unity's Object.Destroy takes effect at the end of the frame, while the registry is
        // cleared at once. Unlike DestroyDynamicWindow, this sets no bDestroy flag and calls no
        // OnActive(false).
        foreach (CWindow Win in m_Windows.Values)
            if (Win != null)
                UnityEngine.Object.Destroy(Win.gameObject);
        ClearWindowID();
    }

    public CWindowRoot Win_Root
    {
        set { m_WindowRoot = value; }
        get { return m_WindowRoot; }
    }
    public CPopUpRoot PopUp_Root
    {
        set { m_PopUpRoot = value; }
        get { return m_PopUpRoot; }
    }
	
	public CNameCardRoot NameCard_Root
	{
		set { m_NameCardRoot = value; }
		get { return m_NameCardRoot; }
	}

	/// <summary>
	/// Read-only; the first read copies the window from PopUp_Root, so PopUp_Root must already be
	/// assigned.
	/// </summary>
	public CWaitingWindow WaitingWindow
	{
		get {
			if (m_WaitingWindow == null) {
				m_WaitingWindow = PopUp_Root.m_WaitingWindow;
			}	
			return m_WaitingWindow;
		}
	}

	public CLoginWindow LoginWindow
	{
		set { m_LoginWindow = value; }
		get { return m_LoginWindow; }
	}

    /// <summary>
    /// Registers a window that was built elsewhere. A second window for an id already present is
    /// ignored: it neither replaces the first nor joins the IMark list.
    /// </summary>
    public void AddWindows( EWINDOW_ID ID , CWindow Win )
    {
		if( m_Windows.ContainsKey(ID) == false )
        {
            m_Windows.Add(ID, Win);

            IMark markWindow = Win as IMark;
            if(markWindow != null) {
                m_MarkWindows.Add(markWindow);
            }
        }
    }

	/// <summary>
	/// Same as the two-argument form with bActive true, so a newly built window is shown at once.
	/// </summary>
	public T GetDynamicWindow<T>(EWINDOW_ID ID ) where T : CWindow
	{
		return GetDynamicWindow<T> (ID, true);
	}

    /// <summary>
    /// A registered window is returned cast to T, which yields null on a type mismatch without
    /// building a new one. Otherwise the prefab loads under the root picked by id range: 1 to 6
    /// main, 7 to 24 base, 31 to 75 system, 25 to 30 and 76 to 99 popup, all bounds exclusive. Any
    /// other id, bound ids included (EWINDOW_24, say), gets null.
    /// </summary>
    public T GetDynamicWindow<T>(EWINDOW_ID ID , bool bActive) where T : CWindow
	{
        if( m_Windows.ContainsKey(ID) )
            return m_Windows[ID] as T;

        GameObject obj = null;

        if ((ID > EWINDOW_ID.EWINDOW_1) && (ID < EWINDOW_ID.EWINDOW_6))
            obj = IGlobal.ResMgr.LoadWindow(ID, Win_Root.m_MainUIRoot) as GameObject;
        else if ((ID > EWINDOW_ID.EWINDOW_7) && (ID < EWINDOW_ID.EWINDOW_24))
            obj = IGlobal.ResMgr.LoadWindow(ID, Win_Root.m_BaseUIRoot) as GameObject;
        else if ((ID > EWINDOW_ID.EWINDOW_31) && (ID < EWINDOW_ID.EWINDOW_75))
            obj = IGlobal.ResMgr.LoadWindow(ID, Win_Root.m_SystemUIRoot) as GameObject;
        else if ((ID > EWINDOW_ID.EWINDOW_25) && (ID < EWINDOW_ID.EWINDOW_30))
            obj = IGlobal.ResMgr.LoadWindow(ID, PopUp_Root.m_PopUpUI) as GameObject;
        else if ((ID > EWINDOW_ID.EWINDOW_76) && (ID < EWINDOW_ID.EWINDOW_99))  
            obj = IGlobal.ResMgr.LoadWindow(ID, PopUp_Root.m_PopUpUI) as GameObject;

        if( obj == null)
            return null;
        
		// If the loaded object has no T component, it stays in the scene unregistered and null is
		// returned.
		T outWindow = obj.GetComponent<T>();

        if ( outWindow != null )
        {
            // Registered before SetActiveWindow runs, so a lookup by id made during activation
            // already finds the window.
            m_Windows.Add( ID, outWindow );
            outWindow.SetActiveWindow( bActive );

            IMark markWindow = outWindow as IMark;
            if(markWindow != null) {
                m_MarkWindows.Add(markWindow);
            }
        }
        
		return outWindow;
	}

	/// <summary>
	/// Looks up EWINDOW_9 only; it is never built here, so the result is null until something has
	/// created it.
	/// </summary>
	public CWindow GetMsgBoxDefWindow()
	{
		return GetActiveWindow<CWindow>(EWINDOW_ID.EWINDOW_9);
	}

	

	/// <summary>
	/// Returns the registered window whether it is shown or hidden, and never builds one; null when
	/// the id is unregistered or the window is not a T.
	/// </summary>
	public T GetActiveWindow<T>( EWINDOW_ID ID ) where T : CWindow
	{
		if(m_Windows.ContainsKey(ID) == false)
			return null;
		
		return m_Windows[ID] as T;
	}
	
	/// <summary>
	/// Tears one window down in order: flag bDestroy, deactivate through OnActive(false), drop it
	/// from the IMark list, then destroy its object and remove the entry. A window already flagged
	/// returns at once and keeps its entry, so a second call while destruction is pending does
	/// nothing.
	/// </summary>
	public void DestroyDynamicWindow( EWINDOW_ID ID )
	{
        if (m_Windows.ContainsKey(ID) == false)
            return;

        if (m_Windows[ID] != null)
        {
            if (m_Windows[ID].bDestroy)
            {
                return;
            }

            m_Windows[ID].bDestroy = true;
			m_Windows[ID].OnActive(false);

            IMark markWindow = m_Windows[ID] as IMark;
            if (markWindow != null)
            {
                m_MarkWindows.Remove(markWindow);
            }

            // The object is destroyed at the end of the frame, but the entry is removed now, so
            // the id can be rebuilt at once.
            UnityEngine.Object.Destroy(m_Windows[ID].gameObject);
        }
        
		// Also reached when the stored window is already null, which clears an entry left by a
		// window destroyed elsewhere.
		m_Windows.Remove( ID );
	}
	
	/// <summary>
	/// Shows the window only if it is not already active; with bCreate false an unregistered id is
	/// skipped instead of built.
	/// </summary>
	public void ShowWindow( EWINDOW_ID ID, bool bCreate = true )
	{
		CWindow win = GetActiveWindow< CWindow >(ID);

		if( bCreate && win == null )
			win = GetDynamicWindow< CWindow >(ID);

        if (win != null && false == win.IsActive())
            win.SetActiveWindow(true);
	}

	/// <summary>
	/// Unlike ShowWindow, calls SetActiveWindow(true) even on a window that is already active.
	/// </summary>
	public void ActiveWindow( EWINDOW_ID ID, bool bCreate = true )
	{
		CWindow win = GetActiveWindow< CWindow >(ID);
		
		if( bCreate && win == null )
			win = GetDynamicWindow< CWindow >(ID);
		
		if( win != null )
			win.SetActiveWindow(true);
	}

	/// <summary>
	/// Never builds a window; an unregistered id is ignored.
	/// </summary>
	public void HideWindow( EWINDOW_ID ID )
	{
		CWindow win = GetActiveWindow< CWindow >(ID);
		
		if( win != null )
			win.SetActiveWindow(false);
	}

	/// <summary>
	/// Hides every active window whose integer id is below EWINDOW_100, except EWINDOW_28 and the
	/// ids listed in caller (null excludes none). It then hides the name-card root and the minimap.
	/// EWINDOW_2 is closed through CloseWebView rather than SetActiveWindow.
	/// </summary>
	public void HideWindowAll( EWINDOW_ID[] caller )
	{
		// Walks every integer below EWINDOW_100; an integer with no registered window fails the
		// null check and is skipped. Each exclusion test is a linear scan of caller.
		for (int i = 0; i < (int)EWINDOW_ID.EWINDOW_100; i++) {
			if(i == (int)EWINDOW_ID.EWINDOW_28)
				continue;
			
			if(caller != null) {
				bool bCont = true;
				
				for(int j = 0; j < caller.Length; j++) {
					if((int)caller[j] == i) {
						bCont = false;
						break;
					}
				}
				
				if( bCont == false )
					continue;
			}
			EWINDOW_ID winID = (EWINDOW_ID)i;
			if(winID == EWINDOW_ID.EWINDOW_2)
			{
				CWebNoticeWindow win = GetActiveWindow<CWebNoticeWindow>(winID);
				if (win != null)
				{
					if (win.IsActive())
						win.CloseWebView(true);
				}
			}
			else
			{
				CWindow win = GetActiveWindow< CWindow >(winID);
				if(win != null && win.IsActive()) {
					win.SetActiveWindow(false);
				}
			}
		}

        if (NameCard_Root != null)
            NameCard_Root.gameObject.SetActive(false);

        if(Global.MiniMap != null && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);

        // With the debug option set, EWINDOW_5's object is switched back on in case the sweep
        // above hid it.
        if (Global.GameMgr.m_DebugWindow)
        {
            CWindow win = GetActiveWindow<CDebugWindow>(EWINDOW_ID.EWINDOW_5);
            if (win != null)
                win.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same sweep and exclusions as HideWindowAll, but it destroys the windows instead. Windows
    /// that are registered yet hidden are not destroyed and stay registered.
    /// </summary>
    public void DestroyWindowAll(EWINDOW_ID[] caller)
    {
        for (int i = 0; i < (int)EWINDOW_ID.EWINDOW_100; i++)
        {
            if (i == (int)EWINDOW_ID.EWINDOW_28)
                continue;

            if (caller != null)
            {
                bool bCont = true;

                for (int j = 0; j < caller.Length; j++)
                {
                    if ((int)caller[j] == i)
                    {
                        bCont = false;
                        break;
                    }
                }

                if (bCont == false)
                    continue;
            }

            CWindow win = GetActiveWindow<CWindow>((EWINDOW_ID)i);
            if (win != null && win.IsActive())
                DestroyDynamicWindow((EWINDOW_ID)i);
        }

        // Hides the name-card root here as well.
        NameCard_Root.gameObject.SetActive(false);

        if (Global.MiniMap != null && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);

        if (Global.GameMgr.m_DebugWindow)
        {
            CWindow win = GetActiveWindow<CDebugWindow>(EWINDOW_ID.EWINDOW_5);
            if (win != null)
                win.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Pre-builds EWINDOW_9 hidden if it is missing, then builds the hero model from Global.HERO's
	/// stored look and hides it, so Global.HERO must be set before this runs.
	/// </summary>
	public void InitBaseWindow()
	{
		if (GetActiveWindow<CWindow>(EWINDOW_ID.EWINDOW_9) == null)
			GetDynamicWindow<CWindow>(EWINDOW_ID.EWINDOW_9, false);

        Global.ViewCharacter.CreateHeroModel((ECHARACTER_GENDER)Global.HERO.ObjectInfo.m_Gender, (ECHARACTER_RACE)Global.HERO.ObjectInfo.m_Race, (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class,
                                             Global.HERO.ObjectInfo.m_Face, Global.HERO.ObjectInfo.m_Hair);
        Global.ViewCharacter.HideModel();
	}

	/// <summary>
	/// Shows the fixed set of base windows, building any that are missing. EWINDOW_11 and
	/// EWINDOW_15 are skipped in quick-battle mode, and EWINDOW_16 is shown only if it already
	/// exists.
	/// </summary>
	public void ShowBaseWindow()
	{
		ShowWindow ( EWINDOW_ID.EWINDOW_12, true );	

		ShowWindow ( EWINDOW_ID.EWINDOW_9, true );
		ShowWindow ( EWINDOW_ID.EWINDOW_8, true );
		ShowWindow ( EWINDOW_ID.WINDOW_HERO_STATE, true );
		ShowWindow ( EWINDOW_ID.EWINDOW_26, true );

        if (!CSystemMenuWindow.s_bQuickBattleMode)
        {
            ShowWindow(EWINDOW_ID.EWINDOW_11, true);
            ShowWindow(EWINDOW_ID.EWINDOW_15, true);
        }

        ShowWindow(EWINDOW_ID.EWINDOW_18, true);
        ShowWindow(EWINDOW_ID.EWINDOW_16, false);
        // EWINDOW_10 and EWINDOW_27 are built hidden here, and EWINDOW_27 is shown below only when
        // notice alarms are due.
        GetDynamicWindow<CWindow>(EWINDOW_ID.EWINDOW_10, false);
        GetDynamicWindow<CWindow>(EWINDOW_ID.EWINDOW_27, false);

        if (Global.NoticeMgr.IsShowNoticeAlarms())
		{
            ShowWindow(EWINDOW_ID.EWINDOW_27, true);
            Global.NoticeMgr.UpdateNoticeAlarm();
        }

        Global.NoticePopupMgr.ShowFirstPopup();

        if(Global.MiniMap != null && false == Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(true);

        // The dungeon-ready window is reshown only if it was already built; it is never created
        // here.
        if(Global.InDungeonMgr.IsMatching) {        
            CDungeonReadyWindow win = GetActiveWindow<CDungeonReadyWindow>(EWINDOW_ID.EWINDOW_46);
            if(win != null) {
                win.SetActiveWindow(true);
            }
        }

		NameCard_Root.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the same set ShowBaseWindow shows, plus EWINDOW_81. It leaves the name-card root as it
	/// is, unlike HideWindowAll.
	/// </summary>
	public void HideBaseWindow()
	{
		HideWindow ( EWINDOW_ID.EWINDOW_12 );
		HideWindow ( EWINDOW_ID.EWINDOW_9 );
		HideWindow ( EWINDOW_ID.EWINDOW_8 );
		HideWindow ( EWINDOW_ID.WINDOW_HERO_STATE );
		HideWindow ( EWINDOW_ID.EWINDOW_26 );
		HideWindow ( EWINDOW_ID.EWINDOW_11 );
		HideWindow ( EWINDOW_ID.EWINDOW_15 );
		HideWindow ( EWINDOW_ID.EWINDOW_16 );
		HideWindow ( EWINDOW_ID.EWINDOW_10 );
		HideWindow ( EWINDOW_ID.EWINDOW_27 );
        HideWindow ( EWINDOW_ID.EWINDOW_18 );
        HideWindow (EWINDOW_ID.EWINDOW_81);

        if(Global.MiniMap != null && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);
    }
    
	/// <summary>
	/// Destroys the base set and EWINDOW_81 one by one; each id not registered is a no-op.
	/// </summary>
	public void DestroyBaseWindow()
	{
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_12 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_9 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_8 );
		DestroyDynamicWindow ( EWINDOW_ID.WINDOW_HERO_STATE );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_26 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_11 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_15 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_16 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_10 );
		DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_27 );
        DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_18 );
        DestroyDynamicWindow ( EWINDOW_ID.EWINDOW_81 );

        if (Global.MiniMap != null && Global.MiniMap.gameObject.activeSelf)
            Global.MiniMap.gameObject.SetActive(false);
    }
    
	public void HideSystemWindow()
	{
		HideSystemWindow (null);
	}
	/// <summary>
	/// Hides active windows whose integer ids run from EWINDOW_32 up to EWINDOW_75 and from
	/// EWINDOW_77 up to EWINDOW_99 (upper bounds excluded), sparing caller. It then closes the map,
	/// chat and web notice and closes the on-screen keyboard if it is open.
	/// </summary>
	public void HideSystemWindow(CWindow caller)
	{
		if (m_bSystemUIHide) {
			return;
		}
		m_bSystemUIHide = true;

		for (int i=(int)EWINDOW_ID.EWINDOW_32; i<(int)EWINDOW_ID.EWINDOW_75; i++) {
			CWindow win = GetActiveWindow< CWindow >((EWINDOW_ID)i);
			if(win != null && win != caller && win.IsActive()) {
				win.SetActiveWindow(false);
			}
		}

		for (int i=(int)EWINDOW_ID.EWINDOW_77; i<(int)EWINDOW_ID.EWINDOW_99; i++) {
			CWindow win = GetActiveWindow< CWindow>((EWINDOW_ID)i);
			if(win != null && win != caller && win.IsActive()) {
				win.SetActiveWindow(false);
			}
		}

        // The map is closed through its own Close(false) rather than SetActiveWindow, and only
        // when it is active and is not the caller.
        CMapWindow win0 = GetActiveWindow<CMapWindow>(EWINDOW_ID.EWINDOW_12);
        if (win0 != null && win0 != caller && win0.IsActive())
        {
			win0.Close(false);
        }

        // The chat window is closed whenever it is registered, even if it is inactive.
        CChatWindow chatWin = GetActiveWindow<CChatWindow>(EWINDOW_ID.EWINDOW_18);
        if (chatWin != null)
        {
            chatWin.Close();
        }

		CWebNoticeWindow webWin = GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.EWINDOW_2);
		if (webWin != null) {
			webWin.CloseWebView (true);
		}
        
		m_bSystemUIHide = false;

		if(AndroidKeyboardManager.IsOpen()) {
			AndroidKeyboardManager.Close();
		}
	}

	/// <summary>
	/// Same as HideSystemWindow, but it spares every id listed in caller. The map is closed only
	/// when caller is non-null and does not list EWINDOW_12, so a null array leaves the map open,
	/// while HideSystemWindow(null) closes it.
	/// </summary>
	public void HideSystemWindowbyArray(EWINDOW_ID[] caller)
	{
		if (m_bSystemUIHide) {
			return;
		}
		m_bSystemUIHide = true;
		
		for (int i=(int)EWINDOW_ID.EWINDOW_32; i<(int)EWINDOW_ID.EWINDOW_75; i++) {
			if(caller != null) {
				bool bCont = true;
				
				for(int j = 0; j < caller.Length; j++) {
					if((int)caller[j] == i) {
						bCont = false;
						break;
					}
				}
				
				if( bCont == false )
					continue;
			}	
			
			CWindow win = GetActiveWindow< CWindow >((EWINDOW_ID)i);
			if(win != null && win.IsActive()) {
				win.SetActiveWindow(false);
			}
		}
		
		for (int i=(int)EWINDOW_ID.EWINDOW_77; i<(int)EWINDOW_ID.EWINDOW_99; i++) {
			if(caller != null) {
				bool bCont = true;
				
				for(int j = 0; j < caller.Length; j++) {
					if((int)caller[j] == i) {
						bCont = false;
						break;
					}
				}
				
				if( bCont == false )
					continue;
			}	
			CWindow win = GetActiveWindow< CWindow>((EWINDOW_ID)i);
			if(win != null && win.IsActive()) {
				win.SetActiveWindow(false);
			}
		}
		
		if(caller != null) {
			bool bCont = true;
			
			for(int i = 0; i < caller.Length; i++) {
				if(caller[i] == EWINDOW_ID.EWINDOW_12) {
					bCont = false;
					break;
				}
			}

			CMapWindow win0 = GetActiveWindow<CMapWindow>(EWINDOW_ID.EWINDOW_12);
			if(win0 != null && bCont == true && win0.IsActive()) {
				win0.Close(false);
			}
		}

		CChatWindow chatWin = GetActiveWindow<CChatWindow>(EWINDOW_ID.EWINDOW_18);
		if (chatWin != null)
		{
			chatWin.Close();
		}

		CWebNoticeWindow webWin = GetActiveWindow<CWebNoticeWindow>(EWINDOW_ID.EWINDOW_2);
		if (webWin != null) {
			webWin.CloseWebView (true);
		}
		
		m_bSystemUIHide = false;

		if(AndroidKeyboardManager.IsOpen()) {
			AndroidKeyboardManager.Close();
		}
	}

	
	/// <summary>
	/// False for an unregistered id as well as for a hidden window.
	/// </summary>
	public bool IsActiveWindow( EWINDOW_ID ID )
	{
		CWindow win = GetActiveWindow<CWindow>(ID);
		if(win != null) {
			return win.IsActive();
		}
		return false;
	}
	
	/// <summary>
	/// This and the next three methods differ only in which prefab from Win_Root they hand to
	/// MakeIcon.
	/// </summary>
	public GameObject CreateIcon2D( GameObject parent, MonoBehaviour Event = null, string methodName = null )
	{
		GameObject IconGO  = Win_Root.m_Icon2D_Prefab;
		
		return MakeIcon (IconGO, parent, Event, methodName);
	}

	public GameObject CreateIconEx2D( GameObject parent, MonoBehaviour Event = null, string methodName = null )
	{
		GameObject IconGO  = Win_Root.m_IconEx2D_Prefab;
		
		return MakeIcon (IconGO, parent, Event, methodName);
	}
	public GameObject CreateItemIcon2D( GameObject parent, MonoBehaviour Event = null, string methodName = null )
	{
		GameObject IconGO  = Win_Root.m_ItemIcon2D_Prefab;
		
		return MakeIcon (IconGO, parent, Event, methodName);
	}

    public GameObject CreateBuffIcon2D(GameObject parent, MonoBehaviour Event = null, string methodName = null)
    {
        GameObject IconGO = Win_Root.m_BuffIcon2D_Prefab;

        return MakeIcon(IconGO, parent, Event, methodName);
    }

    /// <summary>
    /// Instantiates the prefab as a child of parent, sets the layer, wires the click handler and
    /// adds a press sound only when an event target is given. A null prefab returns null.
    /// </summary>
    public GameObject MakeIcon(GameObject GO, GameObject parent, MonoBehaviour Event, string methodName)
    {
        if (GO != null)
        {
            GO = NGUITools.AddChild(parent, GO);
            // NGUITools.SetChildLayer sets every child of parent, the new icon included, to
            // parent's layer.
            NGUITools.SetChildLayer(parent.transform, parent.layer);

            CreateIconEventDelegate(GO, Event, methodName);

            CBaseIcon icon = GO.GetComponent<CBaseIcon>();
            if (icon != null && Event != null)
            {
                icon.SetSound(9003, UIABPlaySound.Trigger.OnPress);
            }
            return GO;
        }

        return null;
    }

    /// <summary>
    /// Only icons with a UIButton get a handler. The handler calls methodName, or OnIconClick when
    /// none is given, on Event, and writes the icon's CBaseIcon into the first parameter, so the
    /// target method must accept one.
    /// </summary>
    void CreateIconEventDelegate(GameObject IconGO, MonoBehaviour Event, string methodName)
	{
		if (IconGO.GetComponent<UIButton>() == null)
			return;
		
		if (IconGO != null && Event != null)
		{
            if (methodName == null)
                methodName = "OnIconClick";
            
			EventDelegate IconEvent = new EventDelegate (Event , methodName);
			IconEvent.parameters[0] = Global.WindowMgr.MakeParameter( IconGO.GetComponent<CBaseIcon>(), typeof(CBaseIcon));
			
			// Add the event to the button.
            EventDelegate.Add (IconGO.GetComponent<UIButton>().onClick, IconEvent);
		}
	}

	/// <summary>
	/// Builds an NGUI delegate argument bound to Value, with the type the called method expects.
	/// </summary>
	public EventDelegate.Parameter MakeParameter(Object Value, Type Type)
	{
		EventDelegate.Parameter param=new EventDelegate.Parameter();
		param.obj = Value;
		param.expectedType = Type;
		return param;
	}

    /// <summary>
    /// Pattern shared by the box creators below: instantiate the prefab under the popup UI, then
    /// call Initialization, fill the content and show it with OnActive(true), in that order. This
    /// custom box is never registered with a parent window.
    /// </summary>
    public CMsgBoxCustom CreateMsgBoxCustom(string BoxText, string YesText, string NoText, MsgBoxEvent BoxEvent)
    {
        GameObject BoxGO = PopUp_Root.m_MsgBoxCustom_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBoxCustom MBColl = BoxGO.GetComponent<CMsgBoxCustom>();
            MBColl.Initialization();
            MBColl.CreateMsgBox(BoxText, YesText, NoText, BoxEvent);
            MBColl.OnActive(true);

            return MBColl;
        }
        return null;
    }

    /// <summary>
    /// Registers the box with Parent through AddBox when Parent is given.
    /// </summary>
    public CMsgBoxCheckBox CreateMsgBoxCheckBox(string BoxText, string CheckText, EMSG_BOX_STYLE BoxStyle, CWindow Parent, MsgBoxCheckBoxEvent BoxEvent)               
    {
        GameObject BoxGO = PopUp_Root.m_MsgBoxCheckBox_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBoxCheckBox MBChk = BoxGO.GetComponent<CMsgBoxCheckBox>();
            MBChk.Initialization();
            MBChk.CreateMsgBox(BoxText, CheckText, BoxStyle, BoxEvent);
            MBChk.OnActive(true);

            if (Parent != null)
                Parent.AddBox(MBChk);

            return MBChk;
        }
        return null;
    }

    /// <summary>
    /// Parent and BoxEvent are optional here; without a Parent the box is left unregistered.
    /// </summary>
    public CMsgBox CreateMsgBox(string BoxText, EMSG_BOX_STYLE BoxStyle, CWindow Parent = null, MsgBoxEvent BoxEvent = null)
	{
		GameObject BoxGO = PopUp_Root.m_MsgBox_Prefab;
		if( BoxGO != null)
		{
			BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, BoxGO);
			
			CMsgBox MBColl = BoxGO.GetComponent<CMsgBox>();
			MBColl.Initialization();
			MBColl.CreateMsgBox(BoxText, BoxStyle, BoxEvent);
			MBColl.OnActive (true);

            if (Parent != null)
                Parent.AddBox(MBColl);

			return MBColl;
		}
		return null;
	}

    /// <summary>
    /// Same as the three-argument form, but passes CloseTime through to the box.
    /// </summary>
    public CMsgBox CreateMsgBox(string BoxText, float CloseTime, EMSG_BOX_STYLE BoxStyle, CWindow Parent, MsgBoxEvent BoxEvent)
    {
        GameObject BoxGO = PopUp_Root.m_MsgBox_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBox MBColl = BoxGO.GetComponent<CMsgBox>();
            MBColl.Initialization();
            MBColl.CreateMsgBox(BoxText, CloseTime, BoxStyle, BoxEvent);
            MBColl.OnActive(true);

            if (Parent != null)
                Parent.AddBox(MBColl);

            return MBColl;
        }
        return null;
    }

    public CMsgBoxTime CreateMsgBoxTime(string BoxText, float CoolTime, CWindow Parent, Action<bool> BoxEvent = null)
    {
        GameObject BoxGO = PopUp_Root.m_MsgBoxTime_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBoxTime MBTime = BoxGO.GetComponent<CMsgBoxTime>();
            MBTime.Initialization();
            MBTime.CreateMsgBoxTime(BoxText, CoolTime, BoxEvent);
            MBTime.OnActive(true);

            if (Parent != null)
                Parent.AddBox(MBTime);

            return MBTime;
        }
        return null;
    }

    /// <summary>
    /// The three-button box reports which button was pressed through BoxEvent.
    /// </summary>
    public CMsgBox3Btn CreateMsgBox3Btn(string boxText, string leftText, string centerText, string rightText, CWindow Parent, Action<EMsgBox3Btn_Result> BoxEvent)
	{
		GameObject BoxGO = PopUp_Root.m_MsgBox3Btn_Prefab;
		if( BoxGO != null)
		{
			BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, BoxGO);	
			CMsgBox3Btn msgBox = BoxGO.GetComponent<CMsgBox3Btn>();
			msgBox.Initialization();
			msgBox.CreateMsgBox(boxText,leftText,centerText,rightText, BoxEvent);
			msgBox.OnActive (true);

			if(Parent != null) {
				Parent.AddBox(msgBox);
			}

			return msgBox;
		}
		return null;
	}

	/// <summary>
	/// Button visibility and the left button's point cost are applied after the box has been shown.
	/// </summary>
	public CMsgBox3Btn CreateMsgBox3Btn(string boxText, string leftText, string centerText, string rightText, bool LeftOnOff, bool CenterOnOff, bool RightOnOff, EPOINT_TYPE LeftPointType, long LeftBalance, CWindow Parent, Action<EMsgBox3Btn_Result> BoxEvent)
	{
		GameObject BoxGO = PopUp_Root.m_MsgBox3Btn_Prefab;
		if( BoxGO != null)
		{
			BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, BoxGO);	
			CMsgBox3Btn msgBox = BoxGO.GetComponent<CMsgBox3Btn>();
			msgBox.Initialization();
			msgBox.CreateMsgBox(boxText,leftText,centerText,rightText, BoxEvent);
			msgBox.OnActive (true);
			msgBox.SetBtnOnOff (LeftOnOff, CenterOnOff, RightOnOff);
			msgBox.SetLeftBtnPoint (LeftPointType, LeftBalance);
			if(Parent != null) {
				Parent.AddBox(msgBox);
			}
			return msgBox;
		}
		return null;
	}

    /// <summary>
    /// 갯수 입력 창 출력
    /// </summary>
    /// <param name="StrMsg">출력할 메세지</param>
    /// <param name="Type">EPROPERTY_TYPE</param>
    /// <param name="PriceId">각 PROPERTY마다 ITEM:item id, CURRENCY:currency type</param>
    /// <param name="Price">가격</param>
    /// <param name="MaxCount">최대 소지 가능 갯수 혹은 최대 구매 가능 갯수</param>
    /// <param name="BoxEvent">입력된 숫자값을 전달받기위한 delegate</param>
    /// <param name="GetPriceEvent">증감 버튼 클릭 시 가격이 변동되야되는 경우 defalult=null</param>
    public CNumberBox CreateNumberBoxbyPrice(string StrMsg, EPROPERTY_TYPE Type, ushort PriceId, long Price, ushort MaxCount, CWindow Parent, NumberBoxEvent BoxEvent, NumberBoxGetPrice GetPriceEvent = null)
	{
		Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");

		if(obj != null)
		{
			GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);	
			CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();	
			NMBColl.Initialization();
			NMBColl.CreateNumberBoxbyPrice(StrMsg, Type, PriceId, Price, MaxCount, BoxEvent, GetPriceEvent);
			NMBColl.OnActive (true);

			if (Parent != null) {
				Parent.AddBox(NMBColl);
			}
			return NMBColl;
		}
		return null;
	}

    /// <summary>
    /// Each NumberBox overload loads the NumberBox prefab by name on every call, then differs only
    /// in which CNumberBox.CreateNumberBox overload fills it.
    /// </summary>
    public CNumberBox CreateNumberBox(string StrMsg, SItemDEF? ItemDef, UInt16 MaxCount, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");

        if(obj != null) {
            GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);
            CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();       
            NMBColl.Initialization();
            NMBColl.CreateNumberBox(StrMsg, ItemDef, MaxCount, BoxEvent);
            NMBColl.OnActive (true);

            if (Parent != null) {
                Parent.AddBox(NMBColl);
            }
            return NMBColl;
        }

        return null;
    }

	public CNumberBox CreateNumberBox(SItemDEF? ItemDef, EPOINT_TYPE Type, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
	{
		Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");

		if(obj != null)
		{
			GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);	
			CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();	
			NMBColl.Initialization();
			NMBColl.CreateNumberBox(ItemDef, Type, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
			NMBColl.OnActive (true);
			
			if (Parent != null) {
				Parent.AddBox(NMBColl);
			}

			return NMBColl;
		}
		return null;
	}
    public CNumberBox CreateNumberBox(SItemDEF? ItemDef, SItemDEF? PriceItem, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");

        if (obj != null)
        {
            GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
            CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();
            NMBColl.Initialization();
            NMBColl.CreateNumberBox(ItemDef, PriceItem, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
            NMBColl.OnActive(true);

            if (Parent != null)
            {
                Parent.AddBox(NMBColl);
            }

            return NMBColl;
        }
        return null;
    }

    public CNumberBox CreateNumberBox(SItemDEF? ItemDef, SBootyDEF? PriceItem, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
    {
        Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");

        if (obj != null)
        {
            GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
            CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();
            NMBColl.Initialization();
            NMBColl.CreateNumberBox(ItemDef, PriceItem, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
            NMBColl.OnActive(true);

            if (Parent != null)
            {
                Parent.AddBox(NMBColl);
            }

            return NMBColl;
        }
        return null;
    }

    public CNumberBox CreateNumberBox(UInt16 BootyID, CWindow Parent, NumberBoxBootyEvent BoxEvent)
    {
        Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");

        if(obj != null) {
            GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);
            CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();
            NMBColl.Initialization();
            NMBColl.CreateNumberBox(BootyID, BoxEvent);
            NMBColl.OnActive (true);
            
            if (Parent != null) {
                Parent.AddBox(NMBColl);
            }

            return NMBColl;
        }

        return null;
    }

	public CNumberBox CreateNumberBox(EPROPERTY_TYPE eType, UInt16 Id, EPROPERTY_TYPE eTPriceType, UInt16 PriceId, long Price, UInt16 MaxCount, object ReturnObject, ENUMBER_BOX_STYLE BoxStyle, CWindow Parent, NumberBoxEvent BoxEvent)
	{
		Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "NumberBox");
		
		if(obj != null)
		{
			GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);	
			CNumberBox NMBColl = BoxGO.GetComponent<CNumberBox>();	
			NMBColl.Initialization();
			NMBColl.CreateNumberBox(eType, Id, eTPriceType, PriceId, Price, MaxCount, ReturnObject, BoxStyle, BoxEvent);
			NMBColl.OnActive (true);
			
			if (Parent != null) {
				Parent.AddBox(NMBColl);
			}
			
			return NMBColl;
		}

		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPoint(string Title, string Desc, EPOINT_TYPE Type, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		GameObject BoxGO = PopUp_Root.m_MsgBoxPoint_Prefab;
		if( BoxGO != null)
		{
			BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, BoxGO);
			
			CMsgBoxPoint CmsgBoxPont = BoxGO.GetComponent<CMsgBoxPoint>();
			CmsgBoxPont.Initialization();
			CmsgBoxPont.CreateMsgBoxPoint(Title, Desc, Type, Value, BoxEvent);
			CmsgBoxPont.OnActive (true);
			
			if (Parent != null) {
				Parent.AddBox(CmsgBoxPont);
			}
			
			return CmsgBoxPont;
		}
		
		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPointByItem(string Title, string Desc, UInt16 ItemDefId, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		GameObject BoxGO = PopUp_Root.m_MsgBoxPoint_Prefab;
		if( BoxGO != null)
		{
			BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, BoxGO);
			
			CMsgBoxPoint CmsgBoxPont = BoxGO.GetComponent<CMsgBoxPoint>();
			CmsgBoxPont.Initialization();
			CmsgBoxPont.CreateMsgBoxPointByItem(Title, Desc, ItemDefId, Value, BoxEvent);
			CmsgBoxPont.OnActive (true);
			
			if (Parent != null) {
				Parent.AddBox(CmsgBoxPont);
			}
			
			return CmsgBoxPont;
		}
		
		return null;
	}

	public CMsgBoxPoint CreateMsgBoxPointByBooty(string Title, string Desc, UInt16 BootyId, long Value, CWindow Parent, Action<bool> BoxEvent)
	{
		GameObject BoxGO = PopUp_Root.m_MsgBoxPoint_Prefab;
		if( BoxGO != null)
		{
			BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, BoxGO);
			
			CMsgBoxPoint CmsgBoxPont = BoxGO.GetComponent<CMsgBoxPoint>();
			CmsgBoxPont.Initialization();
			CmsgBoxPont.CreateMsgBoxPointByBooty(Title, Desc, BootyId, Value, BoxEvent);
			CmsgBoxPont.OnActive (true);
			
			if (Parent != null) {
				Parent.AddBox(CmsgBoxPont);
			}
			
			return CmsgBoxPont;
		}
		
		return null;
	}

    public CMsgBoxPoint CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, long Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject BoxGO = PopUp_Root.m_MsgBoxPoint_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBoxPoint CmsgBoxPont = BoxGO.GetComponent<CMsgBoxPoint>();
            CmsgBoxPont.Initialization();
            CmsgBoxPont.CreateMsgBoxPointByAtlas(Title, Desc, AtlasId, Value, BoxEvent);
            CmsgBoxPont.OnActive(true);

            if (Parent != null)
            {
                Parent.AddBox(CmsgBoxPont);
            }

            return CmsgBoxPont;
        }

        return null;
    }

    public CMsgBoxPoint CreateMsgBoxPointByAtlas(string Title, string Desc, uint AtlasId, float Value, CWindow Parent, Action<bool> BoxEvent)
    {
        GameObject BoxGO = PopUp_Root.m_MsgBoxPoint_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBoxPoint CmsgBoxPont = BoxGO.GetComponent<CMsgBoxPoint>();
            CmsgBoxPont.Initialization();
            CmsgBoxPont.CreateMsgBoxPointByAtlas(Title, Desc, AtlasId, Value, BoxEvent);
            CmsgBoxPont.OnActive(true);

            if (Parent != null)
            {
                Parent.AddBox(CmsgBoxPont);
            }

            return CmsgBoxPont;
        }

        return null;
    }

    public CMsgBoxEdit CreateMsgBoxEdit(string BoxText, CWindow Parent, Action<bool,string> BoxEvent)
    {
        GameObject BoxGO = PopUp_Root.m_MsgBoxEdit_Prefab;
        if (BoxGO != null)
        {
            BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, BoxGO);

            CMsgBoxEdit CmsgBoxEdit = BoxGO.GetComponent<CMsgBoxEdit>();
            CmsgBoxEdit.Initialization();
            CmsgBoxEdit.CreateMsgBoxEdit(BoxText, BoxEvent);
            CmsgBoxEdit.OnActive(true);

            if (Parent != null)
            {
                Parent.AddBox(CmsgBoxEdit);
            }

            return CmsgBoxEdit;
        }

        return null;
    }

	/// <summary>
	/// Defaults to 1000 by 500, and the box is never registered with a parent window.
	/// </summary>
	public CTextBoxWindow CreateTextBox(string Title, string Text, int Width = 1000, int Height = 500)
	{
		Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "TextBoxWindow");
		
		if(obj != null)
		{
			GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);	
			CTextBoxWindow MBColl = BoxGO.GetComponent<CTextBoxWindow>();	
			MBColl.Initialization();
			MBColl.CreateTextBox(Title, Text, Width, Height);
			MBColl.OnActive (true);

            return MBColl;
		}

		return null;
	}

    /// <summary>
    /// The player's entry is checked against compare inside the box, and the result arrives through
    /// BoxEvent.
    /// </summary>
    public CMsgBoxEditCheck CreateMsgBoxEditCheck(string title, string desc, string compare, CWindow Parent, Action<bool> BoxEvent)
    {
        Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "MsgBoxEditCheck");

        if(obj != null) {
            GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);
            CMsgBoxEditCheck MBColl = BoxGO.GetComponent<CMsgBoxEditCheck>();	
            MBColl.Initialization();
            MBColl.CreateMsgBoxEdit(title, desc, compare, BoxEvent);
            MBColl.OnActive (true);

            if (Parent != null) {
                Parent.AddBox(MBColl);
            }

            return MBColl;
        }

        return null;
    }

	/// <summary>
	/// Plays the effect and hands EndCallBack to the window; it is not registered with any parent.
	/// </summary>
	public CWindowEffectConsign CreateWindowEffectConsign(byte GreateSuccess, ushort RewardType, ushort RewardID, uint GetAmount, Action EndCallBack)
	{
		Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "WindowEffectConsign");
		
		if(obj != null)
		{
			GameObject BoxGO = NGUITools.AddChild (PopUp_Root.m_PopUpUI, obj as GameObject);	
			CWindowEffectConsign MBColl = BoxGO.GetComponent<CWindowEffectConsign>();	
            MBColl.Initialization();
			MBColl.Create(GreateSuccess, RewardType, RewardID, GetAmount, EndCallBack);	
			MBColl.OnActive (true);
			
			return MBColl;
		}
		
		return null;
	}

    /// <summary>
    /// Reuses the one item box while it exists: new Data is appended, with false passed to AddData,
    /// the text is left as it was and the parent is not registered again. If the prefab fails to
    /// load, the result is null.
    /// </summary>
    public CMsgItemBox CreateMsgItemBox(string BoxText, CWindow Parent, List<SMsgItemBoxData> Data)
    {
        if( m_MsgItemBox == null )
        {
            Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "MsgItemBox");
            if (obj != null)
            {
                GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
                m_MsgItemBox = BoxGO.GetComponent<CMsgItemBox>();

                m_MsgItemBox.Initialization();
                m_MsgItemBox.CreateMsgItemBox(BoxText, Data);
                m_MsgItemBox.OnActive(true);

                if (Parent != null)
                {
                    Parent.AddBox(m_MsgItemBox);
                }

                return m_MsgItemBox;
            }
        }
        else
        {
            m_MsgItemBox.AddData(Data,false);
        }

        return m_MsgItemBox;
    }

    /// <summary>
    /// For a single entry; on reuse, unlike the list form, it also replaces the box text.
    /// </summary>
    public CMsgItemBox CreateMsgItemBox(string BoxText, CWindow Parent, SMsgItemBoxData Data)
    {
        if (m_MsgItemBox == null)
        {
            Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "MsgItemBox");
            if (obj != null)
            {
                GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
                m_MsgItemBox = BoxGO.GetComponent<CMsgItemBox>();

                m_MsgItemBox.Initialization();
                m_MsgItemBox.CreateMsgItemBox(BoxText,Data);
                m_MsgItemBox.OnActive(true);

                if (Parent != null)
                {
                    Parent.AddBox(m_MsgItemBox);
                }

                return m_MsgItemBox;
            }
        }
        else
        {
            m_MsgItemBox.AddData(Data);
            m_MsgItemBox.m_TextLable.text = BoxText;
        }
        
        return m_MsgItemBox;
    }

    /// <summary>
    /// A new effect box is built on every call. If the prefab lacks the component, the object stays
    /// in the scene and null is returned.
    /// </summary>
    public CMsgItemBoxEffect CreateMsgItemBoxEffect(CWindow Parent, EMsgItemBoxEffectType Type, Action CallBack, UInt32 IconId = 0, string szText = null, Int32 Count = 0, bool Hit = false)
    {
        Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "MsgItemBoxEffect");
        if (obj != null)
        {
            GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
            CMsgItemBoxEffect errWin = BoxGO.GetComponent<CMsgItemBoxEffect>();
            if (errWin != null)
            {
                errWin.Initialization();
                errWin.CreateMsgItemBoxEffect(Type, CallBack, IconId, szText, Count, Hit);
                errWin.OnActive(true);

                if (Parent != null)
                {
                    Parent.AddBox(m_MsgItemBox);
                }
            }

            return errWin;
        }

        return null;
    }

    /// <summary>
    /// Single instance: the box is built and registered with Parent only the first time, while its
    /// content is rebuilt from the arguments on every call.
    /// </summary>
    public CMsgCashShopBox CreateMsgCashShopBox(CWindow Parent, ECASHSHOP_CATEGORY_TYPE eCategoryType, 
												EPROPERTY_TYPE ePriceType, UInt16 PriceId, Int32 Price, 
												string szTitle, string szProductName, 
												List<SMsgCashShopBoxData> Data, bool bForcedNoWithraw,
												PacketDataDef.CASHSHOPITEMEVENT? ShopEventData = null, Action<bool> bCallback = null)
    {
        if (m_MsgCashShopBox == null)
        {
            Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "MsgCashShopBox");
            if (obj != null)
            {
                GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
                m_MsgCashShopBox = BoxGO.GetComponent<CMsgCashShopBox>();

                m_MsgCashShopBox.Initialization();
                m_MsgCashShopBox.OnActive(true);

                if (Parent != null)
                {
                    Parent.AddBox(m_MsgCashShopBox);
                }
            }
        }

		m_MsgCashShopBox.CreateMsgCashShopBox(eCategoryType, ePriceType, PriceId, Price, szTitle, szProductName, bForcedNoWithraw, ShopEventData, Data, bCallback);

        return m_MsgCashShopBox;
    }

    /// <summary>
    /// Same reuse as the cash shop box: the box is built and registered once, then refilled with
    /// the notice on each call.
    /// </summary>
    public CMsgSystemNoticeBox CreateMsgSystemNoticeBox(CWindow Parent, string szExplain, ESYSTEMNOTICE_UI_TYPE eType, UInt16 iId, UInt32 iTempValue, UInt32 iAstraId, float fCoolTime = 0)
    {
        if (m_MsgSystemNoticeBox == null)
        {
            Object obj = IGlobal.ResMgr.Resources_Load(ERESOURCE_PATH.ERESOURCE_PATH_WINDOWS, "MsgSystemNoticeBox");
            if (obj != null)
            {
                GameObject BoxGO = NGUITools.AddChild(PopUp_Root.m_PopUpUI, obj as GameObject);
                m_MsgSystemNoticeBox = BoxGO.GetComponent<CMsgSystemNoticeBox>();

                m_MsgSystemNoticeBox.Initialization();
                m_MsgSystemNoticeBox.OnActive(true);

                if (Parent != null)
                {
                    Parent.AddBox(m_MsgSystemNoticeBox);
                }
            }
        }

        m_MsgSystemNoticeBox.CreateMsgSystemNoticeBox(szExplain, eType, iId, iTempValue, iAstraId, fCoolTime);

        return m_MsgSystemNoticeBox;
    }

    /// <summary>
    /// Removes one occurrence of Win; a null Win or one not in the list changes nothing.
    /// </summary>
    public void DecPopupCount(CWindow Win)
    {
        if(Win != null)
            m_BoxWindows.Remove(Win);
    }

    /// <summary>
    /// Returns the new count plus 200. With two boxes open, adding a third returns 203; a null Win
    /// is not added, but the sum is still returned.
    /// </summary>
    public int IncPopupCount(CWindow Win)
    {
        if(Win != null)
            m_BoxWindows.Add(Win);

        return m_BoxWindows.Count + 200;
    }

    public int GetPopupCount()
    {
        return m_BoxWindows.Count;
    }

    /// <summary>
    /// Hides every window in the sweep range with no exclusions, then clears the name-card HUD, so
    /// NameCard_Root must be set.
    /// </summary>
    public void StartLoadLevel()
    {
		HideWindowAll (null);
		NameCard_Root.RemoveHUDEntryAll ();
	}

	public void AnsEnterMap()
	{
		// The bottom bar shows the hero's quick slots (skills, potions), bound before it shows: its
		// showing checks the potions once, so the low-potion notice it opens stands.
		GetDynamicWindow<CWindow>(EWINDOW_ID.EWINDOW_9, false);
		Global.SlotMgr.UpdateSkillUI();
		// The minimap is handled after the base windows are shown, so its visibility setting is
		// applied last.
		ShowBaseWindow();
        if(Global.MiniMap != null)
        {
            // the minimap, and the right-top buttons with it, follow the saved option on every field
            Global.MiniMap.EnableMinimap(Global.GameMgr.m_Option.EnableMinimap);
            Global.MiniMap.StartUpdateTerrain();
        }
	}

    // Loading Window
    public CLoadingWindow OpenLoadingWindow(bool Active)
    {
        if (Active)
        {
            if (Win_Root.m_LoadingWindow == null)
                Win_Root.m_LoadingWindow = IGlobal.ResMgr.LoadWindow(EWINDOW_ID.EWINDOW_14, Win_Root.m_MainUIRoot) as GameObject;
            
            CLoadingWindow temp = Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();

            if (temp != null)
            {
                if (Win_Root.m_LoadingWindow.activeSelf == false)
                    temp.SetActiveWindow(true);
                return temp;
            }
            else        
                return null;
        }
        else
        {
            if (Win_Root.m_LoadingWindow != null)
            {
                CLoadingWindow temp = Win_Root.m_LoadingWindow.GetComponent<CLoadingWindow>();
                if (temp != null)
                {
                    temp.SetActiveWindow(false);
                }

                UnityEngine.Object.Destroy(Win_Root.m_LoadingWindow.gameObject);
                Win_Root.m_LoadingWindow = null;

                return null;
            }
            else
                return null;
        }    
    }

    /// <summary>
    /// Switches the popup root's input-stop object on or off; PopUp_Root must be set.
    /// </summary>
    public void SetInputStop(bool bActive)
    {
        PopUp_Root.m_InputStop.SetActive(bActive);
    }

    /// <summary>
    /// The caller owns the returned object and must destroy it; it is parented to the main UI root
    /// with a zero offset and unit scale.
    /// </summary>
    public GameObject CreateBlackScreen( GameObject Prefab)
    {
        GameObject BlackRoom = GameObject.Instantiate(Prefab) as GameObject;
        BlackRoom.transform.parent = m_WindowRoot.m_MainUIRoot.transform;
        BlackRoom.transform.localPosition = Vector3.zero;
        BlackRoom.transform.localScale = Vector3.one;

        return BlackRoom;
    }

	public void SetScreenShotMode(int Index)
	{
		m_nScreenModeIndex = Index;
	}

	public int ScreenModeIdex
	{
		get { return m_nScreenModeIndex; }
	}

	/// <summary>
	/// Block saves the camera's mask only when nothing is saved, so a second Block keeps the first
	/// mask, then clears the mask to stop UI events. Unblock writes back whatever is saved, which
	/// is 0 if no Block came first, and then resets the saved value.
	/// </summary>
	public void UIEventBlockAll(bool Block)
	{
		if (Block) {
			if ((int)m_BackupLayerMask == 0) {
				m_BackupLayerMask = Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask;
			}

			Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask = 0;

		} else {
			Global.WindowMgr.Win_Root.m_UICamera.eventReceiverMask = m_BackupLayerMask;
			m_BackupLayerMask = 0;
		}
	}

    /// <summary>
    /// Forwards the call to each tracked IMark window in the order they were registered.
    /// </summary>
    public void MarkCollect()
    {
        for(int i = 0; i < m_MarkWindows.Count; i++) {
            m_MarkWindows[i].MarkCollect();
        }
    }
}
