using System.Collections.Generic;

/// <summary>
/// Getters of the start-up path (area G): the object-parts loader walks every model file.
/// </summary>
public partial class CDataManager
{
    public ICollection<SModelFileList> GetModelFileListAll()
    {
        return m_ModelFileList.Values;
    }
}
