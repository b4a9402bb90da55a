/*
 * Exercises the SNMP engine over loopback UDP. It covers message encoding round trips, an
 * SnmpAgent that answers and survives unreadable datagrams, and SnmpClient requests with their
 * communities and request-id matching. It also checks sending and receiving v1 traps. Each test
 * takes ports from FreePort and builds bindings with AllTypes, whose ten values AssertAllTypes
 * checks against Expected and ExpectedTypes. Agents answer from their MessageReceived handlers,
 * replying to the endpoint the handler was given.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using Solderex.Core.Snmp.Engine;
using Xunit;

namespace SnmpDeviceSimulator.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Binds to port 0 so the system picks an unused loopback port, reads its number, and
        /// releases it for the test to bind.
        /// </summary>
        static int FreePort()
        {
            var probe = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            return port;
        }

        /// <summary>
        /// Gives one binding per value type, at OIDs .1 to .10 under 1.3.6.1.2.1.1, in the same
        /// order as Expected and ExpectedTypes.
        /// </summary>
        static VariableBindings AllTypes()
        {
            var vbs = new VariableBindings();
            vbs.Add("1.3.6.1.2.1.1.1.0", new AsnInteger(-300));
            vbs.Add("1.3.6.1.2.1.1.2.0", new AsnOctets("router one"));
            vbs.Add("1.3.6.1.2.1.1.3.0", new AsnObjectId("1.3.6.1.4.1.9999.1"));
            vbs.Add("1.3.6.1.2.1.1.4.0", new AsnNull());
            vbs.Add("1.3.6.1.2.1.1.5.0", new AsnOctets(IPAddress.Parse("10.1.2.3"), AsnTypes.IpAddress));
            // 4000000000 is above int.MaxValue, so this checks that Counter32 is carried as
            // unsigned.
            vbs.Add("1.3.6.1.2.1.1.6.0", new AsnUnsInteger(4000000000, AsnTypes.Counter32));
            vbs.Add("1.3.6.1.2.1.1.7.0", new AsnUnsInteger(200, AsnTypes.Gauge32));
            vbs.Add("1.3.6.1.2.1.1.8.0", new AsnUnsInteger(123456, AsnTypes.TimeTicks));
            // 18000000000000000000 is above long.MaxValue (about 9.22e18), so Counter64 must
            // round-trip as an unsigned 64-bit value.
            vbs.Add("1.3.6.1.2.1.1.9.0", new AsnUnsInteger64(18000000000000000000UL));
            vbs.Add("1.3.6.1.2.1.1.10.0", new AsnOctets(new byte[] { 1, 0xAB }, AsnTypes.Opaque));
            return vbs;
        }

        /// <summary>
        /// Expected ToString text of each value: an ObjectId gains a leading dot, Null prints its
        /// type name, and Opaque prints its bytes as hex pairs after 0x.
        /// </summary>
        static string[] Expected = { "-300", "router one", ".1.3.6.1.4.1.9999.1", "AsnNull", "10.1.2.3",
            "4000000000", "200", "123456", "18000000000000000000", "0x01:ab" };
        static AsnTypes[] ExpectedTypes = { AsnTypes.Integer, AsnTypes.OctetString, AsnTypes.ObjectId, AsnTypes.Null,
            AsnTypes.IpAddress, AsnTypes.Counter32, AsnTypes.Gauge32, AsnTypes.TimeTicks, AsnTypes.Counter64, AsnTypes.Opaque };

        /// <summary>
        /// OIDs come back with a leading dot, although AllTypes adds them without one.
        /// </summary>
        static void AssertAllTypes(VariableBindings got)
        {
            Assert.Equal(Expected.Length, got.Count);
            for (int i = 0; i < Expected.Length; i++)
            {
                Assert.Equal(".1.3.6.1.2.1.1." + (i + 1) + ".0", got[i].Oid.ToString());
                Assert.Equal(ExpectedTypes[i], got[i].Value.AsnType);
                Assert.Equal(Expected[i], got[i].Value.ToString());
            }
        }

        [Fact]
        public void MessageRoundTripsEveryPduKindAndValueType()
        {
            // The last PDU is a response with error status 2 and error index 3, so the test also
            // checks that the error fields survive encoding.
            AsnPduSequence[] pdus = {
                new GetRequest(7, AllTypes()), new GetNextRequest(8, AllTypes()), new SetRequest(9, AllTypes()),
                new AsnPduSequence(AsnTypes.GetResponseMessage, 10, 2, 3, AllTypes()) };
            foreach (AsnPduSequence pdu in pdus)
            {
                // The assignment uses Message's conversion to bytes, and the stream constructor
                // parses them back.
                byte[] bytes = new Message(1, "secret", pdu);
                var parsed = new Message(new MemoryStream(bytes));
                Assert.Equal(1, parsed.Version);
                Assert.Equal("secret", parsed.Community);
                Assert.Equal(pdu.AsnType, parsed.Pdu.AsnType);
                Assert.Equal(pdu.RequestId, parsed.RequestId);
                Assert.Equal(pdu.ErrorStatus, parsed.ErrorStatus);
                Assert.Equal(pdu.ErrorIndex, parsed.ErrorIndex);
                AssertAllTypes(parsed.VariableBindings);
            }
        }
    
        // An agent on a free loopback port that answers every request with the bindings of AllTypes().
        static SnmpAgent StartEchoAgent(int port, Action<Message> seen)
        {
            // seen runs before the reply is sent, so a caller that holds a response also has its
            // request recorded.
            var agent = new SnmpAgent("127.0.0.1", port);
            agent.MessageReceived += (a, m, from) =>
            {
                seen(m);
                a.SendResponse(new Message(m.Version, m.Community, new SnmpResponse(m.RequestId, AllTypes())), from);
            };
            agent.Start();
            return agent;
        }

        [Fact]
        public void AgentAnswersAndKeepsListeningAfterAnUnreadableDatagram()
        {
            int port = FreePort();
            var agent = new SnmpAgent("127.0.0.1", port);
            Exception failure = null;
            IPEndPoint sender = null;
            agent.AgentException += (a, e) => failure = e;
            agent.MessageReceived += (a, m, from) =>
            {
                sender = from;
                Assert.Equal("public", m.Community);
                IAsyncResult ar = a.BeginSendResponse(new Message(m.Version, m.Community, new SnmpResponse(m.RequestId, AllTypes())), from, null, null);
                a.EndSendResponse(ar);
            };
            agent.Start();
            var manager = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            // Sent from a separate socket; this unparsable datagram must raise AgentException
            // rather than MessageReceived.
            manager.Send(new byte[] { 0x30, 0x03, 0xFF, 0x00, 0x01 }, 5, new IPEndPoint(IPAddress.Loopback, port));
            // Polls for up to 50 × 20 ms, one second in all.
            for (int i = 0; i < 50 && failure == null; i++) Thread.Sleep(20);
            Assert.NotNull(failure);

            // The same agent must still answer afterwards, so a bad datagram does not end its
            // receiving.
            var client = new SnmpClient("127.0.0.1", port);
            SnmpResponse response = client.Get("1.3.6.1.2.1.1.1.0", 2000);
            AssertAllTypes(response.VariableBindings);
            // The endpoint given to MessageReceived is the client's real address, the one the
            // reply went to.
            Assert.Equal(IPAddress.Loopback, sender.Address);

            agent.Stop();
            // Once the agent has stopped, no reply comes, and the 300 ms Get is expected to throw
            // a SocketException.
            Assert.Throws<System.Net.Sockets.SocketException>(() => client.Get("1.3.6.1.2.1.1.1.0", 300));
            manager.Close();
            client.Dispose();

            // Disposing a started agent ends its pending receive quietly
            var disposed = new SnmpAgent("127.0.0.1", FreePort());
            disposed.AgentException += (a, e) => failure = e;
            disposed.Start();
            // Cleared after Start because the earlier part left it set; only errors from the
            // disposed agent should show up.
            failure = null;
            disposed.Dispose();
            // Leaves 300 ms for any late AgentException from the ended receive.
            Thread.Sleep(300);
            Assert.Null(failure);
        }

        [Fact]
        public void ClientGetGetNextAndSetUseTheirCommunitiesAndMatchRequestIds()
        {
            int port = FreePort();
            var seen = new System.Collections.Generic.List<Message>();
            var agent = StartEchoAgent(port, m => { lock (seen) seen.Add(m); });
            // Version 1 is SNMPv2c; Get and GetNext should carry ReadCommunity, and Set should
            // carry WriteCommunity.
            var client = new SnmpClient("127.0.0.1", port) { ReadCommunity = "reader", WriteCommunity = "writer", Version = 1 };
            var set = new VariableBindings();
            set.Add("1.3.6.1.2.1.1.5.0", new AsnOctets("new name"));

            // The array elements are evaluated in order, and each call waits for its response, so
            // the six requests go out one by one and are expected to get RequestIds 1 to 6.
            SnmpResponse[] responses = {
                client.Get("1.3.6.1.2.1.1.1.0", 2000),
                client.EndGet(client.BeginGet("1.3.6.1.2.1.1.1.0", 2000, null, null)),
                client.GetNext("1.3.6.1.2.1.1", 2000),
                client.EndGetNext(client.BeginGetNext("1.3.6.1.2.1.1", 2000, null, null)),
                client.Set(set, 2000),
                client.EndSet(client.BeginSet(set, 2000, null, null)) };
            AsnTypes[] kinds = { AsnTypes.GetRequestMessage, AsnTypes.GetRequestMessage, AsnTypes.GetNextRequestMessage,
                AsnTypes.GetNextRequestMessage, AsnTypes.SetRequestMessage, AsnTypes.SetRequestMessage };
            for (int i = 0; i < responses.Length; i++)
            {
                Assert.Equal(i + 1, responses[i].RequestId);
                AssertAllTypes(responses[i].VariableBindings);
                Assert.Equal(kinds[i], seen[i].Pdu.AsnType);
                Assert.Equal(i < 4 ? "reader" : "writer", seen[i].Community);
                Assert.Equal(1, seen[i].Version);
            }
            // The Set binding reaches the agent with the value it was sent with.
            Assert.Equal("new name", seen[5].VariableBindings[0].Value.ToString());
            agent.Stop();
            client.Dispose();
        }

        [Fact]
        public void ClientMatchesEachReplyToItsOwnRequest()
        {
            int port = FreePort();
            IPEndPoint clientAt = null;
            var agent = new SnmpAgent("127.0.0.1", port);
            agent.MessageReceived += (a, m, from) =>
            {
                clientAt = from;
                // A stale reply first, then the real one, each echoing the request's bindings
                a.SendResponse(new Message(m.Version, m.Community, new SnmpResponse(m.RequestId + 1000, m.VariableBindings)), from);
                a.SendResponse(new Message(m.Version, m.Community, new SnmpResponse(m.RequestId, m.VariableBindings)), from);
            };
            agent.Start();
            var client = new SnmpClient("127.0.0.1", port);
            // All eight Gets are started before any is ended, and each reply is preceded by one
            // whose RequestId is 1000 higher (1001 to 1008) and matches no request. EndGet must
            // still hand each call the reply with its own id.
            var pending = new IAsyncResult[8];
            for (int i = 0; i < pending.Length; i++)
                pending[i] = client.BeginGet("1.3.6.1.2.1.1." + (i + 1) + ".0", 2000, null, null);
            var ids = new System.Collections.Generic.HashSet<int>();
            for (int i = 0; i < pending.Length; i++)
            {
                SnmpResponse response = client.EndGet(pending[i]);
                Assert.Equal(".1.3.6.1.2.1.1." + (i + 1) + ".0", response.VariableBindings[0].Oid.ToString());
                Assert.True(ids.Add(response.RequestId));
            }

            // A further response, waited for by the timeout-only BeginGet
            IAsyncResult further = client.BeginGet(2000, null, null);
            agent.SendResponse(new Message(0, "public", new SnmpResponse(77, AllTypes())), clientAt);
            Assert.Equal(77, client.EndGet(further).RequestId);
            agent.Stop();
            client.Dispose();
        }

        [Fact]
        public void V1TrapsReachAListeningClient()
        {
            int trapPort = FreePort();
            var agent = new SnmpAgent("127.0.0.1", FreePort());
            agent.Start();
            // Used here only to receive traps on TrapPort.
            var client = new SnmpClient();
            var traps = new System.Collections.Concurrent.BlockingCollection<SnmpV1Trap>();
            // The handler turns listening off from inside the callback when it sees specific trap
            // 18, which is the last trap sent below.
            client.TrapReceived += (c, t) => { if (t.SpecificTrap == 18) c.TrapsEnabled = false; traps.Add(t); };
            client.TrapPort = trapPort;
            client.TrapsEnabled = true;
            // Setting it true again while already listening must not throw.
            client.TrapsEnabled = true;
            var target = new IPEndPoint(IPAddress.Loopback, trapPort);

            // A v2 trap and an unreadable datagram are skipped, and listening goes on
            var sender = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            byte[] v2Trap = new Message(1, "public", new AsnPduSequence(AsnTypes.TrapRequestMessageV2, 5, AllTypes()));
            sender.Send(v2Trap, v2Trap.Length, target);
            sender.Send(new byte[] { 0x30, 0x03, 0xFF, 0x00, 0x01 }, 5, target);

            // SendTrap and the Begin/End pair each send one v1 trap; the test does not rely on the
            // order in which they arrive.
            agent.SendTrap(new SnmpV1Trap("1.3.6.1.4.1.9999", IPAddress.Parse("10.0.0.7"), (int)TrapTypes.LinkDownTrap, 0, 4242, AllTypes()), target);
            agent.EndSendTrap(agent.BeginSendTrap(new SnmpV1Trap("1.3.6.1.4.1.9999.2", IPAddress.Parse("10.0.0.8"), (int)TrapTypes.EnterpriseSpecific, 17, 99, null), target, null, null));

            SnmpV1Trap first, second;
            Assert.True(traps.TryTake(out first, 2000));
            Assert.True(traps.TryTake(out second, 2000));
            // Puts the two traps in sending order by their specific trap number.
            if (first.SpecificTrap == 17) { var swap = first; first = second; second = swap; }
            Assert.Equal(".1.3.6.1.4.1.9999", first.Enterprise);
            Assert.Equal(AsnTypes.IpAddress, first.NetworkAddress.AsnType);
            Assert.Equal(IPAddress.Parse("10.0.0.7"), (IPAddress)first.NetworkAddress);
            // LinkDownTrap is generic trap 2 and EnterpriseSpecific is 6, as SNMPv1 numbers them.
            Assert.Equal(2, first.GenericTrap);
            Assert.Equal(4242, first.TimeTicks);
            Assert.Equal(Expected.Length, first.VariableBindings.Count());
            // Each trap binding is an AsnSequence holding the OID and then the value; index 1 is
            // the second binding of AllTypes.
            Assert.Equal(".1.3.6.1.2.1.1.2.0", ((AsnSequence)first.VariableBindings[1])[0].ToString());
            Assert.Equal("router one", ((AsnSequence)first.VariableBindings[1])[1].ToString());
            Assert.Equal(".1.3.6.1.4.1.9999.2", second.Enterprise);
            Assert.Equal(6, second.GenericTrap);
            Assert.Equal(99, second.TimeTicks);

            // Switched off by the handler of the trap it is handling
            agent.SendTrap(new SnmpV1Trap("1.3.6.1.4.1.9999.3", IPAddress.Parse("10.0.0.9"), (int)TrapTypes.EnterpriseSpecific, 18, 1, null), target);
            Assert.True(traps.TryTake(out first, 2000));
            // Gives the listener time to close its socket after the handler has switched traps
            // off.
            Thread.Sleep(200);
            // and the trap port is free again: no socket left bound to it
            var probe = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
            // With ReuseAddress off, Bind throws if any socket still holds the trap port, which is
            // what this probe checks.
            probe.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReuseAddress, false);
            probe.Bind(new IPEndPoint(IPAddress.Any, trapPort));
            probe.Close();
            sender.Close();
            agent.Stop();
        }
    }
}
