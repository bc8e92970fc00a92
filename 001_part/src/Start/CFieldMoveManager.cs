using System.Collections.Generic;

/// <summary>
/// The field map for moving across fields: which portals lead from each field to which. Init
/// builds it from FieldPortalDef once the data is loaded; FindRoute gives the portals to take.
/// </summary>
public class CFieldMoveManager
{
    readonly Dictionary<ushort, List<SFieldPortalDEF>> m_Links = new Dictionary<ushort, List<SFieldPortalDEF>>();

    public void Init()
    {
        m_Links.Clear();
        foreach (KeyValuePair<ushort, List<SFieldPortalDEF>> Field in IGlobal.DataMgr.GetFieldPortalDef())
            m_Links[Field.Key] = new List<SFieldPortalDEF>(Field.Value);
    }

    /// <summary>
    /// The portals from field From to field To, in the order to take them (fewest fields first);
    /// empty when From is To, null when no route exists.
    /// </summary>
    public List<SFieldPortalDEF> FindRoute(ushort From, ushort To)
    {
        Dictionary<ushort, SFieldPortalDEF> Via = new Dictionary<ushort, SFieldPortalDEF>();
        HashSet<ushort> Seen = new HashSet<ushort> { From };
        Queue<ushort> Open = new Queue<ushort>();
        Open.Enqueue(From);

        while (Open.Count > 0)
        {
            ushort Field = Open.Dequeue();
            if (Field == To)
            {
                List<SFieldPortalDEF> Route = new List<SFieldPortalDEF>();
                while (Field != From)
                {
                    SFieldPortalDEF Portal = Via[Field];
                    Route.Insert(0, Portal);
                    Field = Portal.SourceFieldId;
                }
                return Route;
            }

            List<SFieldPortalDEF> Portals;
            if (!m_Links.TryGetValue(Field, out Portals))
                continue;
            foreach (SFieldPortalDEF Portal in Portals)
            {
                if (Seen.Add(Portal.TargetFieldId))
                {
                    Via[Portal.TargetFieldId] = Portal;
                    Open.Enqueue(Portal.TargetFieldId);
                }
            }
        }
        return null;
    }
}
