/*
 * Builds single SnmpVar objects from small XML fragments in dump format and checks the values
 * their Get property returns: the ASN.1 type and text of fixed values, the order or mix of values
 * drawn from a value set, and the bounds and steps of value ranges. Var wraps a JSOID element
 * carrying the syntax, plus the value element, in a VAR root; Draw reads Get repeatedly and
 * collects the texts.
 */
using System.Collections.Generic;
using System.Xml;
using Solderex.Core.Snmp.Engine;
using Solderex.Tools.SnmpDeviceSimulator.DataStructures;
using Xunit;

namespace SnmpDeviceSimulator.Tests
{
    public class SnmpVarTests
    {
        static SnmpVar Var(string syntax, string value)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<VAR><JSOID value=\"1.3.6.1.2.1.1.1.0\" syntax=\"" + syntax + "\"/>" + value + "</VAR>");
            return new SnmpVar(doc.DocumentElement);
        }

        static List<string> Draw(SnmpVar var, int times)
        {
            var values = new List<string>();
            for (int i = 0; i < times; i++)
                values.Add(var.Get.ToString());
            return values;
        }

        [Fact]
        public void SingleValuesGiveTheAsnTypeOfTheirSyntax()
        {
            // Syntax names match regardless of case; hexadecimal values may be written with or
            // without spaces and print as colon-separated bytes.
            var cases = new[] {
                new { Syntax = "OctetString", Value = "<JSVALUE hexa=\"0\" value=\"text\"/>", Type = AsnTypes.OctetString, Text = "text" },
                new { Syntax = "OCTETSTRING", Value = "<JSVALUE hexa=\"1\" value=\"00 A0 ff\"/>", Type = AsnTypes.OctetString, Text = "0x00:a0:ff" },
                new { Syntax = "OBJECTIDENTIFIER", Value = "<JSVALUE hexa=\"0\" value=\"1.3.6.1.4.1\"/>", Type = AsnTypes.ObjectId, Text = ".1.3.6.1.4.1" },
                new { Syntax = "TIMETICKS", Value = "<JSVALUE hexa=\"0\" value=\"4200\"/>", Type = AsnTypes.TimeTicks, Text = "4200" },
                new { Syntax = "INTEGER", Value = "<JSVALUE hexa=\"0\" value=\"-5\"/>", Type = AsnTypes.Integer, Text = "-5" },
                new { Syntax = "IPADDRESS", Value = "<JSVALUE hexa=\"0\" value=\"192.0.2.9\"/>", Type = AsnTypes.IpAddress, Text = "192.0.2.9" },
                new { Syntax = "GAUGE", Value = "<JSVALUE hexa=\"0\" value=\"7\"/>", Type = AsnTypes.Gauge32, Text = "7" },
                new { Syntax = "COUNTER", Value = "<JSVALUE hexa=\"0\" value=\"8\"/>", Type = AsnTypes.Counter32, Text = "8" },
                new { Syntax = "COUNTER64", Value = "<JSVALUE hexa=\"0\" value=\"12345678901234\"/>", Type = AsnTypes.Counter64, Text = "12345678901234" },
                new { Syntax = "OPAQUE", Value = "<JSVALUE hexa=\"1\" value=\"0102\"/>", Type = AsnTypes.Opaque, Text = "0x01:02" },
                new { Syntax = "NULL", Value = "<JSVALUE hexa=\"0\" value=\"\"/>", Type = AsnTypes.Null, Text = "AsnNull" } };
            foreach (var c in cases)
            {
                AsnBase value = Var(c.Syntax, c.Value).Get;
                var wire = new System.IO.MemoryStream();
                value.Write(wire);
                // The first byte written is the BER tag, which equals the AsnTypes value for the
                // syntax.
                Assert.Equal((byte)c.Type, wire.ToArray()[0]);
                Assert.Equal(c.Text, value.ToString());
            }
        }

        [Fact]
        public void ValueSetsGoInTurnOrByWeight()
        {
            // Without weighting, values come in document order and start over after the last.
            SnmpVar inTurn = Var("INTEGER", "<JSVALUESET probabilistic=\"0\"><JSVALUE hexa=\"0\" value=\"1\"/><JSVALUE hexa=\"0\" value=\"2\"/><JSVALUE hexa=\"0\" value=\"3\"/></JSVALUESET>");
            Assert.Equal(new[] { "1", "2", "3", "1" }, Draw(inTurn, 4));

            SnmpVar weighted = Var("INTEGER", "<JSVALUESET probabilistic=\"1\"><JSVALUE hexa=\"0\" value=\"1\" weight=\"0\"/><JSVALUE hexa=\"0\" value=\"2\" weight=\"50\"/><JSVALUE hexa=\"0\" value=\"3\" weight=\"50\"/></JSVALUESET>");
            // Weight 0 is never drawn; with two equal weights, 2000 draws give about 1000 twos
            // with a standard deviation near 22, so 800 to 1200 allows about nine of them.
            List<string> drawn = Draw(weighted, 2000);
            Assert.DoesNotContain("1", drawn);
            int twos = drawn.FindAll(v => v == "2").Count;
            Assert.InRange(twos, 800, 1200);
        }

        [Fact]
        public void RangesStayWithinLowAndHigh()
        {
            // A random range (type 1) drawn 1000 times must stay within 100..200 and reach both
            // below 130 and above 170.
            SnmpVar random = Var("GAUGE", "<JSVALUERANGE low=\"100\" high=\"200\" type=\"1\" average=\"150\" variation=\"100\" count=\"0\"/>");
            List<string> drawn = Draw(random, 1000);
            Assert.All(drawn, v => Assert.InRange(long.Parse(v), 100, 200));
            Assert.Contains(drawn, v => long.Parse(v) < 130);
            Assert.Contains(drawn, v => long.Parse(v) > 170);

            SnmpVar incremental = Var("COUNTER", "<JSVALUERANGE low=\"100\" high=\"200\" type=\"0\" average=\"0\" variation=\"0\" count=\"4\"/>");
            // An incremental range (type 0) with count 4 steps by 25, a quarter of the 100-wide
            // range, and returns to low after the fourth value.
            Assert.Equal(new[] { "100", "125", "150", "175", "100" }, Draw(incremental, 5));
            SnmpVar varied = Var("COUNTER", "<JSVALUERANGE low=\"100\" high=\"200\" type=\"0\" average=\"0\" variation=\"100\" count=\"2\"/>");
            // With variation added, incremental values must still stay within low and high.
            Assert.All(Draw(varied, 500), v => Assert.InRange(long.Parse(v), 100, 200));
        }
    }
}
