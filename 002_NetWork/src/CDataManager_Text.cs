/*
 * Looks up localized strings across the game, name, interface, error and patch text tables, and
 * picks a random loading tip. Game text replaces the [HERO] token with m_HeroName when a name is
 * set. A missing id returns null or an "Err-<TABLE>-id" marker, depending on the table.
 */
using System;

public partial class CDataManager
{
	public STextList? GetGameTextList( UInt32 Id )
	{
		if( m_GameTextList.ContainsKey( Id ) == false )
			return null;

		if (string.IsNullOrEmpty(m_HeroName))
			return m_GameTextList[Id];
		else
		{
			// STextList is used as a nullable value type, so Text is a copy; the replacement
			// leaves the stored entry with its [HERO] token for later calls.
			STextList Text = m_GameTextList[Id];
			Text.Text = m_GameTextList[Id].Text.Replace("[HERO]", m_HeroName);
			return Text;
		}
	}

    public String GetGameText(UInt32 Id)
    {
		// Id 0 means no text and returns null, while an unknown id returns a visible marker such
		// as "Err-GAME-12".
		if (Id == 0)
			return null;

		if( m_GameTextList.ContainsKey( Id ) == false )
			return ("Err-GAME-" + Id);

		String text = null;
		if (string.IsNullOrEmpty(m_HeroName))
		{
			STextList Text = m_GameTextList[Id];
			return Text.Text;
		}
		else
		{
			text = m_GameTextList[Id].Text.Replace("[HERO]", m_HeroName);
		}
		return text;
	}
	public String GetNameText(UInt32 Id)
	{
		if (Id == 0)
			return null;

		if( m_NameTextList.ContainsKey( Id ) == false )
			return ("Err-NAME-" + Id);

		return m_NameTextList[Id].Text;
	}
	public String GetInterFaceText(UInt32 Id)
	{
		if (Id == 0)
			return null;

		if ( m_InterFaceTextList.ContainsKey( Id ) == false )
			return ("Err-INTERFACE-" + Id);

		return m_InterFaceTextList[Id].Text;
	}
	public String GetErrorText(UInt32 Id)
	{
		if ( m_ErrorTextList.ContainsKey( Id ) == false )
			return null;

		return m_ErrorTextList[Id].Text;
	}
	public String GetErrorText(Int16 ErrorCode)
	{
		// A negative error code maps to the same entry as its magnitude, e.g. -15 and 15 both read
		// id 15.
		return GetErrorText((UInt32)System.Math.Abs( (int)ErrorCode));
	}
    public SLoadingInfo? GetRandomLoadingInfo()
    {
        if (m_LoadingInfoList.Count == 0)
        {
            return null;
        }

        // UnityEngine.Random.Range with int arguments excludes the upper bound, so the index stays
        // within 0..Count-1.
        return m_LoadingInfoList[UnityEngine.Random.Range(0, m_LoadingInfoList.Count)];
    }
    public String GetPatchText(UInt32 Id)
    {
        if (m_PatchTextList.ContainsKey(Id) == false)
            return null;

        return m_PatchTextList[Id].Text;
    }
}
