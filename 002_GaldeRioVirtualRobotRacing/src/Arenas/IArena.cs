namespace GaldeRio.VirtualRobotRacing.Arenas
{
    /// <summary>
    /// The arena a robot races in, as its controller sees it.
    /// </summary>
    public interface IArena
    {
    }
}
