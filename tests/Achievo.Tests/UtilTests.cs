/*
 * Calls the app's helpers in-process, without starting the host, to check credential sealing, the
 * password rule, taking a guid from a menu URL and the multi-line converter.
 */
using System.Globalization;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Converters;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Util;
using Xunit;

namespace Achievo.Tests;

/// <summary>The rules of the first layer that sign-in and the claim forms rest on.</summary>
public class UtilTests
{
    [Fact]
    public void CredentialsRoundTripWithTheInstanceKeyAndNotWithAnother()
    {
        // The cipher is expected to take its key from the static instance info, so this assignment
        // changes the key for every later call in the process.
        AppConstants.ApiUrl.InstanceInfoData = new Instance { EnvironmentKey = "key-one" };
        var sealedText = AESEncryptionLayer.EncryptStringUsingAES("user:Secret#1");

        Assert.Contains(";", sealedText);
        Assert.Equal("user:Secret#1", AESEncryptionLayer.DecryptStringFromBytesAes(sealedText));

        AppConstants.ApiUrl.InstanceInfoData = new Instance { EnvironmentKey = "key-two" };
        // Decrypting with the wrong key may throw or may return other text, and either outcome
        // passes.
        Assert.NotEqual("user:Secret#1", SafeDecrypt(sealedText));
    }

    /// <summary>
    /// Maps a CryptographicException to null, so a failed decryption counts as a mismatch rather
    /// than ending the test with an error.
    /// </summary>
    private static string SafeDecrypt(string text)
    {
        try { return AESEncryptionLayer.DecryptStringFromBytesAes(text); }
        catch (System.Security.Cryptography.CryptographicException) { return null; }
    }

    /// <summary>
    /// "Abc1#" is the shortest valid password, with five characters and one of each kind, and each
    /// other row breaks exactly one rule.
    /// </summary>
    [Theory]
    [InlineData("Abc1#", true)]
    [InlineData("abc1#", false)]   // no capital
    [InlineData("Abcde#", false)]  // no digit
    [InlineData("Abc12", false)]   // no special character
    [InlineData("Ab1#", false)]    // too short
    public void PasswordNeedsFiveCharactersOfAllFourKinds(string password, bool valid)
    {
        Assert.Equal(valid, StringUtil.IsValidPassword(password));
    }

    [Fact]
    public void GuidIsTheLastSegmentOfAMenuUrl()
    {
        Assert.Equal("3f2a", StringUtil.ExtractGuid("/hub/page/3f2a"));
        // An empty last segment and a null input both give an empty string, not null.
        Assert.Equal("", StringUtil.ExtractGuid("/hub/page/"));
        Assert.Equal("", StringUtil.ExtractGuid(null));
    }

    [Fact]
    public void MultiLineConverterPutsEachWordOnItsOwnLine()
    {
        var converter = new MultiLineTextConverter();
        Assert.Equal("Product\nName", converter.Convert("Product Name", typeof(string), null, CultureInfo.InvariantCulture));
        // A value that is not a string comes back unchanged.
        Assert.Equal(5, converter.Convert(5, typeof(string), null, CultureInfo.InvariantCulture));
    }
}
