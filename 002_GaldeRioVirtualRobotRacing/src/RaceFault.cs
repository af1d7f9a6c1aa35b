/*
 * Records a race fault as a kind plus the race time, in seconds, at which it occurred. ToString
 * prefixes an h:mm:ss timestamp to a short title. GetDescription returns a longer explanation of
 * the same kind.
 */
using System;

namespace GaldeRio.VirtualRobotRacing
{
    public class RaceFault
    {
        public enum Types
        {
            RefusedPowerOnCall,
            RefusedPowerOffCall,
            PoweredOnPrematurely,
            MovedBeforeStart
        }


        public Types Type { get; private set; }

        /// <summary>
        /// Read as seconds, since ToString passes it to TimeSpan.FromSeconds.
        /// </summary>
        public float Time { get; private set; }


        public RaceFault(Types tp, float time)
        {
            Type = tp;
            Time = time;
        }


        public override string ToString()
        {
            // The hour is not zero-padded, whole days are dropped, and fractional seconds are cut
            // off. For example, 3725.4 seconds gives "1:02:05: ".
            var timestamp = TimeSpan.FromSeconds(Time).ToString(@"h\:mm\:ss") + ": ";
            switch (Type)
            {
                case Types.RefusedPowerOnCall:
                    return timestamp + "Refused Power On Call Fault";
                case Types.RefusedPowerOffCall:
                    return timestamp + "Refused Power Off Call Fault";
                case Types.PoweredOnPrematurely:
                    return timestamp + "Powered On Prematurely Fault";
                case Types.MovedBeforeStart:
                    return timestamp + "Moved Before Start Fault";
                // Values outside the four named kinds, which can arise from casting an integer to
                // Types, fall back to a generic title.
                default:
                    return timestamp + "Unknown Fault";
            }
        }


        public string GetDescription()
        {
            switch (Type)
            {
                case Types.RefusedPowerOnCall:
                    return "The robot failed to power on within 2 seconds of an ArenaSignals.RobotsPowerOn signal.";
                case Types.RefusedPowerOffCall:
                    return "The robot failed to power off within 5 seconds of an ArenaSignals.RobotsPowerOff signal.";
                case Types.PoweredOnPrematurely:
                    return "The robot powered on before the Arena sent it an ArenaSignals.RobotsPowerOn signal.";
                case Types.MovedBeforeStart:
                    return "The robot moved one of its parts before the Arena sent it an ArenaSignals.StartRacing signal.";
                // Unnamed kinds get a generic text here as well, matching the ToString fallback.
                default:
                    return "This is an unknown error code.";
            }
        }
    }
}
