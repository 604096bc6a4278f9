/*
 * Static helpers for byte arrays, text files and file encryption with RijndaelManaged. Every
 * encrypt and decrypt method takes the UTF-16 bytes of the configured CryptPassword and uses them
 * as both key and IV, so only files written with the same password can be read back. Failures are
 * reported as a false result or an empty array rather than an exception, except in
 * InsertCrypExtInTextFile and ArrayContains.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace TellaRio
{
    class Utils
    {
        /// <summary>
        /// UnicodeEncoding yields two bytes per character, so the key length depends on the
        /// password length.
        /// </summary>
        public static string CryptPassword => Properties.Settings.Default.CryptPassword;

        /// <summary>
        /// Copies count bytes from startIndex and decodes them as ASCII up to the first zero byte.
        /// For example, 41 42 00 43 gives "AB". Bytes above 0x7F become '?'.
        /// </summary>
        public static string GetString8bit(byte[] data, int startIndex, int count)
        {
            byte[] b = new byte[count];   
            int length = 0;
            Buffer.BlockCopy(data, startIndex, b, 0, count);
            foreach (byte c in b)
            {
                if (c == 0) {
                    break;
                }
                else {
                    length++;
                }
            }
            return Encoding.ASCII.GetString(b, 0, length).ToString();
        }

        public static byte[] CombineByteArray(byte[] first, byte[] second)
        {
            byte[] bytes = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, bytes, 0, first.Length);
            Buffer.BlockCopy(second, 0, bytes, first.Length, second.Length);
            return bytes;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. Any exception, such as a bad path or denied
        /// access, yields false.
        /// </summary>
        public static bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replace applies to any occurrence in a line, not only at its end. For example,
        /// "x.hex.bak" becomes "x.chex.bak". Exceptions are not caught here and reach the caller.
        /// </summary>
        public static void InsertCrypExtInTextFile(string oldFileName, string newFileName)
        {
            using StreamReader sr = System.IO.File.OpenText(oldFileName);
            using StreamWriter sw = new StreamWriter(newFileName);
            string readText;
            while ((readText = sr.ReadLine()) != null)
            {
                readText = readText.Replace(".hex", ".chex");
                readText = readText.Replace(".mcs", ".cmcs");
                readText = readText.Replace(".bin", ".cbin");
                sw.WriteLine(readText);
            }
            sr.Close();
            sw.Close();
        }

        /// <summary>
        /// Rejects a name that contains any character the platform forbids in file names, or that
        /// has fewer than five characters. For example, "a.bin" passes, while "a.hx" fails.
        /// </summary>
        public static bool IsValidFileName(string testName)
        {
            string containsABadCharacter = new string(Path.GetInvalidFileNameChars());
            Regex containsABadCharacterRegex = new Regex("[" + Regex.Escape(containsABadCharacter) + "]");

            if (containsABadCharacterRegex.IsMatch(testName) || testName.Count() < 5) { return false; };
            return true;
        }

        public static bool WriteStringToFile(string outputFile, string data)
        {
            try
            {
                if (System.IO.File.Exists(outputFile))
                    System.IO.File.Delete(outputFile);

                // On .NET Core, code page 1252 is only available after this provider is
                // registered. Without it, GetEncoding(1252) throws and the method returns false.
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                using FileStream fileStream = new FileStream(outputFile, System.IO.FileMode.Create);
                fileStream.Write(Encoding.GetEncoding(1252).GetBytes(data), 0, Encoding.GetEncoding(1252).GetByteCount(data));
                fileStream.Close();
                return true;
            }
            catch {
            }
            return false;
        }

        public static bool EncryptFile(string inputFile, string outputFile)
        {
            FileStream fsIn = null;
            FileStream fsOut = null;
            try
            {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] key = UE.GetBytes(CryptPassword);
                fsOut = new FileStream(outputFile, System.IO.FileMode.Create);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                // Data is encrypted as it is written. Closing cs before fsOut flushes the final
                // padded block into the file.
                CryptoStream cs = new CryptoStream(fsOut, RMCrypto.CreateEncryptor(key, key), CryptoStreamMode.Write);
                fsIn = new FileStream(inputFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                fsIn.CopyTo(cs);
                fsIn.Close();
                cs.Close();
                fsOut.Close();
            }
            catch
            {
                // On failure, any partly written output is deleted, so a false result leaves no
                // output file behind.
                try { fsOut?.Close(); fsIn?.Close(); } catch { }
                if (System.IO.File.Exists(outputFile))
                    System.IO.File.Delete(outputFile);
                return false;
            }
            return true;
        }

        public static bool EncryptDataToFile(byte[] Data, string outputFile)
        {
            FileStream fsOut = null;
            try
            {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] key = UE.GetBytes(CryptPassword);
                fsOut = new FileStream(outputFile, System.IO.FileMode.Create);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                CryptoStream cs = new CryptoStream(fsOut, RMCrypto.CreateEncryptor(key, key), CryptoStreamMode.Write);
                // Same scheme as EncryptFile, but the plaintext comes from memory instead of a
                // file.
                MemoryStream memStreamIn = new MemoryStream(Data);
                memStreamIn.CopyTo(cs);
                memStreamIn.Close();
                cs.Close();
                fsOut.Close();
            }
            catch
            {
                try { fsOut?.Close(); } catch { }
                if (System.IO.File.Exists(outputFile))
                    System.IO.File.Delete(outputFile);
                return false;
            }
            return true;
        }

        public static bool DecryptFile(string inputFile, string outputFile, bool OverwriteOutput)
        {
            FileStream fsIn = null;
            FileStream fsOut = null;
            try
            {
                // If OverwriteOutput is false, an existing output file makes the method return
                // false and leaves that file untouched.
                if (System.IO.File.Exists(outputFile))
                {
                    if (OverwriteOutput)
                        System.IO.File.Delete(outputFile);
                    else
                        return false;
                }

                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] key = UE.GetBytes(CryptPassword);
                fsIn = new FileStream(inputFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                // Decryption happens as cs is read. A wrong password or damaged input typically
                // throws on the final padding block and is caught below.
                CryptoStream cs = new CryptoStream(fsIn, RMCrypto.CreateDecryptor(key, key), CryptoStreamMode.Read);
                fsOut = new FileStream(outputFile, System.IO.FileMode.Create);
                cs.CopyTo(fsOut);
                fsOut.Close();
                cs.Close();
                fsIn.Close();
            }
            catch
            {
                try { fsOut?.Close(); fsIn?.Close(); } catch { }
                return false;
            }
            return true;
        }

        public static byte[] DecryptFileData(string inputFile)
        {
            MemoryStream outPutData = new MemoryStream();
            FileStream fsIn = null;
            try
            {
                UnicodeEncoding UE = new UnicodeEncoding();
                byte[] key = UE.GetBytes(CryptPassword);
                fsIn = new FileStream(inputFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                CryptoStream cs = new CryptoStream(fsIn, RMCrypto.CreateDecryptor(key, key), CryptoStreamMode.Read);
                // Calling ToArray still works after the MemoryStream is closed. Any failure
                // returns an empty array, so an empty result cannot be told apart from an empty
                // plaintext.
                cs.CopyTo(outPutData);
                outPutData.Close();
                cs.Close();
                fsIn.Close();
            }
            catch
            {
                fsIn?.Close();
                return new byte[] { };
            }
            return outPutData.ToArray();
        }

        public static bool ArrayContains(byte[] src, byte[] pattern)
        {
            // This is the number of possible start positions. For example, src of 6 bytes and
            // pattern of 3 gives starts 0 to 3. A pattern longer than src gives zero or fewer, so
            // the method returns false.
            int maxFirstCharSlot = src.Length - pattern.Length + 1;
            for (int i = 0; i < maxFirstCharSlot; i++)
            {
                // An empty pattern makes pattern[0] throw IndexOutOfRangeException.
                if (src[i] != pattern[0]) // compare only first byte
                    continue;
                // found a match on first byte, now try to match rest of the pattern
                int j;
                // The rest of the pattern is compared from its last byte back to index 1. The loop
                // stops at the first mismatch, so j reaching 0 means every byte matched.
                for (j = pattern.Length - 1; j >= 1 && src[i + j] == pattern[j]; j--) { }
                if (j == 0) return true;
            }
            return false;
        }
    }
}
