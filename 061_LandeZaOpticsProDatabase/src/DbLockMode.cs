/*
 * Defines three lock modes: read, upgradable read and write.
 */
namespace LandeZa.OpticsPro.Database
{
	public enum DbLockMode
	{
		Read,
		UpgradableRead,
		Write
	}
}
