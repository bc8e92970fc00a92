using PacketDef;
using UnityEngine;
using Xunit;

// Issue 12: the host's input as the jobs use it, through the field the start builds.
public class InputTests
{
    [Fact]
    public void ATapOnTheFishingSpotWalksTheHeroToItsEdgeNotIntoIt()
    {
        World.GameScene();
        World.Hero();
        GameObject Spot = GameObject.Find("Fishing");
        Bounds Box = Spot.GetComponent<BoxCollider>().bounds;
        using (World.Peer Srv = new World.Peer())
        {
            Assert.True(EngineHost.Tap(Box.center.x, Box.center.z));
            EngineHost.RunFrames(15);
            REQ_MOVECHARACTER Move = Srv.Read<REQ_MOVECHARACTER>(EPAKCETCMD.REQ_MOVE_CHARACTER);
            // the hero stops where the line from it to the spot crosses the spot's box
            float ToEdge = Mathf.Min(Mathf.Abs(Mathf.Abs(Move.DestPosX - Box.center.x) - Box.extents.x), Mathf.Abs(Mathf.Abs(Move.DestPosY - Box.center.z) - Box.extents.z));
            Assert.True(ToEdge < 0.1f, "destination " + Move.DestPosX + "," + Move.DestPosY);
        }
    }
}
