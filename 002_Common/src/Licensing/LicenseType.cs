/*
 * Kinds of license, with Unknown as the zero value.
 */
namespace GALRINOR.Common.Licensing
{
	public enum LicenseType
	{
		Unknown = 0,
		Evaluation = 1,
		Regular = 2,
	}
}
