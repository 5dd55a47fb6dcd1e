/*
 * Encrypts a configuration string with a key derived from the constant P and a fresh random salt,
 * stores the ciphertext followed by that salt as Base64, and reverses this on read. ConvertTo
 * produces the stored form and ConvertFrom undoes it. Both take a 32-byte key and then a 16-byte
 * IV from the same derivation stream, so that order and the salt length of P.Length bytes must
 * match on both sides. Empty strings pass through unchanged in either direction.
 */
namespace Garlavia.WIMS.Interfaces.Dispatcher.Config
{
  using System;
  using System.ComponentModel;
  using System.Globalization;
  using System.Security;
  using System.Security.Cryptography;
  using System.Text;
  using System.IO;

  /// <summary>
  /// Type converter that encrypts passwords when they are written to the configuration
  /// and decrypts them when they are read back
  /// </summary>
  internal class PasswordConverter : TypeConverter
  {
    private const string P = "CHANGE_ME_KEY_16";

    /// <summary>
    /// Only string conversions are offered, matching the string casts in both conversion methods.
    /// </summary>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if ((string)value == "")
      {
        return "";
      }

      // to avoid dpap we need to include the salt in the base 64 string
      byte[] saltedpassword = Convert.FromBase64String((string)value);

      // unsalt the pass
      byte[] pass = new byte[saltedpassword.Length - P.Length];
      
      // separate the salt
      byte[] salt = new byte[P.Length];
      // The salt is the trailing P.Length bytes and everything before it is ciphertext.
      Array.ConstrainedCopy(saltedpassword, saltedpassword.Length - salt.Length, salt, 0, salt.Length);
      Array.Copy(saltedpassword, pass, pass.Length);

      Rijndael rijndael = Rijndael.Create();
      // The same password and stored salt reproduce the key and IV that ConvertTo used.
      Rfc2898DeriveBytes bytes = new Rfc2898DeriveBytes(P, salt);
      rijndael.Key = bytes.GetBytes(32);
      rijndael.IV = bytes.GetBytes(16);

      // decrypt the thing
      byte[] decryptedPassword = null;
      using (var decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV))
      {
        using (var msDecrypt = new MemoryStream())
        {
          using (var csEncrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
          {
            csEncrypt.Write(pass, 0, pass.Length);
          }
          // ToArray runs after the CryptoStream is disposed, so the final block is flushed and its
          // padding removed.
          decryptedPassword = msDecrypt.ToArray();
        }
      }

      return System.Text.Encoding.UTF8.GetString(decryptedPassword);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if ((string)value == "")
      {
        return "";
      }

      Rijndael rijndael = Rijndael.Create();
      // This overload makes a random salt of P.Length bytes, so each save gives different output
      // for the same password.
      Rfc2898DeriveBytes bytes = new Rfc2898DeriveBytes(P, P.Length);
      rijndael.Key = bytes.GetBytes(32);
      rijndael.IV = bytes.GetBytes(16);
      byte[] salt = bytes.Salt;

      byte[] encryptedPassword = null;
      using (var encrypted = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV))
      {
        using (var msEncrypt = new MemoryStream())
        {
          using (var csEncrypt = new CryptoStream(msEncrypt, encrypted, CryptoStreamMode.Write))
          {
            byte[] pwd = System.Text.Encoding.UTF8.GetBytes((string)value);
            csEncrypt.Write(pwd, 0, pwd.Length);
          }
          encryptedPassword = msEncrypt.ToArray();
        }
      }

      // salt the password for dpap
      byte[] saltedpassword = new byte[encryptedPassword.Length + salt.Length];
      Array.Copy(encryptedPassword, saltedpassword, encryptedPassword.Length);
      Array.Copy(salt, 0, saltedpassword, encryptedPassword.Length, salt.Length);
      // Example: a 5-byte UTF-8 password pads to one 16-byte block, and appending the salt gives
      // 16 plus P.Length bytes before Base64.
      return Convert.ToBase64String(saltedpassword);
    }
  }
}
