namespace Utilities.Guids
{
    using System;
    using System.Security.Cryptography;

    public static class GuidHelper
    {
        /// <summary>
        /// Combines two <see cref="Guid"/>s into one new <see cref="Guid"/>.
        /// </summary>
        /// <param name="guid1">The first <see cref="Guid"/>.</param>
        /// <param name="guid2">The second <see cref="Guid"/>.</param>
        /// <returns>A calculated <see cref="Guid"/> based on the two <see cref="Guid"/>s passed.</returns>
        public static Guid CombineGuids(Guid guid1, Guid guid2)
        {
            // Send the two Guids through an MD5 calculation and return the resulting Guid
            using (MD5 md5 = MD5.Create())
            {
                md5.TransformBlock(guid1.ToByteArray(), 0, 16, null, 0);
                md5.TransformFinalBlock(guid2.ToByteArray(), 0, 16);
                return new Guid(BitConverter.ToString(md5.Hash).Replace("-", string.Empty));
            }
        }

        /// <summary>
        /// Combines a collection of <see cref="Guid"/>s into one new <see cref="Guid"/>.
        /// </summary>
        /// <param name="guids">The <see cref="Guid"/> collection.</param>
        /// <returns>A calculated <see cref="Guid"/> based on the <see cref="Guid"/>s passed.</returns>
        public static Guid CombineGuids(Guid[] guids)
        {
            // Send the Guids through an MD5 calculation and return the resulting Guid
            using (MD5 md5 = MD5.Create())
            {
                for (var i = 0; i < guids.Length - 1; i++)
                {
                    md5.TransformBlock(guids[i].ToByteArray(), 0, 16, null, 0);
                }

                md5.TransformFinalBlock(guids[guids.Length - 1].ToByteArray(), 0, 16);
                return new Guid(BitConverter.ToString(md5.Hash).Replace("-", string.Empty));
            }
        }
    }
}
