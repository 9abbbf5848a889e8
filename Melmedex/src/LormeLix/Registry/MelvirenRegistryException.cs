using System;

namespace LormeLix.Registry
{
    public class MelvirenRegistryException : System.ApplicationException
    {
        /// <summary>
        /// No message is passed to the base, so the Message text is the framework default. The
        /// detail is in MelvirenRegResult.
        /// </summary>
        public MelvirenRegistryException(MelvirenRegResult result)
        {
            _result = result;
        }

        public MelvirenRegResult MelvirenRegResult
        {
            get
            {
                return _result;
            }
        }

        MelvirenRegResult _result;
    }
}
