// Stands in for the connection points through which the 3D mouse driver (TDxInput) calls its
// event sinks: one point per source, for the sink interface TSink.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace TDxInput
{
    public abstract class EventSource<TSink> : IConnectionPointContainer, IConnectionPoint
    {
        private readonly Dictionary<int, TSink> _sinks = new Dictionary<int, TSink>();
        private int _nextCookie = 1;

        internal IEnumerable<TSink> Sinks { get { return new List<TSink>(_sinks.Values); } }

        /// <summary>
        /// Any interface but TSink throws ArgumentException here, where a COM container returns
        /// CONNECT_E_NOCONNECTION.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(TSink).GUID)
                throw new ArgumentException("No connection point for " + riid);
            ppCP = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = _nextCookie++;
            _sinks.Add(pdwCookie, (TSink)pUnkSink);
        }

        /// <summary>
        /// An unknown cookie throws too, where COM returns CONNECT_E_NOCONNECTION.
        /// </summary>
        public void Unadvise(int dwCookie)
        {
            if (!_sinks.Remove(dwCookie))
                throw new ArgumentException("Unknown cookie " + dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID) { pIID = typeof(TSink).GUID; }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    }
}
