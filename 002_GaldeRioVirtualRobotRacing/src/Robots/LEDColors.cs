/*
 * Lists the colors an LED can be set to; Off is the default value.
 */
namespace GaldeRio.VirtualRobotRacing.Robots
{
    public enum LEDColors
    {
        Off,
        White,
        Red,
        Orange,
        Yellow,
        Green,
        Cyan,
        Blue,
        Purple,
    }
}
