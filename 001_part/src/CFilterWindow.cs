/// <summary>
/// Shows one sprite from m_SpriteList, picked by filter type, and hides the rest. FilerStart
/// returns early when that sprite is already active. FilterOff hides every sprite, restarts the
/// given alpha tween from its beginning and closes the window.
/// </summary>
public class CFilterWindow : CWindow
{
    public UISprite[] m_SpriteList;
    public float m_fLowHPRate;

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
    }

    protected override void InitWindow()
    {        
    }

    public void FilerStart(EFILTER_ID Type)
    {
        if (m_SpriteList[(int)Type].gameObject.activeSelf == true)
            return;

        for (int i = 0; i < m_SpriteList.Length; i++)
        {
            m_SpriteList[i].gameObject.SetActive(false);
        }
        m_SpriteList[(int)Type].gameObject.SetActive(true);
    }

    public void FilterAllOff()
    {
        for (int i = 0; i < m_SpriteList.Length; i++)
        {
            m_SpriteList[i].gameObject.SetActive(false);
        }
    }
    public void FilterOff(TweenAlpha Tween)
    {
        for (int i = 0; i < m_SpriteList.Length; i++)
        {
            m_SpriteList[i].gameObject.SetActive(false);
        }

        Tween.ResetToBeginning();
        Tween.enabled = true;
        SetActiveWindow(false);
    }
}
