namespace Solderex.Tools.UIComponents
{
	/// <summary>
	/// Registry hive where RestoreFormSettings keeps what it saves.
	/// </summary>
	public enum Registry_Root
	{
		/// <summary>
		/// GetRegistryKey matches these by name; any value it does not list goes to HKEY_USERS.
		/// </summary>
		HKEY_CLASSES_ROOT,
		HKEY_CURRENT_CONFIG,
		HKEY_CURRENT_USER,
		HKEY_LOCAL_MACHINE,
		HKEY_USERS
	}
}
