using System;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.IO;
using System.Runtime.Remoting.Messaging;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// SNMP Agent.
    /// </summary>
    public class SnmpAgent : IComponent
    {
        /// <summary>
        /// Socket we send and receive requests and responses on.
        /// </summary>
        private Socket m_Socket;
        /// <summary>
        /// Buffer containing request data coming in.
        /// </summary>
        private byte[] m_Buffer = new byte[32000];
        /// <summary>
        /// Endpoint where requests for this agent arrive.
        /// </summary>
        private EndPoint m_EndPoint = new IPEndPoint(IPAddress.Any, 0);
        /// <summary>
        /// Local endpoint is fixed at construction and bound by Start. Each datagram becomes a
        /// Message passed to MessageReceived, and parse or socket failures go to AgentException.
        /// </summary>
        private IPEndPoint m_LocalEndPoint = new IPEndPoint(IPAddress.Any, 0);
        /// <summary>
        /// Instantiates a new <see cref="SnmpAgent"/> class.
        /// </summary>
        public SnmpAgent() : this("127.0.0.1", 161)
        {
        }
        /// <summary>
        /// Instantiates a new <see cref="SnmpAgent"/> class.
        /// </summary>
        public SnmpAgent(string aAddress) : this(aAddress, 161)
        {
        }
        /// <summary>
        /// Instantiates a new <see cref="SnmpAgent"/> class.
        /// </summary>
        /// <param name="aAddress">String containing the IP address the agent
        /// will listen to.</param>
        /// <param name="aPort">Port number the agent will listen on.</param>
        public SnmpAgent(string aAddress, int aPort)
        {
            // IPAddress.Parse throws FormatException for text that is not an IP address. The
            // default constructors use loopback, so only local managers can reach that agent.
            m_LocalEndPoint = new IPEndPoint(IPAddress.Parse(aAddress), aPort);
        }
        /// <summary>
        /// Instantiates a new <see cref="SnmpAgent"/> class.
        /// </summary>
        /// <param name="aEndPoint"><see cref="IPEndPoint"/> for the SNMP Agent.</param>
        public SnmpAgent(IPEndPoint aEndPoint)
        {
            m_LocalEndPoint = aEndPoint;
        }
        /// <summary>
        /// Begins listening to incoming SNMP messages.
        /// </summary>
        public void Start()
        {
            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // Binding happens before the first receive. The one m_Buffer is reused for every
            // datagram.
            m_Socket.Bind(m_LocalEndPoint);
            // Start receiving asynchronously
            m_Socket.BeginReceiveFrom(m_Buffer, 0, m_Buffer.Length, SocketFlags.None, ref m_EndPoint, new System.AsyncCallback(OnReceiveFrom), null);
        }

        /// <summary>
        /// Stops listening to incoming SNMP messages.
        /// </summary>
        public void Stop()
        {
            // Pull the socket out from underneath our async receiver
            // and close it.
            if (m_Socket != null)
            {
                // m_Socket is cleared before Close, so the callback completed by Close sees null
                // and does not post another receive.
                Socket socket = m_Socket;
                m_Socket = null;
                socket.Close();
            }
        }
        /// <summary>
        /// Called when data comes into the socket.
        /// </summary>
        /// <param name="ar"></param>
        private void OnReceiveFrom(IAsyncResult ar)
        {
            // Make sure we haven't pulled the socket out from underneath
            if (m_Socket == null)
            {
                return;
            }

            // If Stop closes the socket after the null check, EndReceiveFrom throws. That
            // exception is reported through AgentException, and the loop then ends because
            // m_Socket is null.
            try 
            {
                EndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);

                // finished receiving from the socket
                int length = m_Socket.EndReceiveFrom(ar, ref endpoint);

                // Make sure we got some data
                if (length > 0)
                {
                    // We got some data, so create a Message
                    MemoryStream memstream = new MemoryStream(m_Buffer, 0, length);
                    // The stream wraps m_Buffer without copying it. The next receive is posted
                    // only after parsing and the MessageReceived handlers return, so the buffer is
                    // not overwritten while in use. A slow handler delays the next datagram.
                    Message message = new Message(memstream);

                    // Go and fire an event
                    FireMessageReceived(this, message, (IPEndPoint)endpoint);
                }
                    
            }
            catch (Exception e) 
            {
                // Tell somebody about it
                FireAgentException(this, e);
            }

            // Set up to receive again, after an unreadable datagram too
            if (m_Socket != null)
            {
                // Each datagram's sender comes from EndReceiveFrom into a fresh endpoint, not from
                // m_EndPoint.
                EndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
                m_Socket.BeginReceiveFrom(m_Buffer, 0, m_Buffer.Length, SocketFlags.None, ref endpoint, new System.AsyncCallback(OnReceiveFrom), null);
            }
        }
        /// <summary>
        /// Delegate where we process SendResponse.
        /// </summary>
        internal delegate void SendResponseDelegate(Message aMessage, IPEndPoint aEndPoint);

        /// <summary>
        /// Send a SNMP response message.
        /// </summary>
        /// <param name="aMessage">Message to send.</param>
        /// <param name="aEndPoint">Where to send it.</param>
        public void SendResponse(Message aMessage, IPEndPoint aEndPoint)
        {
            // Sends from the agent's bound socket, so the reply comes from the agent's port. Call
            // Start first: m_Socket is null before Start and after Stop.
            m_Socket.SendTo((byte[])aMessage, aEndPoint);
        }

        /// <summary>
        /// Begins an asynchronous operation to send a response message.
        /// </summary>
        /// <param name="aMessage">Message to send</param>
        /// <param name="aEndPoint">Where to send it.</param>
        /// <param name="aCallback"> An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginSendResponse(Message aMessage, IPEndPoint aEndPoint, AsyncCallback aCallback, object aUserState)
        {
            // BeginInvoke runs SendResponse on a thread-pool thread. Any exception it throws comes
            // out only in EndSendResponse.
            SendResponseDelegate func = new SendResponseDelegate(SendResponse);
            return func.BeginInvoke(aMessage, aEndPoint, aCallback, aUserState);
        }

        /// <summary>
        /// Ends an asynchronous operation to send a response.
        /// </summary>
        /// <param name="ar">Caller-provided context.</param>
        public void EndSendResponse(IAsyncResult ar)
        {
            // Get back at the function we kicked off late to see how it turned out
            AsyncResult aresult = (AsyncResult)ar;
            // Accepts only results from BeginSendResponse; anything else fails one of the casts
            // with InvalidCastException. EndInvoke rethrows what SendResponse threw.
            SendResponseDelegate func = (SendResponseDelegate)aresult.AsyncDelegate;
            func.EndInvoke(ar);       
        }

        /// <summary>
        /// Delegate where we process SendTrap operation.
        /// </summary>
        internal delegate void SendTrapDelegate(SnmpV1Trap aTrap, IPEndPoint aEndPoint);

        /// <summary>
        /// Send a trap in a v1 message.
        /// </summary>
        /// <param name="aTrap">Trap message to send.</param>
        /// <param name="aEndPoint">Where to send it to.</param>
        public void SendTrap(SnmpV1Trap aTrap, IPEndPoint aEndPoint)
        {
            // Always uses version 0, which is SNMPv1 on the wire, and community public, whatever
            // the destination.
            Message message = new Message(0, "public", aTrap);
            m_Socket.SendTo((byte[])message, aEndPoint);
        }

        /// <summary>
        /// Async version of SendTrap.
        /// </summary>
        /// <param name="aTrap">Trap message to send.</param>
        /// <param name="aEndPoint">Where to send it to.</param>
        /// <param name="aCallback">An optional asynchronous callback, to be called when the response is received.</param>
        /// <param name="aUserState">A user-provided object that distinguishes this particular asynchronous request from other requests.</param>
        /// <returns>An IAsyncResult object that represents the asynchronous call.</returns>
        public IAsyncResult BeginSendTrap(SnmpV1Trap aTrap, IPEndPoint aEndPoint, AsyncCallback aCallback, object aUserState) 
        {
            // Runs SendTrap on a thread-pool thread. Its exceptions come out only in EndSendTrap.
            SendTrapDelegate func = new SendTrapDelegate(SendTrap);
            return func.BeginInvoke(aTrap, aEndPoint, aCallback, aUserState);
        }

        /// <summary>
        /// Ends an asynchronous operation to send a trap.
        /// </summary>
        /// <param name="ar">Caller-provided context.</param>
        public void EndSendTrap(IAsyncResult ar)
        {
            // Get back at the function we kicked off late to see how it turned out
            AsyncResult aresult = (AsyncResult)ar;
            // Accepts only results from BeginSendTrap; anything else fails a cast with
            // InvalidCastException.
            SendTrapDelegate d = (SendTrapDelegate)aresult.AsyncDelegate;
            d.EndInvoke(ar);      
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
                // m_Disposed makes Stop run only once. Any exception from Stop is swallowed.
                if (!m_Disposed) 
                {
                    m_Disposed = true;

                    // Close our socket if needed, pulled out from underneath our async receiver
                    try 
                    {
                        Stop();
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
        /// Reference to the component containing this agent.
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
        /// Delegate that handles the agent exceptions.
        /// </summary>
        public delegate void AgentExceptionDelegate(SnmpAgent aAgent, Exception e);
        /// <summary>
        /// Delegate that handles new incoming messages.
        /// </summary>
        public delegate void MessageReceivedDelegate(SnmpAgent aAgent, Message aMessage, IPEndPoint aEndPoint);
        /// <summary>
        /// Address we're supposed to listen on.
        /// </summary>
        [Category("Behavior"), Browsable(true), Description("IPEndPoint of SNMP Agent")]
        [TypeConverter(typeof(IPEndPointConverter))]
        private IPEndPoint LocalEndPoint
        {
            get { return m_LocalEndPoint; }
            set { m_LocalEndPoint = value; }
        }

        /// <summary>
        /// Event fired when the SNMP Agent has received a Message
        /// </summary>
        public event MessageReceivedDelegate MessageReceived;
        // Fire the MessageReceived event
        private void FireMessageReceived(SnmpAgent aAgent, Message aMessage, IPEndPoint aEndPoint)
        {
            // Handlers run on the socket's completion thread, before the next receive is posted.
            // An exception thrown by a handler is caught in OnReceiveFrom and reported through
            // AgentException.
            if (MessageReceived != null) 
            {
                MessageReceived(aAgent, aMessage, aEndPoint);
            }
        }

        /// <summary>
        /// Event fired when the SNMP Agent fails while receiving a Message
        /// </summary>
        public event AgentExceptionDelegate AgentException;
        // Fire the AgentException event
        private void FireAgentException(SnmpAgent aAgent, Exception e)
        {
            if (AgentException != null) 
            {
                // Called from inside OnReceiveFrom's catch block. An exception thrown by a handler
                // here leaves OnReceiveFrom before the next receive is posted.
                AgentException(aAgent, e);
            }
        }

        /// <summary>
        /// Delegate that handles the debug events.
        /// </summary>
        public delegate void DebugEventHandler(SnmpAgent aAgent, string aDebugMessage);
        /// <summary>
        /// Event fired with debug messages
        /// </summary>
        public event DebugEventHandler Debug;
        // Fire the Debug event
        private void FireDebug(string aDebugMessage)
        {
            if (Debug != null) 
            {
                Debug(this, aDebugMessage);
            }
        }
        
    }
}
