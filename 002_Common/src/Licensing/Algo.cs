/*
 * Builds serial numbers shaped XXXX-XXXX-XXXX-XXXX from two random groups. The last eight hex
 * digits are SimpleHash of the first eight.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace GALRINOR.Common.Licensing
{
	public class Algo
	{
		private static uint Mix(uint hash)
		{
			hash += ( hash << 11 );
			hash ^= ( ~hash >> 5 );
			hash -= ( hash << 13 );	
			return hash;
		}
		
		public static int SimpleHash( string s)
		{
			int max = s.Length;
			uint hash = 0x79FEF6E8;
			int i = 0;

			for(; i < max - 2; ){
				// Addition binds tighter than the shift, so the two character codes are summed and
				// the sum is shifted left 16 bits. For an 8-character serial the loop consumes
				// indexes 0-5 in pairs, and the tail step below adds index 6.
				hash += (uint) s[i++] + (uint) s[i++] << 16;
				hash = Mix(hash);
			}

			if(i < max){
				hash += s[i++];
				hash = Mix(hash);
			}

			hash = Mix(Mix(hash));
			
			return (int)hash;
		}



		public static string GenerateSN()
		{
			byte[] randomBytes = new byte[4];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(randomBytes);
			}

			// Each group is 0 to 32766, which is at most four hex digits (7FFE), so padding to
			// four keeps every group exactly four characters.
			short firstGroup = (short)(BitConverter.ToUInt16(randomBytes, 0) % 32767);
			short secondGroup = (short)(BitConverter.ToUInt16(randomBytes, 2) % 32767);

			string firstGroupHexString = firstGroup.ToString("X").PadLeft(4,'0');
			string secondGroupHexString = secondGroup.ToString("X").PadLeft(4,'0');

			string baseSerialNumber = firstGroupHexString + secondGroupHexString;
			int hashed = GALRINOR.Common.Licensing.Algo.SimpleHash(baseSerialNumber);

			// A negative hash formats as its two's-complement bits, so this is always 8 hex
			// digits, split 4+4 below.
			string hashedHexString = hashed.ToString("X").PadLeft(8,'0');

			string result = firstGroupHexString + "-" + 
					secondGroupHexString + "-" + 
					hashedHexString.Substring(0,4) + "-" +
					hashedHexString.Substring(4);
			return result;
		}
	}
}
