using System;
namespace Solderex.Core.Snmp.Engine
{
	/// <summary>
	/// An attribute class informing the SnmpSharp code obfuscator that a feature, 
	/// class, method or field should not be obfuscated
	/// </summary>
	[AttributeUsage(AttributeTargets.Class |
	AttributeTargets.Enum |
	AttributeTargets.Method |
	AttributeTargets.Field |
	AttributeTargets.Parameter
	)]
	internal sealed class DoNotObfuscateAttribute : System.Attribute
	{
	}
	/// <summary>
	/// An imformation class for the SnmpSharp code obfuscator. The class, method, field or
	/// some other obfuscateable feature that carries this attribute will shall automatically
	/// be taken through the obfuscator
	/// </summary>
	[AttributeUsage(AttributeTargets.Class |
	AttributeTargets.Enum |
	AttributeTargets.Method |
	AttributeTargets.Field |
	AttributeTargets.Parameter
	)]
	internal sealed class ObfuscateAttribute : System.Attribute
	{
	}
}
