namespace GaldeRio.VirtualRobotRacing
{
    // Used as a marker for an object representing part of the expected path for the drone so the drone can try to stay somewhat close to it
    public class RoadCenterLineNode : CSharpBehaviour
    {
    }
}
