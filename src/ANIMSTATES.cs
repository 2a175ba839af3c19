/*
 * Integer animator state values for soldier running, firing and death animations.
 */
using UnityEngine;

public class ANIMSTATES
{
        public static class SOLDIER
        {
                public const int RUNNING = 1;
                public const int FIRE = 2;
                public const int DEATH = 3;
        }
}
