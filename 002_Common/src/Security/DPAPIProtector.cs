/*
 * Encrypts and decrypts bytes with the Windows data protection API through ProtectedData. The salt
 * is passed as extra entropy, so decoding needs the same salt and scope that were used to encode.
 * UserFileDataProtection fixes the scope to the current user.
 */
using System.Security.Cryptography;

namespace GALRINOR.Common.Security
{
	public class DPAPIProtector : IDataProtector
	{
		private byte[] salt;
		private DataProtectionScope protectionScope;

		public DPAPIProtector(byte[] salt, DataProtectionScope protectionScope)
		{
            this.salt = salt;
            this.protectionScope = protectionScope;
		}

        /// <summary>
        /// Implemented explicitly, so callers must use an IDataProtector reference.
        /// </summary>
        byte[] IDataProtector.Encode(byte[] data)
        {
            return ProtectedData.Protect(data, salt, protectionScope);
        }

        byte[] IDataProtector.Decode(byte[] data)
        {
            return ProtectedData.Unprotect(data, salt, protectionScope);
        }
	}

    public class UserFileDataProtection : DPAPIProtector
    {
        public UserFileDataProtection(byte[] salt)
            : base(salt, DataProtectionScope.CurrentUser)
        {
        }

        /// <summary>
        /// Turns the string into UTF-16 bytes, which become the salt.
        /// </summary>
        public UserFileDataProtection(string saltString)
            : this(System.Text.Encoding.Unicode.GetBytes( saltString))
        {
        }

    }
}
