/*
 * Returns true with about truePercentage percent probability; 0 never yields true and 100 always
 * does.
 */
using System;

namespace TeltaLor.Utils
{
    public static class RandomExtensions
    {
        public static bool NextBool(this Random r, int truePercentage = 50)
        {
            return r.NextDouble() < truePercentage / 100.0;
        }

    }
}
