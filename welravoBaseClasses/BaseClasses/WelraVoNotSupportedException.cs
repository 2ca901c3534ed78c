/*
 * An exception that also carries the objects that caused it.
 */
using telrara.Objects;
using System;

namespace welravo.BaseClasses
{
    public class WelraVoNotSupportedException : Exception
    {
        public IObject[] FaultObjects { get; protected set; }

        /// <summary>
        /// With no objects passed, FaultObjects is an empty array.
        /// </summary>
        public WelraVoNotSupportedException(string message, params IObject[] faultObjects)
            : base(message)
        {
            FaultObjects = faultObjects;
        }
    }
}
