// The game's StringEncoder, missing from the source and written from its callers (TextMeshExtension's
// Encryption()/Descryption(), GameDataManager.GetKey, MainGameManager.GetKey): the keyed, reversible and
// deterministic string cipher of the save data, so a PlayerPrefs key or value made from a text is the same
// every time. Its key is this project's own, shipped as Resources/Data/stringKey: Base64 (ASCII) of
// "<aes key>,<mac key>", each the Base64 of 32 bytes.
// A cipher text is the Base64 of IV + AES-256-CBC(UTF-8 text), where the IV is the first 16 bytes of
// HMAC-SHA256(mac key, UTF-8 text): equal texts give equal cipher texts, and the IV checks a decryption.
using System;
using System.Security.Cryptography;
using System.Text;

public static class StringEncoder
{
    static Aes aes;
    static byte[] macKey;

    /// <summary>
    /// Sets the key: keys[0] the AES key, keys[1] the MAC key, each in Base64.
    /// </summary>
    public static void SetKey(string[] keys)
    {
        aes = Aes.Create();
        aes.Key = Convert.FromBase64String(keys[0]);
        macKey = Convert.FromBase64String(keys[1]);
    }

    public static string SetStringEncryption(string plain)
    {
        CheckKey();
        byte[] data = Encoding.UTF8.GetBytes(plain);
        byte[] iv = MakeIV(data);
        byte[] cipher = aes.EncryptCbc(data, iv);

        byte[] result = new byte[iv.Length + cipher.Length];
        iv.CopyTo(result, 0);
        cipher.CopyTo(result, iv.Length);
        return Convert.ToBase64String(result);
    }

    /// <summary>
    /// Text that is not a cipher text of this key (an encoded literal of the code, say) comes back unchanged.
    /// </summary>
    public static string GetStringDescryption(string cipher)
    {
        CheckKey();
        byte[] bytes = new byte[cipher.Length];
        int length;
        if (!Convert.TryFromBase64String(cipher, bytes, out length) || length < 32 || length % 16 != 0)
        {
            return cipher;
        }

        byte[] iv = bytes.AsSpan(0, 16).ToArray();
        byte[] data;
        try
        {
            data = aes.DecryptCbc(bytes.AsSpan(16, length - 16), iv);
        }
        catch (CryptographicException)
        {
            return cipher;
        }

        if (!MakeIV(data).AsSpan().SequenceEqual(iv))
        {
            return cipher;
        }
        return Encoding.UTF8.GetString(data);
    }

    static byte[] MakeIV(byte[] data)
    {
        return HMACSHA256.HashData(macKey, data).AsSpan(0, 16).ToArray();
    }

    static void CheckKey()
    {
        if (aes == null)
        {
            throw new InvalidOperationException("StringEncoder has no key yet: GameDataManager.GetKey sets it from Resources/Data/stringKey.");
        }
    }
}
