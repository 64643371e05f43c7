using System;
using TeltaLor.Resources;

namespace TeltaLor.Utils
{
    /// <summary>
    /// The server's payload lacks the location's data that a page shows.
    /// </summary>
    public class LocationDataException : Exception
    {
        public LocationDataException() : base(AppResource.LocationDataFailure)
        {
        }
    }
}
