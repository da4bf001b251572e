/*
 * Checks that EncyptUtil round-trips long non-ASCII text under one key and that decrypting under
 * another key throws a CryptographicException. The key lives in the static PasswordKey, so each
 * test sets it before creating its instances.
 */
using System;
using System.Security.Cryptography;
using Lion;
using Xunit;

public class LionTests
{
    [Fact]
    public void LongTextWithNonAsciiRoundTrips()
    {
        EncyptUtil.PasswordKey = "secretkey";
        var util = new EncyptUtil();
        string text = "Tower défense — 타워 디펜스 ☂ " + new string('x', 200);
        string encrypted = util.EncryptString(text);
        // If the output differed from the input in no way, the round trip below would pass with no
        // encryption at all.
        Assert.NotEqual(text, encrypted);
        Assert.Equal(text, util.DescryptString(encrypted));
    }

    [Fact]
    public void DecryptWithAnotherKeyFails()
    {
        EncyptUtil.PasswordKey = "secretkey";
        string encrypted = new EncyptUtil().EncryptString("hello world, hello");
        EncyptUtil.PasswordKey = "otherkey";
        Assert.ThrowsAny<CryptographicException>(() => new EncyptUtil().DescryptString(encrypted));
    }
}
