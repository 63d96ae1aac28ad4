/*
 * Wraps a 16-byte MD5 digest as a value. Each constructor fills a new 16-byte array of its own,
 * and Equals and GetHashCode work on the contents, so two instances with the same digest act as
 * one key in hash-based collections.
 */
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;

namespace BusinessObjects
{
    public class MD5Hash
    {
        public byte[] Digest { get; private set; }

        public MD5Hash()
        {
            Digest = new byte[16];
            for (int i = 0; i < Digest.Length; i++)
            {
                Digest[i] = 0;
            }
        }

        /// <summary>
        /// Copies only the first 16 items and ignores the rest; with fewer than 16 items, the list
        /// indexer throws once the assert is compiled out.
        /// </summary>
        public MD5Hash(IList<byte> byteBuf)
        {
            System.Diagnostics.Debug.Assert(byteBuf.Count >= 16, "byteBuf.Length >= 16");
            Digest = new byte[16];
            for (int i = 0; i < Digest.Length; i++)
            {
                Digest[i] = byteBuf[i];
            }
        }

        public MD5Hash(MD5Hash hash)
        {
            Digest = new byte[16];
            for (int i = 0; i < Digest.Length; i++)
            {
                Digest[i] = hash.Digest[i];
            }
        }

        /// <summary>
        /// XORs the digest's four big-endian 32-bit words. For example, a first word of bytes 01 02
        /// 03 04 contributes 0x01020304, and equal digests always give equal codes, as Equals
        /// requires.
        /// </summary>
        public override int GetHashCode()
        {
            // In C# + binds tighter than <<, so each shift is parenthesised to shift by 24, 16 and 8
            // separately.
            int hashCode = (Digest[0] << 24) + (Digest[1] << 16) + (Digest[2] << 8) + Digest[3];
            hashCode ^= (Digest[4] << 24) + (Digest[5] << 16) + (Digest[6] << 8) + Digest[7];
            hashCode ^= (Digest[8] << 24) + (Digest[9] << 16) + (Digest[10] << 8) + Digest[11];
            hashCode ^= (Digest[12] << 24) + (Digest[13] << 16) + (Digest[14] << 8) + Digest[15];
            return hashCode;
        }

        /// <summary>
        /// Null, or any object that is not an MD5Hash, returns false; otherwise all 16 bytes must
        /// match in order.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Compare run-time types.
            MD5Hash otherHash = obj as MD5Hash;
            if (otherHash == null) return false;

            for (int i = 0; i < Digest.Length; i++)
            {
                if (Digest[i] != otherHash.Digest[i]) return false;
            }
            return true;
        }
    }
}
