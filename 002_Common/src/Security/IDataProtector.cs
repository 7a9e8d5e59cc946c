/*
 * Declares a pair of byte-array transforms, Encode and Decode.
 */
namespace GALRINOR.Common.Security
{
	public interface IDataProtector
	{
		byte[] Encode(byte[] data);

		byte[] Decode(byte[] data);
	}
}
