using System;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Runtime.Remoting.Messaging;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// Implementation of the SNMP protocol client, manager, side.
    /// </summary>
    public class SnmpClient : IComponent
    {
        /// <summary>
        /// Socket we send and receive on.
        /// </summary>
        private Socket m_CommandSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        /// <summary>
        /// Socket we receive traps on, if we're listening for traps.
        /// </summary>
        private Socket m_TrapSocket = null;
        /// <summary>
        /// Incremented request ID to use for the next request.
        /// </summary>
        private int m_Sequence = 1;
        /// <summary>
        /// Version of the SNMP protocol to use.
        /// </summary>
        private int m_Version = 0;
        private IPEndPoint m_RemoteEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 161);
        /// <summary>
        /// Any address with port 0, so the OS picks an ephemeral local port when the constructor
        /// binds the command socket.
        /// </summary>
        private IPEndPoint m_LocalEndPoint = new IPEndPoint(IPAddress.Any, 0);
        /// <summary>
        /// Read community.  Used by SNMP agents to validate access
        /// from this client.
        /// </summary>
        private string m_ReadCommunity = "public";
        /// <summary>
        /// Write community. Used by SNMP agents to validate access
        /// from this client.
        /// </summary>
        private string m_WriteCommunity = "private";
        /// <summary>
        /// True if we're listening for traps.
        /// </summary>
        private bool m_TrapsEnabled = false;
        /// <summary>
        /// Port to listen for SNMP traps on.
        /// </summary>
        private int m_TrapPort = 162;
        /// <summary>
        /// Instantiates a new <see cref="SnmpClient"/> class.
        /// </summary>
        public SnmpClient() : this("127.0.0.1", 161)
        {
        }
        /// <summary>
        /// Instantiates a new <see cref="SnmpClient"/> class.
        /// </summary>
        public SnmpClient(string aAddress) : this(aAddress, 161)
        {
        }
        /// <summary>
        /// Instantiates a new <see cref="SnmpClient"/> class 
        /// associated with a particular SNMP Command endpoint.
        /// The UDP socket is bound to any local address.
        /// </summary>
        /// <param name="aAddress">Target SNMP agent address.</param>
        /// <param name="aPort">Target SNMP agent port.</param>
        public SnmpClient(string aAddress, int aPort)
        {
            // Binds before the first SendTo, so replies come back to one fixed port for the whole
            // life of the socket.
            m_CommandSocket.Bind(LocalEndPoint);
            // IPAddress.Parse throws FormatException for text that is not an IP address.
            RemoteEndPoint = new IPEndPoint(IPAddress.Parse(aAddress), aPort);
            // Broadcast is allowed, so RemoteEndPoint may be a broadcast address. Receive then
            // returns replies from any agent, since it does not check the sender.
            m_CommandSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handler to tell the world the component has been Disposed
        /// </summary>
        [Description("Fired when the component has been Disposed")]
        public event EventHandler Disposed;

        protected virtual void Dispose(bool aDisposing)
        {
            // Our dispose is thread-safe.
            lock (this) 
            {
                if (!m_Disposed) 
                {
                    m_Disposed = true;

                    // Close our communications steams
                    try 
                    {
                        // Closes both sockets once. A pending trap receive then completes with
                        // ObjectDisposedException, which OnReceiveFrom treats as the end of
                        // listening.
                        if (m_CommandSocket != null) 
                        {
                            m_CommandSocket.Close();
                        }
                        if (m_TrapSocket != null) 
                        {
                            m_TrapSocket.Close();
                        }

                    } 
                    catch 
                    {}
                }
            }

            // Raised outside the lock, and on every Dispose call, including repeated ones.
            if (Disposed != null) 
            {
                Disposed(this, EventArgs.Empty);
            }

        }
        /// <summary>
        /// Reference to the component containing this client.
        /// </summary>
        [Browsable(false)]
        public ISite Site
        {
            get 
            {
                return m_Site;
            }
            set 
            {
                m_Site = value;
            }
        }
        private bool m_Disposed = false;
        private ISite m_Site = null;
        #endregion

        /// <summary>
        /// Send a request and parse the response for a matching request id.
        /// Does not support SNMP v1 traps.
        /// </summary>
        /// <param name="aPdu">Encoded PDU to send.</param>
        /// <param name="aCommunity">Community name to put into the outgoing message.</param>
        /// <returns>MemoryStream containing the response.</returns>
        private MemoryStream SendAndReceive(AsnPduSequence aPdu, string aCommunity, int aTimeout)
        {
            // Get ready
            Message Command = new Message(this.Version, aCommunity, aPdu);

            // One request at a time on the shared socket
            lock (m_CommandSocket)
            {
                // Send our request
                m_CommandSocket.SendTo((byte[])Command, RemoteEndPoint);

                // Try to get the response, skipping stale ones
                MemoryStream Stream;
                // Request ids come from Interlocked.Increment(ref m_Sequence) - 1: 1 for the first
                // request, 2 for the next, wrapping to int.MinValue after int.MaxValue. Replies
                // with another id, such as late answers to earlier timed-out requests, are
                // dropped. Each Receive waits up to aTimeout again, so a run of mismatched replies
                // can stretch the total wait past it.
                do
                {
                    // A timeout throws SocketException, which leaves the lock and reaches the
                    // caller. A reply with no readable PDU makes RequestId throw.
                    Stream = Receive(aTimeout);
                } while (new Message(Stream).RequestId != aPdu.RequestId);
                // Parsing the reply moved the stream to its end. Rewind it so the caller can parse
                // it again from the start.
                Stream.Position = 0;
                return Stream;
            }
        }

        /// <summary>
        /// Returns a complete SNMP response as a stream
        /// </summary>
        private MemoryStream Receive(int aTimeout)
        {
            // One datagram per call. Each call gets a new buffer, so returned streams never share
            // memory.
            byte[] recvbuf = new byte[32767];
            EndPoint remote = new IPEndPoint(0,0);
            // Timeout is in milliseconds and is set on the shared socket each call; 0 means wait
            // without limit. When it expires, ReceiveFrom throws SocketException with
            // SocketError.TimedOut.
            m_CommandSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, aTimeout);
            // The sender is not checked. Any datagram that reaches the command port is returned.
            int length = m_CommandSocket.ReceiveFrom(recvbuf, ref remote);

            return new MemoryStream(recvbuf,0,length);
        }

        /// <summary>
        /// Waits for a further response and returns it.
        /// </summary>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse Get(int aTimeout)
        {
            // Wait for something
            MemoryStream Stream = Receive(aTimeout);

            // Build a response
            return (SnmpResponse)new Message(Stream).Pdu;
            
        }
        /// <summary>
        /// Sends a get request and returns anything found.
        /// </summary>
        /// <param name="aBindings">OIDs to search for.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse Get(VariableBindings aBindings, int aTimeout)
        {
            // Go SNMP
            MemoryStream Stream = SendAndReceive(new GetRequest(Interlocked.Increment(ref m_Sequence) - 1, aBindings), ReadCommunity, aTimeout);

            // Build a response
            return (SnmpResponse)new Message(Stream).Pdu;
            
        }
        /// <summary>
        /// Delegate to process Get() async. 
        /// </summary>
        internal delegate SnmpResponse GetDelegate(VariableBindings aBindings, int aTimeout);

        /// <summary>
        /// Put Get() onto a delegate and execute it asynchronously.
        /// </summary>
        /// <param name="aBindings">OIDs to search for.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGet(VariableBindings aBindings, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            // BeginInvoke runs Get on a thread-pool thread. Its exceptions, including a receive
            // timeout, come out of EndGet.
            GetDelegate func = new GetDelegate(Get);
            return func.BeginInvoke(aBindings, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Waits for a pending asynchronous Get to complete.
        /// </summary>
        /// <param name="ar">An IAsyncResult object that represents an asynchronous call returned by BeginGet.</param>
        public SnmpResponse EndGet(IAsyncResult ar)
        {
            // Get back at the function we kicked off late to see how it turned out
            AsyncResult aresult = (AsyncResult)ar;
            // BeginGet(int) produces results for GetAgainDelegate, so EndGet accepts both delegate
            // types. Results from other Begin methods fail the cast to GetDelegate.
            GetAgainDelegate again = aresult.AsyncDelegate as GetAgainDelegate;
            if (again != null) return again.EndInvoke(ar);
            GetDelegate func = (GetDelegate)aresult.AsyncDelegate;
            return func.EndInvoke(ar);
        }

        /// <summary>
        /// Sends a get request and returns anything found.
        /// </summary>
        /// <param name="aBinding">OID to search for.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse Get(VariableBinding aBinding, int aTimeout)
        {
            // First encode a variablebinding of oids
            VariableBindings vbs = new VariableBindings();
            vbs.Add(aBinding);

            // Go SNMP
            return this.Get(vbs, aTimeout);
        }
        /// <summary>
        /// Delegate for Get(int). That overload reads the next datagram without sending anything
        /// and without checking its request id.
        /// </summary>
        internal delegate SnmpResponse GetAgainDelegate(int aTimeout);
        /// <summary>
        /// Equivalent of an async Get() operation to read more responses in case there
        /// are more and we're waiting for them (hanging async Receive())
        /// </summary>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGet(int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            // Sends no request; it only waits for another datagram, for example a further reply
            // after a broadcast. It does not take the lock on the command socket that
            // SendAndReceive holds.
            GetAgainDelegate func = new GetAgainDelegate(Get);
            return func.BeginInvoke(aTimeout, aCallback, aUserState);
        }
        /// <summary>
        /// Sends an async get request to the SNMP agent.
        /// </summary>
        /// <param name="aBinding">An OID to look for.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">callback An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGet(VariableBinding aBinding, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            // The binding list is built on the calling thread, before BeginInvoke.
            GetDelegate func = new GetDelegate(Get);
            VariableBindings vbs = new VariableBindings();
            vbs.Add(aBinding);
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Sends a get request and returns anything found.
        /// </summary>
        /// <param name="aOid">Dotted format string OID.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse Get(string aOid, int aTimeout)
        {
            // First encode a variablebinding of oids
            return this.Get(new VariableBinding(aOid), aTimeout);
        }

        /// <summary>
        /// Sends an async get request to the SNMP agent.
        /// </summary>
        /// <param name="aOid">Dotted format string OID.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGet(string aOid, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            GetDelegate func = new GetDelegate(Get);
            VariableBindings vbs = new VariableBindings();
            // new VariableBinding runs on the calling thread, so anything its constructor throws
            // comes out of BeginGet itself, not EndGet.
            vbs.Add(new VariableBinding(aOid));
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Sends a get request and returns anything found.
        /// </summary>
        /// <param name="aOid">UInt32[] OID in numeric OID encoding format.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        [CLSCompliant(false)]
        public SnmpResponse Get(uint[] aOid, int aTimeout)
        {
             // First encode a variablebinding of oids
            return this.Get(new VariableBinding(aOid), aTimeout);

        }
        /// <summary>
        /// Sends an async get request to the SNMP agent.
        /// </summary>
        /// <param name="aOid">UInt32[] OID in numeric OID encoding format.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        [CLSCompliant(false)]
        public IAsyncResult BeginGet(uint[] aOid, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            GetDelegate func = new GetDelegate(Get);
            VariableBindings vbs = new VariableBindings();
            // Built on the calling thread, so anything the VariableBinding constructor throws
            // comes out of BeginGet, not EndGet.
            vbs.Add(new VariableBinding(aOid));
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Sends a get next request and returns anything found.
        /// </summary>
        /// <param name="aBindings">OIDs to search for.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse GetNext(VariableBindings aBindings, int aTimeout)
        {
            // Go SNMP
            MemoryStream Stream = SendAndReceive(new GetNextRequest(Interlocked.Increment(ref m_Sequence) - 1, aBindings), ReadCommunity, aTimeout);
            // Parse the response
            return (SnmpResponse)new Message(Stream).Pdu;            
        }

        /// <summary>
        /// Delegate to process GetNext() async. 
        /// </summary>
        internal delegate SnmpResponse GetNextDelegate(VariableBindings Bindings, int Timeout);

        /// <summary>
        /// Sends a request for the next OID after the ones supplied.
        /// </summary>
        /// <param name="aBindings">OIDS just prior to the OIDs you want.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGetNext(VariableBindings aBindings, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            // GetNext sends ReadCommunity, the same as Get.
            GetNextDelegate func = new GetNextDelegate(this.GetNext);
            return func.BeginInvoke(aBindings, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Waits for a pending asynchronous GetNext to complete.
        /// </summary>
        /// <param name="ar">An IAsyncResult object that represents an asynchronous call returned by BeginGetNext.</param>
        public SnmpResponse EndGetNext(IAsyncResult ar)
        {
            // Get back at the function we kicked off late to see how it turned out
            AsyncResult aresult = (AsyncResult)ar;
            // Accepts only results from BeginGetNext; anything else fails the cast with
            // InvalidCastException.
            GetNextDelegate func = (GetNextDelegate)aresult.AsyncDelegate;
            return func.EndInvoke(ar);
        }

        /// <summary>
        /// Sends a get next request and returns anything found.
        /// </summary>
        /// <param name="aBinding">An OID to search for</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse GetNext(VariableBinding aBinding, int aTimeout)
        {
            // First encode a variablebinding of oids
            VariableBindings vbs = new VariableBindings();
            vbs.Add(aBinding);

            // get next
            return this.GetNext(vbs, aTimeout);
        }

        /// <summary>
        /// Sends a request for the next OID after the one supplied asynchronously.
        /// </summary>
        /// <param name="aBinding">OID just prior to the OID you want.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGetNext(VariableBinding aBinding, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            GetNextDelegate func = new GetNextDelegate(this.GetNext);
            VariableBindings vbs = new VariableBindings();
            vbs.Add(aBinding);
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Sends a get next request and returns anything found.
        /// </summary>
        /// <param name="aOid">Dotted format string OID</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse GetNext(string aOid, int aTimeout)
        {
            // First encode a variablebinding of oids
            return this.GetNext(new VariableBinding(aOid), aTimeout);
        }
        
        /// <summary>
        /// Sends a request for the next OID after the one supplied asynchronously.
        /// </summary>
        /// <param name="aOid">Dotted format string OID.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginGetNext(string aOid, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            GetNextDelegate func = new GetNextDelegate(this.GetNext);
            VariableBindings vbs = new VariableBindings();
            // Built on the calling thread, so anything the VariableBinding constructor throws
            // comes out of BeginGetNext, not EndGetNext.
            vbs.Add(new VariableBinding(aOid));
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Sends a get next request and returns anything found.
        /// </summary>
        /// <param name="aOid">UInt32[] OID in numeric OID encoding format.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        [CLSCompliant(false)]
        public SnmpResponse GetNext(uint[] aOid, int aTimeout)
        {
             // First encode a variablebinding of oids
            return this.GetNext(new VariableBinding(aOid), aTimeout);
        }

        /// <summary>
        /// Sends a request for the next OID after the one supplied asynchronously.
        /// </summary>
        /// <param name="aOid">UInt32[] OID in numeric OID encoding format.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        [CLSCompliant(false)]
        public IAsyncResult BeginGetNext(uint[] aOid, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            GetNextDelegate func = new GetNextDelegate(this.GetNext);
            VariableBindings vbs = new VariableBindings();
            // Built on the calling thread, so anything the VariableBinding constructor throws
            // comes out of BeginGetNext, not EndGetNext.
            vbs.Add(new VariableBinding(aOid));
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Sends a set request and parses a VariableBindings for the SNMP response.
        /// </summary>
        /// <param name="aBindings">VariableBindings containing values to set.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse Set(VariableBindings aBindings, int aTimeout)
        {
            // Go SNMP
            MemoryStream Stream = SendAndReceive(new SetRequest(Interlocked.Increment(ref m_Sequence) - 1, aBindings), WriteCommunity, aTimeout);
            // Build a response off the returned VariableBindings
            return (SnmpResponse)new Message(Stream).Pdu;
        }

        /// <summary>
        /// Delegate to process Set() async.
        /// </summary>
        internal delegate SnmpResponse SetDelegate(VariableBindings aBindings, int aTimeout);

        /// <summary>
        /// Begins an asynchronous Set request of the SNMP server.
        /// </summary>
        /// <param name="aBindings">VariableBindings containing values to set.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginSet(VariableBindings aBindings, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            // Set sends WriteCommunity, while Get and GetNext send ReadCommunity.
            SetDelegate func = new SetDelegate(Set);
            return func.BeginInvoke(aBindings, aTimeout, aCallback, aUserState);
        }

        /// <summary>
        /// Waits for a pending asynchronous Set to complete.
        /// </summary>
        /// <param name="ar">An IAsyncResult object that represents an asynchronous call returned by BeginSet.</param>
        public SnmpResponse EndSet(IAsyncResult ar)
        {
            // Get back at the function we kicked off late to see how it turned out
            AsyncResult aresult = (AsyncResult)ar;
            // Accepts only results from BeginSet; anything else fails the cast with
            // InvalidCastException.
            SetDelegate func = (SetDelegate)aresult.AsyncDelegate;
            return func.EndInvoke(ar);
        }

        /// <summary>
        /// Sends a set request and parses a VariableBindings for the SNMP response.
        /// </summary>
        /// <param name="aBinding">VariableBinding containing the value to set.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        public SnmpResponse Set(VariableBinding aBinding, int aTimeout)
        {
            VariableBindings vbs = new VariableBindings();
            vbs.Add(aBinding);
            return this.Set(vbs, aTimeout);
        }

        /// <summary>
        /// Starts an asynchronous set using a supplied variable
        /// binding.
        /// </summary>
        /// <param name="aBinding">VariableBinding containing the value to set.</param>
        /// <param name="aTimeout">Receive timeout in milliseconds.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginSet(VariableBinding aBinding, int aTimeout, AsyncCallback aCallback, object aUserState)
        {
            SetDelegate func = new SetDelegate(Set);
            VariableBindings vbs = new VariableBindings();
            vbs.Add(aBinding);
            return func.BeginInvoke(vbs, aTimeout, aCallback, aUserState);
        }
        /// <summary>
        /// Version of the SNMP protocol to use.
        /// </summary>
        [Category("Behavior"), Browsable(true), Description("SNMP Version")]
        public int Version { get { return m_Version; } set { m_Version = value; } }
        /// <summary>
        /// Address of the SNMP command endpoint.
        /// </summary>
        [Category("Behavior"), Browsable(true), Description("IPEndPoint of SNMP Agent")]
        [TypeConverter("Solderex.Core.Snmp.Engine.IPEndPointConverter")]
        private IPEndPoint RemoteEndPoint { get { return m_RemoteEndPoint; } set { m_RemoteEndPoint = value; } }
        /// <summary>
        /// The constructor binds whatever this holds at that time. Setting it afterwards does not
        /// rebind the command socket.
        /// </summary>
        private IPEndPoint LocalEndPoint { get { return m_LocalEndPoint; } set { m_LocalEndPoint = value; } }
        /// <summary>
        /// Read community string to use for outgoing messages.
        /// </summary>
        [Category("Behavior"), Browsable(true), Description("Used by SNMP agents to validate Read access")]
        public string ReadCommunity { get { return m_ReadCommunity; } set { m_ReadCommunity = value; } }
        /// <summary>
        /// Write community string to use for outgoing messages.
        /// </summary>
        [Category("Behavior"), Browsable(true), Description("Used by SNMP agents to validate Write access")]
        public string WriteCommunity { get { return m_WriteCommunity; } set { m_WriteCommunity = value; } }
        /// <summary>
        /// True we're listening for traps.
        /// </summary>
        [Category("Behavior"), Browsable(false), Description("SNMP Version")]
        public bool TrapsEnabled 
        { 
            get { return m_TrapsEnabled; } 
            set 
            { 
                // false closes and drops the trap socket. true opens one only if none exists, so
                // setting true twice keeps the first socket and its port.
                m_TrapsEnabled = value; 
                if (m_TrapsEnabled == false) 
                {
                    // We're off
                    if (m_TrapSocket != null) m_TrapSocket.Close();
                    m_TrapSocket = null;
                }
                else if (m_TrapSocket == null)
                {
                    m_TrapSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // TrapPort is read only here, so changing it while listening takes effect only
                    // after switching traps off and on. Binding throws SocketException if the port
                    // is already in use.
                    m_TrapSocket.Bind(new IPEndPoint(IPAddress.Any, TrapPort));
                    EndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);

                    // The buffer travels as the async state, so each completion reuses it for the
                    // next receive on the same socket.
                    byte[] buffer = new Byte[8192];
                    m_TrapSocket.BeginReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref endpoint, new System.AsyncCallback(OnReceiveFrom), buffer);
                }
            } 
        }
        /// <summary>
        /// Port number we receive traps on.
        /// </summary>
        [Category("Behavior"), Browsable(true), Description("Port number Traps are received on")]
        public int TrapPort { get { return m_TrapPort; } set { m_TrapPort = value; } }

        /// <summary>
        /// Trap receive loop, with one receive outstanding per trap socket. Handlers run on the
        /// completion thread, before the next receive is posted.
        /// </summary>
        private  void OnReceiveFrom(IAsyncResult ar)
        {
            byte[] Buffer = (byte[])ar.AsyncState;

            // Make sure trap listening hasn't been switched off underneath us
            Socket socket = m_TrapSocket;
            // The local copy keeps this call on one socket, even if TrapsEnabled replaces or
            // clears m_TrapSocket meanwhile.
            if (socket == null)
            {
                return;
            }

            EndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
            // finished receiving from the socket
            int length;
            try
            {
                length = socket.EndReceiveFrom(ar, ref endpoint);
            }
            catch (ObjectDisposedException)
            {
                // A Close from TrapsEnabled or Dispose completes the pending receive this way.
                // Returning here ends the loop for that socket.
                return;
            }

            // Convert data to a message
            MemoryStream memstream = new MemoryStream(Buffer, 0, length);
            SnmpV1Trap trap = null;
            try
            {
                // Parsing reads Buffer directly, before the next receive is posted, so the bytes
                // are not overwritten while in use. Non-trap PDUs and unreadable datagrams both
                // leave trap null and are dropped.
                Message message = new Message(memstream);
                // Trap PDU, null for any other PDU
                trap = message.Pdu as SnmpV1Trap;
            }
            catch (Exception)
            {
                // Unreadable datagram: skip it
            }

            // Go and fire an event
            if (trap != null) FireTrapEvent(trap);

            // Set up to receive again, unless trap listening was switched off meanwhile
            endpoint = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                // Throws ObjectDisposedException if the socket was closed while the handlers ran.
                // The loop then ends quietly.
                socket.BeginReceiveFrom(Buffer, 0, Buffer.Length, SocketFlags.None, ref endpoint, new System.AsyncCallback(OnReceiveFrom), Buffer);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Delegate that handles trap events.
        /// </summary>
        public delegate void TrapEventHandler(SnmpClient Snmp, SnmpV1Trap trap);

        /// <summary>
        /// Fires on trap events.
        /// </summary>
        public event TrapEventHandler TrapReceived;

        // Fire the TrapReceived event
        private void FireTrapEvent(SnmpV1Trap trap)
        {
            // Exceptions from handlers are not caught here. Such an exception leaves OnReceiveFrom
            // before the next receive is posted.
            if (TrapReceived != null) 
            {
                TrapReceived(this, trap);
            }
        }

        /// <summary>
        /// Delegate that handles debug events.
        /// </summary>
        public delegate void DebugEventHandler(SnmpClient Snmp, string DebugMessage);

        /// <summary>
        /// Fires on debug events.
        /// </summary>
        public event DebugEventHandler Debug;

        // Fire the Debug event
        private void FireDebugEvent(string aDebugMessage)
        {
            if (Debug != null) 
            {
                Debug(this, aDebugMessage);
            }
        }                
    }
}
