/*
 * Outcome codes for a license check, with explicit integer values.
 */
namespace GALRINOR.Common.Licensing
{
	public enum LicenseStatus
	{
		Ok = 0,
		Expired = 1,
		Invalid = 2,
		Corrupted = 3,
	}
}
