/*
 * Lets TypeConverter users turn text of the form address:port into an IPEndPoint and back.
 * Conversions to or from any other type go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;

namespace Solderex.Core.Snmp.Engine
{
    /// <summary>
    /// This is a type converter for IP EndPoint. This is part of the
    /// TypeConverterAttribute chain of type conversions.
    /// </summary>
    [DoNotObfuscate]
    class IPEndPointConverter : TypeConverter
    {
        public IPEndPointConverter()
        {
        }

        public override bool CanConvertFrom(
			ITypeDescriptorContext context, Type type)
        {
            if (type == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, type);
        }

        public override bool CanConvertTo(
			ITypeDescriptorContext context, Type type)
        {
            if (type == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, type);
        }

        public override object ConvertFrom(
			ITypeDescriptorContext context, 
			CultureInfo culture, object value)
        {
            if (!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }
            String str = value as string;
            String[] values = str.Split(':');
            IPAddress addr = IPAddress.Parse(values[0]);
            int port = Convert.ToInt32(values[1]);

            return new IPEndPoint(addr, port);
        }

        public override object ConvertTo(
			ITypeDescriptorContext context, 
			CultureInfo culture, object value, 
			Type destinationType)
        {
            if (destinationType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            // For IPv4, IPEndPoint.ToString produces the same address:port form.
            return ((IPEndPoint)value).ToString();
        }
    }
}
