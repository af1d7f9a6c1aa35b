/*
 * Records a time penalty as its kind, the race time in seconds when it was incurred, and the
 * seconds it adds. ToString uses the same h:mm:ss timestamp as RaceFault and appends the added
 * seconds in parentheses.
 */
using System;

namespace GaldeRio.VirtualRobotRacing
{
    public class RacePenalty
    {
        public enum Types
        {
            CodeException,
            Collision
        }


        public Types Type { get; private set; }

        public float Time { get; private set; }

        /// <summary>
        /// Printed with an "s" suffix by ToString, so it is read as seconds added.
        /// </summary>
        public float Penalty { get; private set; }


        public RacePenalty(Types tp, float time, float penalty)
        {
            Type = tp;
            Time = time;
            Penalty = penalty;
        }


        public override string ToString()
        {
            // Same format as RaceFault: hours unpadded, days dropped, fractional seconds cut off.
            var timestamp = TimeSpan.FromSeconds(Time).ToString(@"h\:mm\:ss") + ": ";
            string title;
            switch (Type)
            {
                case Types.CodeException:
                    title = "Leaked Exception";
                    break;
                case Types.Collision:
                    title = "Collision";
                    break;
                default:
                    title = "Unknown Penalty";
                    break;
            }
            // The penalty is shown with one decimal place. A 3-second collision at 65 seconds
            // prints "0:01:05: Collision (+3.0s)".
            return timestamp + title + " (+" + Penalty.ToString("0.0") + "s)";
        }


        public string GetDescription()
        {
            switch (Type)
            {
                case Types.CodeException:
                    return "An Exception was thrown by the code in the robot's AI, but it was not handled, and it leaked out into the simulation.";
                case Types.Collision:
                    return "The robot collided with something, usually the environment, hard enough to cause damage to the robot, the environment, or both.";
                default:
                    return "This is an unknown error code.";
            }
        }

        /// <summary>
        /// Returns true for every instance, regardless of Type.
        /// </summary>
        public bool CanHaveMultiple()
        {
            return true;
        }
    }
}
